/*
 * Typed wrapper over an SMS template record exposing its name and message text; deriving from
 * Entity directly, an absent attribute reads as null.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("lorvetro_smstemplate")]
    public class SmsTemplateEntity : Entity
    {
        public string Name
        {
            get { return GetAttributeValue<string>(Resources.PluginResource.SmsTemplate_Name); }
            set { SetAttributeValue(Resources.PluginResource.SmsTemplate_Name, value); }
        }

        public string Message
        {
            get { return GetAttributeValue<string>(Resources.PluginResource.SmsTemplate_Message); }
            set { SetAttributeValue(Resources.PluginResource.SmsTemplate_Message, value); }
        }
    }
}
