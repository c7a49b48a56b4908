/*
 * Handles an update of a bulk SMS record. When the update changes TriggerSend and the value is
 * true, it builds a smSys participant from the record's owner and passes the record and that
 * sender to SendBulkSmsAction. PluginBase picks this handler from the registration made in the
 * constructor.
 */
using System;
using Lorvetro.smSys.Plugins.Action;
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Lorvetro.smSys.Plugins.smSysServiceReference;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins
{
    /// <summary>
    /// Sends a bulk SMS to smSys when an update sets its TriggerSend, with its owner as the sender.
    /// </summary>
    public class BulkSmsPlugin : PluginBase
    {
        public BulkSmsPlugin(string unsecure, string secure)
        {
            // Stage 20 is the pre-operation stage, so the handler runs before the updated record
            // is written.
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Update", PluginResource.BulkSms, new Action<LocalPluginContext>(PreUpdateBulkSms)));
        }

        private void PreUpdateBulkSms(LocalPluginContext localContext)
        {
            var bulkSms = new BulkSmsPluginRepository(localContext).CreateInstance();
            // An update that leaves TriggerSend unchanged, or sets it to false, sends nothing.
            if (bulkSms.IsAttributeChanged(PluginResource.BulkSms_TriggerSend) && bulkSms.TriggerSend)
            {
                var owner = (EntityReference)bulkSms.GetAttributeLastValue(PluginResource.BulkSmsEntity_OwnerRef);
                var sender = new Participant { Id = owner.Id.ToString(), LogicalName = owner.LogicalName, Name = owner.Name };
                new SendBulkSmsAction(localContext.OrganizationService).Execute(bulkSms, sender);
            }
        }
    }
}
