/*
 * Pulls a record id and an entity type code out of a record URL's query string, and resolves a
 * type code to an entity logical name through a metadata query. Both URL parsers find the
 * parameter, cut at the next "&" or at the string's end, strip the "name=" prefix and parse the
 * rest. A missing parameter raises InvalidPluginExecutionException with the same error message
 * code. GetEtcByDynamicUrl returns the kind of integer GetLogicalNameByEtc takes, which needs a
 * live organization service.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvetro.timeSys.Plugins.Error;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata.Query;
using Microsoft.Xrm.Sdk.Query;
namespace Lorvetro.timeSys.Plugins.Helper
{
    public class CrmHelper
    {
        public static Guid GetGuidByDynamicUrl(string entityRecordUrl)
        {
            // The lookbehind accepts "id=" only at the start of the string or right after "?" or
            // "&", so a parameter such as "xid=" is not taken as the id.
            var idParameter = Regex.Match(entityRecordUrl, "(?<=^|[?&])id=");
            if (idParameter.Success)
            {
                int startIndex = idParameter.Index;
                string guid = entityRecordUrl.Substring(startIndex);
                // For "?etc=1&id=<guid>&pagetype=x", the slice from "id=" is cut here to
                // "id=<guid>". With no later "&" the whole remainder is kept. Guid.Parse throws
                // FormatException if the value is not a GUID.
                int endIndex = guid.IndexOf("&", StringComparison.Ordinal);
                if (endIndex < 0)
                {
                    endIndex = guid.Length;
                }
                
                return Guid.Parse(guid.Substring(0, endIndex).Replace("id=", ""));

            }
            
            throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleDynamicUrlHasIdAndEtc));
            


        }
        public static int GetEtcByDynamicUrl(string entityRecordUrl)
        {
            // This uses the first "etc=" anywhere in the string, with no check of the character
            // before it. "etc=10&id=..." yields 10, and a non-numeric value makes int.Parse throw.
            if (entityRecordUrl.Contains("etc="))
            {
                int startIndex = entityRecordUrl.IndexOf("etc=", StringComparison.Ordinal);
                string etc = entityRecordUrl.Substring(startIndex);
                int endIndex = etc.IndexOf("&", StringComparison.Ordinal);
                if (endIndex < 0)
                {
                    endIndex = etc.Length;
                }

                return int.Parse(etc.Substring(0, endIndex).Replace("etc=", ""));

            }

            throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleDynamicUrlHasIdAndEtc));
        }
        public static string GetLogicalNameByEtc(int etc,IOrganizationService service)
        {
            try
            {
                var query = new EntityQueryExpression()
                {

                    Properties = new MetadataPropertiesExpression
                    {
                        AllProperties = false,
                        PropertyNames = { "LogicalName" }
                    },
                    Criteria = new MetadataFilterExpression(LogicalOperator.And)
                    {
                        Conditions =
                        {
                            new MetadataConditionExpression("ObjectTypeCode",MetadataConditionOperator.Equals,etc)
                        }
                    }
                };

                var retrieveMetadataChangesRequest = new RetrieveMetadataChangesRequest
                {
                    Query = query

                };

                var response = (RetrieveMetadataChangesResponse)service.Execute(retrieveMetadataChangesRequest);
                // Only LogicalName is requested. Exactly one matching entity counts as success;
                // zero or several raise the lookup-failed error.
                if (response.EntityMetadata.Count==1)
                {
                    return response.EntityMetadata.First().LogicalName;
                }

                throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.FailedGetLogicalnameFromEtc));

            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a new InvalidPluginExecutionException carrying only
                // the message text. That includes the error thrown just above and any service
                // fault.
                throw new InvalidPluginExecutionException(ex.Message);
            }
         

            

        }

        


    }
}
