/*
 * Base fixture for the SMS plug-in tests. It registers the plug-ins on Create and Update, starts a
 * fake smSys server, and lays out a default setting with its line, a second setting with a number
 * policy and its line, a user whose outgoing line is that second line, and a contact whose mobile
 * number still carries the policy's prefix and suffix. Every setting points at the server, so
 * sends go to it; Dispose stops the server.
 */
using System;
using System.Linq;
using CrmStandIn;
using Lorvetro.smSys.Plugins;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Tests
{
    /// <summary>An organization with the smSys plug-ins registered, a smSys server, two settings with a line each, a user and a contact.</summary>
    public abstract class SmSysTest : CrmTest, IDisposable
    {
        protected readonly SmSysServer server = new SmSysServer();
        protected readonly EntityReference defaultSetting, defaultLine, policySetting, userLine, user, contact;

        protected SmSysTest()
        {
            // The SMS entity is registered as an activity, which lets it carry from and to party
            // lists.
            organization.RegisterEntity("lorvetro_sms", 10100, isActivity: true);
            foreach (var message in new[] { "Create", "Update" })
            {
                organization.RegisterPlugin(new SmsPlugin(null, null), message, "lorvetro_sms", 20, "lorvetro_sms");
                organization.RegisterPlugin(new SettingPlugin(null, null), message, "lorvetro_smsyssetting", 20, "lorvetro_smsyssetting");
            }
            organization.RegisterPlugin(new BulkSmsPlugin(null, null), "Update", "lorvetro_bulksms", 20, "lorvetro_bulksms");
            defaultSetting = CreateSetting(("lorvetro_isdefault", true));
            defaultLine = CreateRecord("lorvetro_smsline", ("lorvetro_number", "30001234"), ("lorvetro_setting", defaultSetting));
            // This policy strips the prefix tel: and the suffix x and adds country code 98; the
            // contact's number below is written with both, so tests see the policy applied.
            policySetting = CreateSetting(("lorvetro_removeprefix", "tel:"), ("lorvetro_removesuffix", "x"), ("lorvetro_addcountrycode", true), ("lorvetro_countrycode", "98"));
            userLine = CreateRecord("lorvetro_smsline", ("lorvetro_number", "50005555"), ("lorvetro_setting", policySetting));
            user = CreateRecord("systemuser", ("fullname", "Ali Rezaei"), ("lorvetro_outgoingsmsline", userLine));
            contact = CreateRecord("contact", ("firstname", "Sara"), ("mobilephone", "tel:0912-345-6789 x"));
        }

        public void Dispose()
        {
            server.Dispose();
        }

        protected EntityReference CreateSetting(params (string Name, object Value)[] attributes)
        {
            // Every setting gets the server's service address and a limit of 70 letters, and the
            // server grants each setting 5 credits under its id text.
            var setting = CreateRecord("lorvetro_smsyssetting", attributes.Concat(new (string, object)[] { ("lorvetro_smsysaddress", server.BaseAddress + "SmsCommandService.svc"), ("lorvetro_maxmessagelength", 70) }).ToArray());
            server.Credits[setting.Id.ToString()] = 5;
            return setting;
        }

        protected EntityReference CreateSms(EntityReference from, EntityReference to, params (string Name, object Value)[] attributes)
        {
            // Each SMS gets exactly one sender party and one recipient party after the caller's
            // attributes.
            return CreateRecord("lorvetro_sms", attributes.Concat(new (string, object)[] { ("from", PartyList(from)), ("to", PartyList(to)) }).ToArray());
        }

    }
}
