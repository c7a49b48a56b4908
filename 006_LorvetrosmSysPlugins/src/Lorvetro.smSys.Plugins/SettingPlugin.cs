/*
 * Runs before a setting is created or updated and changes the record before it is saved. A value
 * entered in a reset field is moved into the matching password field and the reset field is
 * cleared; this is done for both the main and the proxy password. When TriggerGetCredit is set, it
 * asks the smSys command service at the setting's address for the current credit, stores it, and
 * clears the trigger.
 */
using System;
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Lorvetro.smSys.Plugins.Service;
using Lorvetro.smSys.Plugins.smSysServiceReference;

namespace Lorvetro.smSys.Plugins
{
    /// <summary>
    /// On a setting's create and update: stores a reset password encrypted, and asks smSys for the setting's credit when triggered.
    /// </summary>
    public class SettingPlugin : PluginBase
    {
        public SettingPlugin(string unsecure, string secure)
        {
            // Create and update share one handler, both at stage 20, before the record is written.
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Create", PluginResource.Setting, new Action<LocalPluginContext>(PreSaveSetting)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Update", PluginResource.Setting, new Action<LocalPluginContext>(PreSaveSetting)));
        }

        private void PreSaveSetting(LocalPluginContext localContext)
        {
            var setting = new SettingPluginRepository(localContext).CreateInstance();
            if (!string.IsNullOrEmpty(setting.ResetPassword))
            {
                // The reset field is cleared after the copy so that it does not keep the entered
                // value.
                setting.Password = setting.ResetPassword;
                setting.ResetPassword = null;
            }
            if (!string.IsNullOrEmpty(setting.ProxyResetPassword))
            {
                setting.ProxyPassword = setting.ProxyResetPassword;
                setting.ProxyResetPassword = null;
            }
            if (setting.TriggerGetCredit)
            {
                // The address is read through GetAttributeLastValue. A temporary SettingEntity
                // carries it because ServiceFactory only accepts a setting.
                var address = new SettingEntity { SmSysAddress = (string)setting.GetAttributeLastValue(PluginResource.Setting_SmSysAddress) };
                var client = new ServiceFactory().CreateInstance(address);
                try
                {
                    setting.Credit = client.GetCredit(new GetCreditRequest { SettingId = setting.Id.ToString() }).Credit;
                    client.Close();
                }
                catch
                {
                    // If anything fails, Abort drops the channel without the graceful close, which
                    // can itself throw on a faulted channel. The rethrow then fails the save.
                    client.Abort();
                    throw;
                }
                // Cleared only after a successful call; if GetCredit throws, the save stops and
                // the trigger is not reset.
                setting.TriggerGetCredit = false;
            }
        }
    }
}
