/*
 * Chooses the settings for a line, preferring the line's own linked setting record when it has
 * one.
 */
using Lorvetro.smSys.Plugins.Model;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal partial class SettingRepository : EntityRepository<SettingEntity>
    {
        public SettingRepository(IOrganizationService currentService) : base(currentService)
        {
        }

        /// <summary>
        /// A null line, or a line without a Setting reference, falls back to GetDefaultSetting.
        /// </summary>
        public SettingEntity GetSmSysSetting(SmsLineEntity line)
        {
            if (line != null && line.Setting != null)
            {
                return GetEntityById(line.Setting);
            }
            return GetDefaultSetting();
        }
    }
}
