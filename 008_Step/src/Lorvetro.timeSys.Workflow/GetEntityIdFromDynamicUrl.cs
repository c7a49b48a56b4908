/*
 * Pulls pieces out of a record URL that a workflow passes in as text. GetEntityIdFromDynamicUrl
 * copies the value of the id query parameter to its Guid output as a string, without parsing it.
 * GetLogicalNameFromDynamicUrl reads the etc parameter as an object type code and asks the
 * metadata service for the entity with that code. It outputs that entity's logical name, or an
 * empty string when no single entity matches. Both activities resolve the workflow context first
 * and throw if it is missing.
 */
using System;
using System.Activities;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata.Query;

using Microsoft.Xrm.Sdk.Workflow;

namespace Lorvetro.timeSys.Workflow.GetParameterFromDynamicUrl
{
    public class GetEntityIdFromDynamicUrl : CodeActivity
    {
        [Input("Dynamic Url"), RequiredArgument]
        public InArgument<string> DynamicUrl { get; set; }

        [Output("Guid")]
        public OutArgument<string> Guid { get; set; }

        protected override void Execute(CodeActivityContext executionContext)
        {
            // Setup the workflow context.
            IWorkflowContext context = executionContext.GetExtension<IWorkflowContext>();
            if (context == null)
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");

            // Grab an organization service reference.
            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);
            string dynamicUrl = DynamicUrl.Get(executionContext);
            string guid = GetGuidByDynamicUrl(dynamicUrl);
            Guid.Set(executionContext, guid);

        }
        public string GetGuidByDynamicUrl(string entityRecordUrl)
        {
            // The lookbehind accepts id= only at the start of the string or right after ? or &, so
            // a parameter such as pid= or etcid= is not picked up.
            var tmpIdParameter = Regex.Match(entityRecordUrl, "(?<=^|[?&])id=");
            if (tmpIdParameter.Success)
            {
                int tmpStartIndex = tmpIdParameter.Index;

                // Example: for ?etc=10&id=abc&pagetype=x, the match index points at id=, so the
                // tail is id=abc&pagetype=x. The first & sits at position 6, so id=abc is kept,
                // and removing the prefix leaves abc. When no & follows, the value runs to the end
                // of the string.
                string tmpEntityRecordIdParameter = entityRecordUrl.Substring(tmpStartIndex);
                int tmpEndIndex = tmpEntityRecordIdParameter.IndexOf("&", StringComparison.Ordinal);
                if (tmpEndIndex < 0)
                    tmpEndIndex = tmpEntityRecordIdParameter.Length;
                return tmpEntityRecordIdParameter.Substring(0, tmpEndIndex).Replace("id=", "");
            }
            else
                throw new InvalidPluginExecutionException("آدرس پویای وارد شده دارای پارامتر شناسه نیست");

        }
    }
    public class GetLogicalNameFromDynamicUrl : CodeActivity
    {
        [Input("Dynamic Url"), RequiredArgument]
        public InArgument<string> DynamicUrl { get; set; }

        [Output("Logical Name")]
        public OutArgument<string> LogicalName { get; set; }

        protected override void Execute(CodeActivityContext executionContext)
        {
            // Setup the workflow context.
            IWorkflowContext context = executionContext.GetExtension<IWorkflowContext>();
            if (context == null)
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);

            // When the URL has no etc parameter this is -1, and the metadata query still runs with
            // that code.
            int objectTypeCode = GetEtcByDynamicUrl(DynamicUrl.Get(executionContext));
            string entityLogicalName = "";
            EntityQueryExpression entityLogicalNameQuery = new EntityQueryExpression()
            {
                Properties = new MetadataPropertiesExpression
                {
                    AllProperties = false,
                    PropertyNames = { "LogicalName" }
                },
                // Define filter to retrieve the entity with the given type code
                Criteria = new MetadataFilterExpression
                {
                    FilterOperator = Microsoft.Xrm.Sdk.Query.LogicalOperator.And,
                    Conditions =
                    {
                        new MetadataConditionExpression("ObjectTypeCode",MetadataConditionOperator.Equals,objectTypeCode)
                    }
                }
            };
            RetrieveMetadataChangesResponse response = (RetrieveMetadataChangesResponse)service.Execute(
                    new RetrieveMetadataChangesRequest { Query = entityLogicalNameQuery });
            // Zero or several matches leave the output as the empty string set above.
            if (response.EntityMetadata.Count == 1)
                entityLogicalName = response.EntityMetadata.First().LogicalName;

            LogicalName.Set(executionContext, entityLogicalName);
        }
        /// <summary>
        /// Unlike the id lookup, this one looks for etc= anywhere in the string. Example:
        /// ?etc=10&amp;id=abc gives start index 1 and tail etc=10&amp;id=abc, with the &amp; at 6,
        /// so etc=10 is kept and parses to 10. A non-numeric value makes int.Parse throw a
        /// FormatException, and a URL with no etc= returns -1.
        /// </summary>
        public static int GetEtcByDynamicUrl(string entityRecordUrl)
        {

            if (entityRecordUrl.Contains("etc="))
            {
                int tmpStartIndex = entityRecordUrl.IndexOf("etc=", StringComparison.Ordinal);

                string tmpEntityRecordIdParameter = entityRecordUrl.Substring(tmpStartIndex);
                int tmpEndIndex = tmpEntityRecordIdParameter.IndexOf("&", StringComparison.Ordinal);
                if (tmpEndIndex < 0)
                    tmpEndIndex = tmpEntityRecordIdParameter.Length;
                return int.Parse(tmpEntityRecordIdParameter.Substring(0, tmpEndIndex).Replace("etc=", ""));
            }
            return -1;
        }
    }
}
