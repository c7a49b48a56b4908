using System;
using System.Linq;
using CrmStandIn;
using Lorvetro.smSys.Plugins.Model;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Tests
{
    public class BulkSmsAndSettingTests : SmSysTest
    {
        /// <summary>
        /// The tests start sends from Draft or Failed, and expect SendToSmSys once the server
        /// accepts; only these names are used in the assertions.
        /// </summary>
        private const int Draft = 276160000, SendToSmSys = 276160001, Failed = 276160004;

        /// <summary>
        /// A dynamic list carries a contact fetch query that the first test expects to reach the
        /// server unchanged, while a static list carries none; memberType is the list's member type
        /// code, which the tests expect as an entity name in the sent data (2 contact, 1 account, 4
        /// lead, 8 refused).
        /// </summary>
        private EntityReference CreateList(int memberType, bool dynamic)
        {
            return CreateRecord("list", ("membertype", memberType), ("type", dynamic), ("query", dynamic ? "<fetch><entity name='contact'/></fetch>" : null));
        }

        /// <summary>
        /// Each list is joined to the campaign by a campaignitem whose entitytype is list; with no
        /// lists the campaign has no items, which RefusedBulkSmsEndsFailed uses to get a bulk SMS
        /// with no recipient sources.
        /// </summary>
        private EntityReference CreateCampaign(params EntityReference[] lists)
        {
            var campaign = CreateRecord("campaign");
            foreach (var list in lists)
            {
                CreateRecord("campaignitem", ("campaignid", campaign), ("entityid", list.Id), ("entitytype", "list"));
            }
            return campaign;
        }

        /// <summary>
        /// The caller's attributes come first and the common ones after, so every bulk SMS shares
        /// name, subject, line, owner, recipient count 12 and the given status, while the caller
        /// supplies the source and the message or template.
        /// </summary>
        private EntityReference CreateBulkSms(int status, params (string Name, object Value)[] attributes)
        {
            return CreateRecord("lorvetro_bulksms", attributes.Concat(new (string, object)[]
            {
                ("lorvetro_name", "Nowruz"), ("lorvetro_subject", "Greetings"), ("lorvetro_lineref", userLine), ("ownerid", user),
                ("lorvetro_recipiantcount", 12), ("statuscode", new OptionSetValue(status))
            }).ToArray());
        }

        /// <summary>
        /// The tests start every send by setting this flag in an update, then read the outcome from
        /// server.BulkSms and the saved record.
        /// </summary>
        private void TriggerSend(EntityReference bulkSms)
        {
            organization.Update(new Entity("lorvetro_bulksms", bulkSms.Id) { ["lorvetro_triggersend"] = true });
        }

        [Fact]
        public void BulkSmsOfACampaignIsSentWithItsListsTemplateAndSender()
        {
            var dynamicList = CreateList(2, true);
            var staticList = CreateList(1, false);
            var template = CreateRecord("lorvetro_smstemplate", ("lorvetro_message", "Happy Nowruz {recipient.firstname}"));
            var bulkSms = CreateBulkSms(Draft, ("lorvetro_campaignref", CreateCampaign(dynamicList, staticList)), ("lorvetro_templateref", template));

            TriggerSend(bulkSms);

            // Single requires that the one trigger made exactly one BulkSms call the server
            // accepted.
            var sent = server.BulkSms.Single();
            Assert.Equal("50005555", SmSysServer.Member(sent, "Line", "Number"));
            Assert.Equal("Happy Nowruz {recipient.firstname}", SmSysServer.Member(sent, "Template", "Message"));
            Assert.Equal(user.Id.ToString(), SmSysServer.Member(sent, "Sender", "Id"));
            Assert.Equal("12", SmSysServer.Member(sent, "RecipiantCount"));
            var sources = sent.Elements().Single(e => e.Name.LocalName == "RecipientSourceList").Elements().ToList();
            // Sources are expected in the order the campaign items were made: the dynamic list's
            // type 2 as contact, then the static list's type 1 as account.
            Assert.Equal(new[] { "contact", "account" }, sources.Select(s => SmSysServer.Member(s, "MemberType")));
            Assert.Equal(new[] { "Dynamic", "Static" }, sources.Select(s => SmSysServer.Member(s, "Type")));
            Assert.Equal("<fetch><entity name='contact'/></fetch>", SmSysServer.Member(sources[0], "Query"));
            var saved = Saved(bulkSms);
            Assert.Equal(SendToSmSys, saved.GetAttributeValue<OptionSetValue>("statuscode").Value);
            // The server's own answer text is stored as the result message; with two campaign
            // lists it reports 2 recipient sources.
            Assert.Equal($"Bulk SMS {bulkSms.Id} queued for 2 recipient sources", saved.GetAttributeValue<string>("lorvetro_resultmessage"));
        }

        [Fact]
        public void BulkSmsOfAMarketingListIsSentWithItsMessage()
        {
            // A bulk SMS that ended Failed can be sent again; with no template, the message is
            // expected to be sent as is, and member type 4 as lead.
            var bulkSms = CreateBulkSms(Failed, ("lorvetro_marketinglistref", CreateList(4, false)), ("lorvetro_message", "Sale starts today"));

            TriggerSend(bulkSms);

            var sent = server.BulkSms.Single();
            Assert.Equal("Sale starts today", SmSysServer.Member(sent, "Message"));
            Assert.Equal("lead", SmSysServer.Member(sent, "RecipientSourceList", "RecipientSource", "MemberType"));
            Assert.Equal(SendToSmSys, Saved(bulkSms).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void RefusedBulkSmsEndsFailed()
        {
            // A campaign without lists passes the checks made before sending, since no exception
            // is expected, but gives an empty RecipientSourceList, which SmSysServer refuses with
            // IsSuccessfull false; the record should end Failed and the server keep nothing.
            var bulkSms = CreateBulkSms(Draft, ("lorvetro_campaignref", CreateCampaign()), ("lorvetro_message", "Hi"));

            TriggerSend(bulkSms);

            Assert.Empty(server.BulkSms);
            Assert.Equal(Failed, Saved(bulkSms).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void BulkSmsWithoutSourceMessageOrSendableStatusFails()
        {
            // No source, no message or template, and a status already past sending: the one
            // exception is expected to carry all three validation texts together, and the saved
            // trigger flag to read false afterwards.
            var bulkSms = CreateBulkSms(SendToSmSys);

            var error = Assert.Throws<Exception>(() => TriggerSend(bulkSms));

            Assert.Contains("منبعی جهت دریافت لیست مشتریان تعیین نگشته", error.Message);
            Assert.Contains("پیام یا قالب پیامی مشخص نگشته است", error.Message);
            Assert.Contains("موجودیت در وضعیت درست جهت ارسال قرار ندارد", error.Message);
            Assert.False(Saved(bulkSms).GetAttributeValue<bool>("lorvetro_triggersend"));
        }

        [Fact]
        public void ListOfAnotherMemberTypeFails()
        {
            // Member type 8 is none of the mapped types, so the send should fail with exactly this
            // message before reaching the server.
            var bulkSms = CreateBulkSms(Draft, ("lorvetro_marketinglistref", CreateList(8, false)), ("lorvetro_message", "Hi"));

            var error = Assert.Throws<Exception>(() => TriggerSend(bulkSms));

            Assert.Equal("Invalid MemberType 8", error.Message);
        }

        [Fact]
        public void ResetPasswordIsStoredEncrypted()
        {
            // The reset attributes act as write-only inputs: the saved record should hold
            // lorvetro_password not as the plain text and no reset attribute, while SettingEntity
            // gives back both plain values through Password and ProxyPassword.
            organization.Update(new Entity("lorvetro_smsyssetting", defaultSetting.Id) { ["lorvetro_resetpassword"] = "s3cret", ["lorvetro_proxyresetpassword"] = "pr0xy" });

            var saved = Saved(defaultSetting);
            Assert.NotEqual("s3cret", saved.GetAttributeValue<string>("lorvetro_password"));
            Assert.False(saved.Contains("lorvetro_resetpassword"));
            Assert.Equal("s3cret", saved.ToEntity<SettingEntity>().Password);
            Assert.Equal("pr0xy", saved.ToEntity<SettingEntity>().ProxyPassword);
        }

        [Fact]
        public void CreditRequestSetsTheServersCredit()
        {
            // SmSysServer answers GetCredit from Credits keyed by the SettingId it is sent, so
            // this key must match the string form of the setting id; the value should come back
            // unchanged in lorvetro_credit with the trigger flag cleared.
            server.Credits[defaultSetting.Id.ToString()] = 1234.5m;

            organization.Update(new Entity("lorvetro_smsyssetting", defaultSetting.Id) { ["lorvetro_triggergetcredit"] = true });

            var saved = Saved(defaultSetting);
            Assert.Equal(1234.5m, saved.GetAttributeValue<decimal>("lorvetro_credit"));
            Assert.False(saved.GetAttributeValue<bool>("lorvetro_triggergetcredit"));
        }
    }
}
