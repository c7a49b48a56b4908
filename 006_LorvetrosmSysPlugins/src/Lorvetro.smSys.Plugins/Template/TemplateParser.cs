/*
 * Fills an SMS template's placeholders with data from the SMS's sender and recipient records.
 * GenerateFromTemplate loads both records with all columns. A regular expression then replaces
 * each placeholder with the text that GetText produces for the named attribute.
 */
using System;
using System.Text.RegularExpressions;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.smSys.Plugins.Template
{
    /// <summary>
    /// Fills an SMS template: each {sender.attribute} and {recipient.attribute} becomes that attribute of the SMS's sender or recipient.
    /// </summary>
    public class TemplateParser
    {
        private IOrganizationService service;

        public TemplateParser(IOrganizationService currentService)
        {
            service = currentService;
        }

        public string GenerateFromTemplate(SmsEntity sms, SmsTemplateEntity template, Guid senderId, Guid recipientId)
        {
            // The entity types come from the SMS's last From and To party values while the ids are
            // passed in, so each id must be of that type or Retrieve throws.
            var sender = service.Retrieve(sms.GetPartyListLastValue(PluginResource.Sms_From).LogicalName, senderId, new ColumnSet(true));
            var recipient = service.Retrieve(sms.GetPartyListLastValue(PluginResource.Sms_To).LogicalName, recipientId, new ColumnSet(true));
            // Example: "Code {recipient.code}" with a recipient whose code is "A7" gives "Code
            // A7". A null Message gives an empty string. The match is case-sensitive, so
            // {Sender.x}, {other.x} or {sender.} are left as written.
            return Regex.Replace(template.Message ?? string.Empty, @"\{(sender|recipient)\.(\w+)\}",
                match => GetText(match.Groups[1].Value == "sender" ? sender : recipient, match.Groups[2].Value));
        }

        private static string GetText(Entity record, string attributeName)
        {
            var value = record.GetAttributeValue<object>(attributeName);
            // A missing attribute also reads as null and becomes empty text. Lookups give their
            // Name, option sets give their integer value rather than a label, and money gives its
            // decimal.
            switch (value)
            {
                case null:
                    return string.Empty;
                case EntityReference reference:
                    return reference.Name;
                case OptionSetValue option:
                    return option.Value.ToString();
                case Money money:
                    return money.Value.ToString();
                default:
                    return value.ToString();
            }
        }
    }
}
