/*
 * Runs lookups through the class's organization service field: the setting flagged as default, and
 * an SMS line that points at a given setting.
 */
using System.Linq;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal partial class SettingRepository
    {
        /// <summary>
        /// The setting marked as default, else null
        /// </summary>
        public SettingEntity GetDefaultSetting()
        {
            var query = new QueryExpression(PluginResource.Setting) { ColumnSet = new ColumnSet(true) };
            query.Criteria.AddCondition(PluginResource.Setting_IsDefault, ConditionOperator.Equal, true);
            // The query has no ordering, so if several settings are flagged as default, which one
            // comes first is not fixed; ColumnSet(true) fetches every column.
            var setting = service.RetrieveMultiple(query).Entities.FirstOrDefault();
            return setting == null ? null : setting.ToEntity<SettingEntity>();
        }

        /// <summary>
        /// A line of the setting, else null
        /// </summary>
        public SmsLineEntity GetSettingDefaultLine(SettingEntity setting)
        {
            var query = new QueryExpression(PluginResource.SmsLine) { ColumnSet = new ColumnSet(true) };
            // setting must not be null, because its Id is read directly; the first matching line
            // is returned, with no ordering among several.
            query.Criteria.AddCondition(PluginResource.SmsLine_Setting, ConditionOperator.Equal, setting.Id);
            var line = service.RetrieveMultiple(query).Entities.FirstOrDefault();
            return line == null ? null : line.ToEntity<SmsLineEntity>();
        }
    }
}
