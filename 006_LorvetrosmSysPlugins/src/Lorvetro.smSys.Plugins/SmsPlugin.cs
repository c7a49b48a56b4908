/*
 * Prepares SMS records before create and before update. Each time, the participants' phone numbers
 * are filled first and the message is generated second. On update, the record is also sent when
 * the update changes TriggerSend and the value is true.
 */
using System;
using Lorvetro.smSys.Plugins.Action;
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;

namespace Lorvetro.smSys.Plugins
{
    /// <summary>
    /// On an SMS's create and update: its participants' numbers and its message from the template; sends it when the update sets TriggerSend.
    /// </summary>
    public class SmsPlugin : PluginBase
    {
        public SmsPlugin(string unsecure, string secure)
        {
            // Create only prepares the record; sending is wired to Update alone, so a record
            // created with TriggerSend already true is not sent here.
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Create", PluginResource.Sms, new Action<LocalPluginContext>(PreCreateSms)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Update", PluginResource.Sms, new Action<LocalPluginContext>(PreUpdateSms)));
        }

        private void PreCreateSms(LocalPluginContext localContext)
        {
            PrepareSms(new SmsPluginRepository(localContext).CreateInstance(), localContext);
        }

        private void PreUpdateSms(LocalPluginContext localContext)
        {
            var sms = new SmsPluginRepository(localContext).CreateInstance();
            // Preparation runs before the send check so that SendSmsAction gets the numbers and
            // message set in this same update.
            PrepareSms(sms, localContext);
            if (sms.IsAttributeChanged(PluginResource.Sms_TriggerSend) && sms.TriggerSend)
            {
                new SendSmsAction(localContext.OrganizationService).Execute(sms);
            }
        }

        private void PrepareSms(SmsEntity sms, LocalPluginContext localContext)
        {
            new SetSmsParticipantsPhoneNumberAction(localContext.OrganizationService).Execute(sms);
            new GenerateSmsMessageAction(localContext.OrganizationService).Execute(sms);
        }
    }
}
