/*
 * Reads the configured web service address from the timeSys setting records, on top of the generic
 * repository for that model. GetBaseAddress queries only the URL column and returns it from the
 * first record found. With no records it stops the plugin with an InvalidPluginExecutionException.
 */
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using Lorvetro.timeSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using PluginBase;

namespace Lorvetro.timeSys.Plugins.Repository
{
    public class timeSysSettingRepository:PluginRepository<timeSysSetting>
    {
        public timeSysSettingRepository(LocalPluginContext currentContext) : base(currentContext)
        {
        }

        public string GetBaseAddress()
        {
            var query=new QueryExpression(PluginResource.timesysSettingLogicalName);
            query.ColumnSet=new ColumnSet(PluginResource.timeSysSetting_WebServiceUrl);
            var collection=service.RetrieveMultiple(query).Entities;
            // No ordering is set, so with several setting records the first one returned wins. The
            // result can still be null if that record has no URL.
            if (collection.Count > 0)
            {
                return collection[0].GetAttributeValue<string>(PluginResource.timeSysSetting_WebServiceUrl);
            }
            else
            {
                throw new InvalidPluginExecutionException("یافت نشد timeSys تنظیمات ");
            }
        }
    }
}
