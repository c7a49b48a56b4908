/*
 * Builds a party list value from up to four optional record references and writes it to the named
 * attribute of the workflow's primary record. Each reference that is not null and has a logical
 * name becomes one activityparty entry whose partyid points at that record. Entries are added in a
 * fixed order: contact, account, lead, user. The collection is sent in a single Update. When no
 * reference is supplied, nothing is written and the attribute keeps its current value.
 */
using System;
using System.Activities;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;

namespace Lorvetro.Crm.Tools.CustomActivity
{
    /// <summary>
    /// Converts Record of Account/Contact/Lead/User to PartyList Attribute Value
    /// </summary>
    public sealed class ConvertRecordToPartyList : CodeActivity
    {
        /// <summary>
        /// Write name of partylist attribute
        /// </summary>
        [Input("Party List Attribute Name")]
        [RequiredArgument]
        public InArgument<string> PartiListAttributeNameArgument { get; set; }

        /// <summary>
        /// Account Entity Reference
        /// </summary>
        [Input("Account")]
        [ReferenceTarget("account")]
        public InArgument<EntityReference> AccountInputArgument { get; set; }

        /// <summary>
        /// Contact Entity Reference
        /// </summary>
        [Input("Contact")]
        [ReferenceTarget("contact")]
        public InArgument<EntityReference> ContactInputArgument { get; set; }

        /// <summary>
        /// Lead Entity reference
        /// </summary>
        [Input("Lead")]
        [ReferenceTarget("lead")]
        public InArgument<EntityReference> LeadInputArgument { get; set; }

        /// <summary>
        /// User Entity reference
        /// </summary>
        [Input("User")]
        [ReferenceTarget("systemuser")]
        public InArgument<EntityReference> UserInputArgument { get; set; }

        /// <summary>
        /// Executes the workflow activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        protected override void Execute(CodeActivityContext executionContext)
        {
            //Create the tracing service
            ITracingService tracingService = executionContext.GetExtension<ITracingService>();
            // Tracing is needed before any other step, so a missing tracing service stops the
            // activity at once.
            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered ConvertRecordToPartyList.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext workflowContext = executionContext.GetExtension<IWorkflowContext>();
            // The primary record to update comes from this context, so the activity cannot
            // continue without it.
            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }
            tracingService.Trace("ConvertRecordToPartyList.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            // The service runs as the context's UserId, and the Update at the end runs under that
            // identity.
            IOrganizationService organizationService = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                OrganizationServiceContext Context = new OrganizationServiceContext(organizationService);

                //Reading the inputs
                string entityName = workflowContext.PrimaryEntityName;
                // The primary record is the target of the update, so its entity name and id come
                // from the workflow context rather than from an input.
                Guid entityId = workflowContext.PrimaryEntityId;

                // This must name a party list attribute on the primary record's entity, because it
                // is used unchanged as the attribute key in the update.
                string partyListAttributeName = PartiListAttributeNameArgument.Get(executionContext);

                // Each of the four record inputs is optional and can be null when the workflow
                // step leaves it empty.
                EntityReference contactEntity = ContactInputArgument.Get(executionContext);
                EntityReference accountEntity = AccountInputArgument.Get(executionContext);
                EntityReference leadEntity = LeadInputArgument.Get(executionContext);
                EntityReference userEntity = UserInputArgument.Get(executionContext);

                // Collects the activityparty entries, and its count decides below whether any
                // update happens.
                EntityCollection entityCollectionForPartylist = new EntityCollection();

                // A reference that is null or has no logical name is skipped without error.
                if (contactEntity != null && !string.IsNullOrEmpty(contactEntity.LogicalName))
                {
                    Entity activityPartyContact = new Entity("activityparty");
                    // partyid takes the input's logical name and id, so a contact input gives an
                    // entry pointing at that same contact.
                    activityPartyContact.Attributes["partyid"] = new EntityReference()
                    {
                        LogicalName = contactEntity.LogicalName,
                        Id = contactEntity.Id
                    };
                    entityCollectionForPartylist.Entities.Add(activityPartyContact);
                }
                // This is the same check as for the contact; when both are given, the account
                // entry follows the contact entry.
                if (accountEntity != null && !string.IsNullOrEmpty(accountEntity.LogicalName))
                {
                    Entity activityPartyAccount = new Entity("activityparty");
                    activityPartyAccount.Attributes["partyid"] = new EntityReference()
                    {
                        LogicalName = accountEntity.LogicalName,
                        Id = accountEntity.Id
                    };
                    entityCollectionForPartylist.Entities.Add(activityPartyAccount);
                }
                // This is the same check and entry shape for a lead, which is added after any
                // contact and account.
                if (leadEntity != null && !string.IsNullOrEmpty(leadEntity.LogicalName))
                {
                    Entity activityPartyLead = new Entity("activityparty");
                    activityPartyLead.Attributes["partyid"] = new EntityReference()
                    {
                        LogicalName = leadEntity.LogicalName,
                        Id = leadEntity.Id
                    };
                    entityCollectionForPartylist.Entities.Add(activityPartyLead);
                }
                // This is the same check for a user, which always comes last in the collection.
                if (userEntity != null && !string.IsNullOrEmpty(userEntity.LogicalName))
                {
                    Entity activityPartyUser = new Entity("activityparty");
                    activityPartyUser.Attributes["partyid"] = new EntityReference()
                    {
                        LogicalName = userEntity.LogicalName,
                        Id = userEntity.Id
                    };
                    entityCollectionForPartylist.Entities.Add(activityPartyUser);
                }
                // With no entries the update is skipped, so an empty set of inputs never clears an
                // existing party list.
                if (entityCollectionForPartylist.Entities.Count > 0)
                {
                    Entity entityToUpdate = new Entity(entityName);
                    entityToUpdate.Id = entityId;
                    // The whole collection becomes the attribute's value; for example, passing a
                    // contact and a user sets the party list to exactly those two entries.
                    entityToUpdate.Attributes[partyListAttributeName] = entityCollectionForPartylist;
                    // Only the party list attribute is sent, so the other fields of the primary
                    // record are not part of this update.
                    organizationService.Update(entityToUpdate);
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {

                // Only organization service faults are traced; the bare throw keeps the original
                // stack trace, and other exception types pass through untraced.
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }

            // This line runs only when Execute finishes without an exception.
            tracingService.Trace("Exiting ConvertRecordToPartyList.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
    }
}
