/*
 * Workflow step that checks one field of the record the workflow runs on against a regular
 * expression and fails the step when it does not match. Execute first obtains the tracing service,
 * workflow context and service factory. It then retrieves the primary record with all columns,
 * reads the three inputs and tests the field's text form. Failures surface as exceptions, and only
 * organization service faults are traced before being rethrown.
 */
namespace Lorvetro.Crm.Tools.ValidateField
{
    using Microsoft.Xrm.Sdk;
    using Microsoft.Xrm.Sdk.Query;
    using Microsoft.Xrm.Sdk.Workflow;
    using System;
    using System.Activities;
    using System.ServiceModel;
    using System.Text.RegularExpressions;

    public sealed class ValidationField : CodeActivity
    {
        [RequiredArgument]
        [Input("Field Name")]
        public InArgument<string> FieldNameArgument { get; set; }
        [RequiredArgument]
        [Input("Regular Expression")]
        public InArgument<string> RegularExpressionArgument { get; set; }
        [RequiredArgument]
        [Input("Error Message Text")]
        public InArgument<string> ErrorMessageText { get; set; }


        protected override void Execute(CodeActivityContext executionContext)
        {
            ITracingService tracingService = executionContext.GetExtension<ITracingService>();

            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered ValidationField.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext context = executionContext.GetExtension<IWorkflowContext>();

            if (context == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }

            tracingService.Trace("ValidationField.Execute(), Correlation Id: {0}, Initiating User: {1}",
                context.CorrelationId,
                context.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            // The service acts as the user in context.UserId, so the retrieve runs under that
            // user.
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);

            try
            {
                Entity entity = service.Retrieve(context.PrimaryEntityName, context.PrimaryEntityId, new ColumnSet(true)).ToEntity<Entity>();
                string fieldName = FieldNameArgument.Get(executionContext);
                string errorMessage = ErrorMessageText.Get(executionContext);
                string regularEx = RegularExpressionArgument.Get(executionContext);

                // A field absent from the retrieved record, which includes a field with no value,
                // skips validation and the step succeeds.
                if (entity.Contains(fieldName))
                {
                    object value = entity.Attributes[fieldName];
                    // The test looks at the lowercased full type name. System.Int32, System.Int64,
                    // System.String and System.Decimal pass, while types such as Money or
                    // OptionSetValue reach the else branch.
                    string type = value.GetType().ToString().ToLower();
                    bool agree = type.Contains("int") || type.Contains("string") || type.Contains("decimal");
                    if (agree)
                    {

                        Regex regex = new Regex(regularEx);
                        // IsMatch succeeds on a match anywhere in the text unless the pattern is
                        // anchored, so the pattern \d+ accepts "ab1".
                        var mailResult = regex.IsMatch(value.ToString());
                        // A failed match throws the supplied message as a plain Exception, which
                        // the FaultException catch below does not intercept.
                        if (mailResult == false)
                            throw new Exception(errorMessage);
                    }
                    else
                    {
                        throw new Exception("فیلد مورد نظر باید رشته یا عدد باشد.");
                    }
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                tracingService.Trace("Exception: {0}", e.ToString());
                throw;
            }

            tracingService.Trace("Exiting ValidationField.Execute(), Correlation Id: {0}", context.CorrelationId);
        }
    }
}
