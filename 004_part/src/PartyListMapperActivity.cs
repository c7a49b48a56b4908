/*
 * Copies the first party of a party-list attribute on the workflow's primary record into one of
 * four lookup attributes, picked by that party's entity type. Execute first obtains the tracing
 * service and workflow context, failing at once if either is missing, then creates an organization
 * service. It reads the primary record and the five attribute names given as arguments. If the
 * party list has entries, it sends a sparse update carrying only the chosen lookup. Organization
 * service faults are traced and rethrown.
 */
using System;
using System.Activities;

using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;

namespace Lorvetro.Crm.Tools.PartyListMapperActivity
{
    public sealed class PartyListMapper : CodeActivity
    {
        /// <summary>
        /// Each of the four target arguments names a lookup attribute on the primary entity, and at
        /// most one of them is written per run.
        /// </summary>
        [RequiredArgument]
        [Input("Contact Attribute Name")]
        public InArgument<string> ContactFieldNameArgument { get; set; }

        [RequiredArgument]
        [Input("Account Attribute Name")]
        public InArgument<string> AccountFieldNameArgument { get; set; }

        [RequiredArgument]
        [Input("User Attribute Name")]
        public InArgument<string> UserFieldNameArgument { get; set; }

        [RequiredArgument]
        [Input("Lead Attribute Name")]
        public InArgument<string> LeadFieldNameArgument { get; set; }

        /// <summary>
        /// When this attribute is absent or holds no entries, the activity changes nothing.
        /// </summary>
        [RequiredArgument]
        [Input("Source Attribute Field Name (PartyList)")]
        public InArgument<string> SourceAttributeFieldNameArgument { get; set; }

        protected override void Execute(CodeActivityContext executionContext)
        {
            var tracingService = executionContext.GetExtension<ITracingService>();

            // The tracing service is checked first because every later step, including the fault
            // handler, traces through it.
            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered PartyListEntityMapper.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            var workflowContext = executionContext.GetExtension<IWorkflowContext>();

            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }

            tracingService.Trace("PartyListEntityMapper.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            var serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            // Calls run as the workflow context's UserId, not as the initiating user that was just
            // traced.
            var service = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                // All columns are fetched, so the party-list attribute is present whatever name
                // the argument supplies.
                var entity = service.Retrieve(workflowContext.PrimaryEntityName, workflowContext.PrimaryEntityId, new ColumnSet(true)).ToEntity<Entity>();
                var sourceAttributeName = SourceAttributeFieldNameArgument.Get<string>(executionContext);
                var userAttributeName = UserFieldNameArgument.Get<string>(executionContext);
                var accountAttributeName = AccountFieldNameArgument.Get<string>(executionContext);
                var contactAttributeName = ContactFieldNameArgument.Get<string>(executionContext);
                var leadAttributeName = LeadFieldNameArgument.Get<string>(executionContext);

                // The null-conditional makes a missing attribute compare as null, which is not
                // greater than zero, so that case skips the update.
                if (entity.GetAttributeValue<EntityCollection>(sourceAttributeName)?.Entities.Count > 0)
                {
                    // Only the Id is set here, so the update touches just the one lookup added
                    // below and leaves the record's other fields as they are.
                    var updatedEntity = new Entity(workflowContext.PrimaryEntityName) {Id = workflowContext.PrimaryEntityId};

                    var collection = entity.Attributes[sourceAttributeName] as EntityCollection;
                    // Only the first party counts; for a list holding a contact and then an
                    // account, only the contact lookup is set.
                    var partyReference = collection.Entities[0].GetAttributeValue<EntityReference>("partyid");

                    // A null reference or any other entity type matches no case, and Update is
                    // then still sent with no attributes set.
                    switch (partyReference?.LogicalName)
                    {
                        case "systemuser":
                            updatedEntity.Attributes[userAttributeName] = new EntityReference
                            {
                                Id = partyReference.Id,
                                LogicalName = partyReference.LogicalName
                            };
                            break;
                        case "account":
                            updatedEntity.Attributes[accountAttributeName] = new EntityReference
                            {
                                Id = partyReference.Id,
                                LogicalName = partyReference.LogicalName
                            };
                            break;
                        case "lead":
                            updatedEntity.Attributes[leadAttributeName] = new EntityReference
                            {
                                Id = partyReference.Id,
                                LogicalName = partyReference.LogicalName
                            };
                            break;
                        case "contact":
                            updatedEntity.Attributes[contactAttributeName] = new EntityReference
                            {
                                Id = partyReference.Id,
                                LogicalName = partyReference.LogicalName
                            };
                            break;
                    }

                    service.Update(updatedEntity);
                }
            }
            catch (System.ServiceModel.FaultException<OrganizationServiceFault> ex)
            {
                tracingService.Trace("Exception: {0}", ex.ToString());
                throw;
            }

            // This exit trace runs only when no exception escaped the try block.
            tracingService.Trace("Exiting PartyListEntityMapper.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
    }
}
