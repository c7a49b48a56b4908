using System;
using System.Activities;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;

namespace Lorvetro.Crm.Tools.CustomActivity
{
    /// <summary>
    /// Custom workflow activity which allow to search for an entity based on parameters
    /// and update retrived entity with and attribure value from the context.
    /// </summary>
    public sealed class EntityConnectorActivity : CodeActivity
    {
        /// <summary>
        /// Gets or sets the target entity name.
        /// </summary>
        /// <value>The target entity name.</value>
        [Input("Target Entity Name")]
        [RequiredArgument]
        public InArgument<string> TargetEntityName { get; set; }
        /// <summary>
        /// Gets or sets the search for target by.
        /// </summary>
        /// <value>The search for target by.</value>
        [Input("Search For Target By")]
        public InArgument<string> SearchForTargetBy { get; set; }

        /// <summary>
        /// Gets or sets the search condition value.
        /// </summary>
        /// <value>The search condition value.</value>
        [Input("Search Condition Value")]
        public InArgument<string> SearchConditionValue { get; set; }

        /// <summary>
        /// Gets or sets the source attribute.
        /// </summary>
        /// <value>The source attribute.</value>
        [Input("Source Attribute Name")]
        [RequiredArgument]
        public InArgument<string> SourceAttribute { get; set; }

        /// <summary>
        /// Gets or sets the target attribute.
        /// </summary>
        /// <value>The target attribute.</value>
        [Input("Target Attribute Name")]
        [RequiredArgument]
        public InArgument<string> TargetAttribute { get; set; }

        /// <summary>
        /// Executes the workflow activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        protected override void Execute(CodeActivityContext executionContext)
        {
            //Create the tracing service
            ITracingService tracingService = executionContext.GetExtension<ITracingService>();
            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered EntityConnectorActivity.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext workflowContext = executionContext.GetExtension<IWorkflowContext>();
            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }
            tracingService.Trace("EntityConnectorActivity.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                string targetEntityName = TargetEntityName.Get(executionContext);
                string searchForTargetBy = SearchForTargetBy.Get(executionContext);
                var workFlowEntity = workflowContext.InputParameters[Resources.Resource.Target] as Entity;
                //the target of an update holds only the changed attributes: read the others from the record
                var recordEntity = service.Retrieve(workFlowEntity.LogicalName, workFlowEntity.Id, new ColumnSet(true));
                foreach (var attribute in workFlowEntity.Attributes)
                {
                    recordEntity[attribute.Key] = attribute.Value;
                }
                workFlowEntity = recordEntity;
                object value = GetConditionValue(workFlowEntity, executionContext);

                //create filter to retrive the target entity
                QueryByAttribute wfQuery = new QueryByAttribute(targetEntityName);
                wfQuery.Attributes.Add(searchForTargetBy);
                wfQuery.Values.Add(value);

                EntityCollection records = service.RetrieveMultiple(wfQuery);
                foreach (var record in records.Entities)
                {
                    string targetAttribure = TargetAttribute.Get(executionContext);
                    string sourceAttribure = SourceAttribute.Get(executionContext);
                    if (sourceAttribure == workFlowEntity.LogicalName + "id")
                    {
                        record[targetAttribure] = workFlowEntity.ToEntityReference();
                    }
                    else
                    {
                        record[targetAttribure] = workFlowEntity.GetAttributeValue<object>(sourceAttribure);
                    }
                    record.EntityState = null;
                    service.Update(record);
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }
            catch (Exception e)
            {
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }

            tracingService.Trace("Exiting EntityConnectorActivity.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
        /// <summary>
        /// Gets the condition value.
        /// </summary>
        /// <returns>The condition value.</returns>
        private object GetConditionValue(Entity workFlowEntity, CodeActivityContext executionContext)
        {
            object returnValue = null;

            string conditionValue = SearchConditionValue.Get(executionContext);
            if (!string.IsNullOrEmpty(conditionValue))
            {
                if (workFlowEntity[conditionValue] is EntityReference)
                {
                    returnValue = ((EntityReference)workFlowEntity[conditionValue]).Id;
                }
                else
                {
                    returnValue = workFlowEntity[conditionValue];
                }
            }
            else
            {
                returnValue = workFlowEntity.Id;
            }
            return returnValue;
        }
    }

    /// <summary>
    /// Custom workflow activity which Gets the State Change Value(The change value between pre image of record and target record in the post update requrest of a entity.
    /// </summary>
    public class GetStateChangeValueActivity : CodeActivity
    {
        /// <summary>
        /// Gets or sets the new state code.
        /// </summary>
        /// <value>The new state code.</value>
        [Output("New Status Code")]
        public OutArgument<int> NewStatusCode { get; set; }

        /// <summary>
        /// Executes the workflow activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        protected override void Execute(CodeActivityContext executionContext)
        {
            //Create the tracing service
            ITracingService tracingService = executionContext.GetExtension<ITracingService>();
            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered EntityConnectorActivity.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext workflowContext = executionContext.GetExtension<IWorkflowContext>();
            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }
            tracingService.Trace("EntityConnectorActivity.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                //get all the workflow parameters
                var postEntityImage = workflowContext.InputParameters["Target"] as Entity;
                if (postEntityImage != null)
                {
                    if (postEntityImage.Attributes.Contains("statuscode"))
                    {
                        NewStatusCode.Set(executionContext, (postEntityImage.GetAttributeValue<OptionSetValue>("statuscode").Value));
                    }
                    else
                    {
                        Entity preEntityImage = workflowContext.PreEntityImages["PreBusinessEntity"];
                        NewStatusCode.Set(executionContext, (preEntityImage.GetAttributeValue<OptionSetValue>("statuscode").Value));
                    }
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }
            catch (Exception e)
            {
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }

            tracingService.Trace("Exiting EntityConnectorActivity.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
    }
}
