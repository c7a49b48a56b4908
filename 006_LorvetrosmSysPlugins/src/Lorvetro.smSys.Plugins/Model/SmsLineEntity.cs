/*
 * Typed wrapper over an SMS line record, holding its name, number and a lookup to a settings
 * record. It derives from Entity directly, so the SDK's GetAttributeValue returns null for any
 * attribute the record lacks.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("lorvetro_smsline")]
    public class SmsLineEntity : Entity
    {
        public string Name
        {
            get { return GetAttributeValue<string>(Resources.PluginResource.SmsLine_Name); }
            set { SetAttributeValue(Resources.PluginResource.SmsLine_Name, value); }
        }

        /// <summary>
        /// A free-form string; no format or uniqueness check happens here.
        /// </summary>
        public string Number
        {
            get { return GetAttributeValue<string>(Resources.PluginResource.SmsLine_Number); }
            set { SetAttributeValue(Resources.PluginResource.SmsLine_Number, value); }
        }

        public EntityReference Setting
        {
            get { return GetAttributeValue<EntityReference>(Resources.PluginResource.SmsLine_Setting); }
            set { SetAttributeValue(Resources.PluginResource.SmsLine_Setting, value); }
        }
    }
}
