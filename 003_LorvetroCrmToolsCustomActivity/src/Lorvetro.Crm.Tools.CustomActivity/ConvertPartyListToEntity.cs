/*
 * Reads the named party list attribute from the workflow's primary record and returns the first
 * party in it through one of four typed outputs. Execute gets the tracing service, the workflow
 * context and an organization service, then clears all outputs. The adaptor fetches the primary
 * record, then fetches the first party entry again by its logical name and id. The logical name of
 * that entry's partyid reference decides which output is filled, so at most one output is set per
 * run.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Workflow;
using System;
using System.Activities;
using System.ServiceModel;

namespace Lorvetro.Crm.Tools.CustomActivity
{
    using Adapter;
    /// <summary>
    /// Custom workflow activity which allows to fetch entity refercne of arecord from party list attribute
    /// </summary>
    public sealed class ConvertPartyListToEntityActivity : CodeActivity
    {
        /// <summary>
        /// Argument to read name of partylist attribute
        /// </summary>
        [RequiredArgument]
        [Input("Party List Attribute Name")]
        public InArgument<string> PartiListAttributeNameArgument { get; set; }

        /// <summary>
        /// Argument to read account entity reference
        /// </summary>
        [Output("Account")]
        [ReferenceTarget("account")]
        public OutArgument<EntityReference> AccountOutArgument { get; set; }

        /// <summary>
        /// Argument to read contact entity reference
        /// </summary>
        [Output("Contact")]
        [ReferenceTarget("contact")]
        public OutArgument<EntityReference> ContactOutArgument { get; set; }

        /// <summary>
        /// Argument to read system user entity reference
        /// </summary>
        [Output("User")]
        [ReferenceTarget("systemuser")]
        public OutArgument<EntityReference> UserOutArgument { get; set; }

        /// <summary>
        /// Argument to read lead entity reference
        /// </summary>
        [Output("Lead")]
        [ReferenceTarget("lead")]
        public OutArgument<EntityReference> LeadOutArgument { get; set; }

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

            tracingService.Trace("Entered ConvertPartyListToEntityActivity.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext workflowContext = executionContext.GetExtension<IWorkflowContext>();
            // The workflow context supplies the primary record and the user identity used below,
            // so the activity cannot continue without it.
            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }
            tracingService.Trace("ConvertPartyListToEntityActivity.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            // The service runs as the context's UserId, which can differ from the InitiatingUserId
            // traced above, and the adaptor's queries run under that identity.
            IOrganizationService organizationService = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                OrganizationServiceContext Context = new OrganizationServiceContext(organizationService);

                //Set the output to null
                AccountOutArgument.Set(executionContext, null);
                // Clearing every output first means a run with no match, such as one with an empty
                // party list, still leaves all four outputs null.
                ContactOutArgument.Set(executionContext, null);
                LeadOutArgument.Set(executionContext, null);
                UserOutArgument.Set(executionContext, null);

                //Reading the inputs
                string partyListAttributeName = PartiListAttributeNameArgument.Get(executionContext);
                string entityName = workflowContext.PrimaryEntityName;
                // The primary record is the one the workflow runs on, and it must carry the party
                // list attribute named in the input.
                Guid entityId = workflowContext.PrimaryEntityId;

                // A Guid always converts to a non-empty string, so in effect only the entity name
                // gates this branch.
                if (!string.IsNullOrEmpty(entityName) && !string.IsNullOrEmpty(entityId.ToString()))
                {
                    ConvertPartyListToEntityAdaptor convertPartyListToEntityAdaptor = new ConvertPartyListToEntityAdaptor();

                    Entity entityRecord = convertPartyListToEntityAdaptor.RetrieveActivityByNameAndId(Context, entityName, entityId);
                    // GetAttributeValue returns null when the record lacks the attribute, and a
                    // misspelled attribute name gives the same result.
                    EntityCollection partyListAttribute = entityRecord.GetAttributeValue<EntityCollection>(partyListAttributeName);
                    if (partyListAttribute != null && partyListAttribute.Entities.Count > 0)
                    {
                        // Only the first party is used: for a party list holding a contact and
                        // then an account, only the contact is returned.
                        Entity selectedPartyEntity = partyListAttribute.Entities[0];

                        Entity returnedEntity = convertPartyListToEntityAdaptor.RetrieveEntityByNameAndId(Context, selectedPartyEntity.LogicalName, selectedPartyEntity.Id);
                        // partyid points at the record behind the party entry, and its logical
                        // name picks the output.
                        EntityReference entityReference = returnedEntity.GetAttributeValue<EntityReference>("partyid");
                        if (entityReference != null)
                        {
                            switch (entityReference.LogicalName)
                            {
                                case "account":
                                    AccountOutArgument.Set(executionContext, entityReference);
                                    break;
                                case "contact":
                                    ContactOutArgument.Set(executionContext, entityReference);
                                    break;
                                case "systemuser":
                                    UserOutArgument.Set(executionContext, entityReference);
                                    break;
                                case "lead":
                                    LeadOutArgument.Set(executionContext, entityReference);
                                    break;
                                // Party types other than these four set nothing, so every output
                                // stays null.
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {

                // Only organization service faults are traced here; the bare throw keeps the
                // original stack trace, and other exception types pass through untraced.
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }

            // This line runs only when Execute finishes without an exception.
            tracingService.Trace("Exiting ConvertPartyListToEntityActivity.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
    }
}
