/*
 * Drives the SMS plug-ins through record creates and updates and checks what they store on the SMS
 * and what the fake smSys server receives. Creating an SMS fills its sender number, line and
 * recipient number from the chain of line and setting; setting lorvetro_triggersend in an update
 * then sends it and writes a status and a result text. The send tests cover a queued message, a
 * refusal, an unreachable server, and messages that fail validation before any request.
 */
using System;
using System.Linq;
using CrmStandIn;
using Lorvetro.smSys.Plugins;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

namespace Tests
{
    public class SmsPluginTests : SmSysTest
    {
        /// <summary>
        /// Status reason values written after a send attempt: queued, left for retry, and failed.
        /// </summary>
        private const int SendToSmSys = 276160007, RetrySendToSmSys = 276160008, Failed = 276160011;
        [Fact]
        public void SmsGetsTheSendersLineAndTheRecipientsNumberAfterThePolicy()
        {
            var sms = Saved(CreateSms(user, contact, ("lorvetro_message", "Hi")));

            Assert.Equal("50005555", sms.GetAttributeValue<string>("lorvetro_senderno"));
            Assert.Equal(userLine.Id, sms.GetAttributeValue<EntityReference>("lorvetro_lineref").Id);
            // The user's line uses the policy setting: removing tel:, x, the hyphens and the space
            // leaves 09123456789, and adding 98 drops the leading 0, giving 989123456789.
            Assert.Equal("989123456789", sms.GetAttributeValue<string>("lorvetro_recipientno"));
        }

        [Fact]
        public void AccountNumberComesFromTelephone2()
        {
            var account = CreateRecord("account", ("telephone1", "111"), ("telephone2", "021-8877 6655"));

            // For an account telephone2 is read, not telephone1: 021-8877 6655 becomes
            // 02188776655, and adding 98 gives 982188776655.
            Assert.Equal("982188776655", Saved(CreateSms(user, account)).GetAttributeValue<string>("lorvetro_recipientno"));
        }

        [Fact]
        public void GivenLineWinsAndWithoutAnyLineTheDefaultSettingsLineIsUsed()
        {
            // A line given on the SMS wins over the sender's own line; its default setting has no
            // policy, so only separators go and tel and x remain, giving tel09123456789x.
            var given = Saved(CreateSms(user, contact, ("lorvetro_lineref", defaultLine)));
            // A new user has no outgoing line, so the default setting's line is used.
            var withoutLine = Saved(CreateSms(CreateRecord("systemuser"), contact));

            Assert.Equal("30001234", given.GetAttributeValue<string>("lorvetro_senderno"));
            Assert.Equal("tel09123456789x", given.GetAttributeValue<string>("lorvetro_recipientno"));
            Assert.Equal(defaultLine.Id, withoutLine.GetAttributeValue<EntityReference>("lorvetro_lineref").Id);
            Assert.Equal("30001234", withoutLine.GetAttributeValue<string>("lorvetro_senderno"));
        }

        [Fact]
        public void WithoutADefaultSettingTheSmsFails()
        {
            // Clearing the only default flag leaves no setting to fall back on.
            organization.Update(new Entity("lorvetro_smsyssetting", defaultSetting.Id) { ["lorvetro_isdefault"] = false });

            // The plug-in throws a plain Exception here, and Assert.Throws requires that exact
            // type, not a subclass.
            var error = Assert.Throws<Exception>(() => CreateSms(CreateRecord("systemuser"), contact));
            Assert.Equal("Default smSys Setting does not exist", error.Message);
        }

        [Fact]
        public void TwoRecipientsFail()
        {
            // Built directly so the to list can hold two contacts; the create itself must throw.
            var sms = new Entity("lorvetro_sms") { ["from"] = PartyList(user), ["to"] = PartyList(contact, CreateRecord("contact")) };

            Assert.Throws<InvalidPluginExecutionException>(() => organization.Create(sms));
        }

        [Fact]
        public void TemplateIsFilledWithTheSendersAndRecipientsValues()
        {
            // A placeholder names the sender or the recipient and one of its attributes;
            // recipient.nickname is not on the contact and becomes empty text.
            var template = CreateRecord("lorvetro_smstemplate", ("lorvetro_message", "Dear {recipient.firstname}, {sender.fullname} called you{recipient.nickname}."));

            var sms = Saved(CreateSms(user, contact, ("lorvetro_smstemplateref", template)));

            Assert.Equal("Dear Sara, Ali Rezaei called you.", sms.GetAttributeValue<string>("lorvetro_message"));
        }

        private void TriggerSend(EntityReference sms)
        {
            // The update carries only this flag, and the plug-in sends when it sees it.
            organization.Update(new Entity("lorvetro_sms", sms.Id) { ["lorvetro_triggersend"] = true });
        }

        [Fact]
        public void TriggerSendSendsTheSmsToSmSys()
        {
            var sms = CreateSms(user, contact, ("lorvetro_message", "Hi Sara"));

            TriggerSend(sms);

            var sent = server.Sms.Single();
            Assert.Equal("Hi Sara", SmSysServer.Member(sent, "Message"));
            Assert.Equal("989123456789", SmSysServer.Member(sent, "RecipientNumber"));
            Assert.Equal("50005555", SmSysServer.Member(sent, "SenderNumber"));
            // Line.SettingId carries the id of the setting behind the sender's line, the key under
            // which the server keeps credits.
            Assert.Equal(policySetting.Id.ToString(), SmSysServer.Member(sent, "Line", "SettingId"));
            var saved = Saved(sms);
            Assert.Equal(SendToSmSys, saved.GetAttributeValue<OptionSetValue>("statuscode").Value);
            Assert.Equal($"SMS {sms.Id} queued for 989123456789", saved.GetAttributeValue<string>("lorvetro_sendresult"));
        }

        [Fact]
        public void ServerRefusalLeavesTheSmsToRetry()
        {
            // With no credits on the line's setting the server refuses; the SMS is left for a
            // retry and the refusal text becomes its result.
            server.Credits[policySetting.Id.ToString()] = 0;
            var sms = CreateSms(user, contact, ("lorvetro_message", "Hi"));

            TriggerSend(sms);

            var saved = Saved(sms);
            Assert.Equal(RetrySendToSmSys, saved.GetAttributeValue<OptionSetValue>("statuscode").Value);
            Assert.Equal("No credit left for setting " + policySetting.Id, saved.GetAttributeValue<string>("lorvetro_sendresult"));
        }

        [Fact]
        public void UnreachableServerLeavesTheSmsToRetryWithTheError()
        {
            var sms = CreateSms(user, contact, ("lorvetro_message", "Hi"));
            // Stopping the server before the send makes the request fail; the status is retry, not
            // failed, and the exception text becomes the result.
            server.Dispose();

            TriggerSend(sms);

            var saved = Saved(sms);
            Assert.Equal(RetrySendToSmSys, saved.GetAttributeValue<OptionSetValue>("statuscode").Value);
            Assert.Contains("Exception", saved.GetAttributeValue<string>("lorvetro_sendresult"));
        }

        [Theory]
        [InlineData("", false, "0912", false, "فیلد متن پیام خالی می باشد")]
        [InlineData("Hi", false, "0912", true, "پیامک می باید در وضعیت باز باشد")]
        [InlineData("Hi", true, "0912", false, "اجازه ارسال پیامک به این گیرنده وجود ندارد")]
        [InlineData("Hi", false, null, false, "شماره گیرنده مشخص نشده است")]
        [InlineData("This message is far too long for the line: it runs past the seventy letters the setting allows.", false, "0912", false, "تعداد حروف در متن پیامک بیشتر از حد مجاز می باشد")]
        public void SmsThatCannotBeSentFails(string message, bool doNotAllowSms, string mobile, bool completed, string reason)
        {
            // Each row breaks one rule: an empty message, a closed SMS, a recipient that refuses
            // SMS, no mobile number, or a message over the 70-letter limit.
            var recipient = CreateRecord("contact", ("mobilephone", mobile), ("lorvetro_donotallowsms", doNotAllowSms));
            var sms = CreateSms(user, recipient, ("lorvetro_message", message));
            if (completed)
            {
                // Closing the SMS before the send exercises the rule that only open messages are
                // sent.
                organization.Execute(new SetStateRequest { EntityMoniker = sms, State = new OptionSetValue(1), Status = new OptionSetValue(2) });
            }

            TriggerSend(sms);

            var saved = Saved(sms);
            Assert.Empty(server.Sms);
            Assert.Equal(Failed, saved.GetAttributeValue<OptionSetValue>("statuscode").Value);
            // Failed messages never reach the server, and the stored reason ends with a CRLF line
            // break.
            Assert.Equal(reason + "\r\n", saved.GetAttributeValue<string>("lorvetro_sendresult"));
        }
    }
}
