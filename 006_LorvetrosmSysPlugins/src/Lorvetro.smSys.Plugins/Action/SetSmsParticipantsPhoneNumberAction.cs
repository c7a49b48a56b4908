/*
 * Fills in the sender and recipient phone numbers on an SMS entity according to which attributes
 * changed; the values are set on the passed entity and not saved here. A change to To resolves
 * only the recipient. A change to From or to the line resolves the sender and then the recipient
 * again, because the recipient format depends on the setting reached through the line. The sender
 * comes from the explicit line, else the sending user's outgoing line, else the setting's default
 * line. The recipient number is read from the party's phone column and normalized by the setting's
 * prefix, suffix and country-code rules.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.smSys.Plugins.Action
{
    class SetSmsParticipantsPhoneNumberAction
    {
        private IOrganizationService service;
        public SetSmsParticipantsPhoneNumberAction(IOrganizationService currentService)
        {
            service = currentService;
        }

        /// <summary>
        /// Both branches can run, so when To and From change together SetRecipientNumber runs
        /// twice.
        /// </summary>
        public void Execute(SmsEntity sms)
        {
            if (sms.IsAttributeChanged(PluginResource.Sms_To))
            {
                SetRecipientNumber(sms);
            }

            if (sms.IsAttributeChanged(PluginResource.Sms_From) || sms.IsAttributeChanged(PluginResource.Sms_LineRef))
            {
                SetSenderNumber(sms);
                SetRecipientNumber(sms);
            }
        }

        /// <summary>
        /// lineRef is prioritized. Sender phone number is populated in a situation that:
        ///     - user and setting and lineRef is provided:
        ///         - lineRef is the priority (favorite)
        ///     - lineRef is null:
        ///         - if user is owned by an outgoing line, sender phone number is set to it
        ///         - if settings default line exists, sender phone number is set to it 
        /// </summary>
        /// <param name="sms"></param>
        private void SetSenderNumber(SmsEntity sms)
        {
            var settingRepository = new SettingRepository(this.service);
            var userRepository = new UserRepository(this.service);
            // The user's outgoing line is looked up even when LineRef is set, though only the
            // branches after the LineRef check use it.
            var from = sms.GetPartyListLastValue(PluginResource.Sms_From);
            var lineByUser = userRepository.GetSenderOutgoingSmsLine(from);
            SettingEntity setting;
            // An explicit line wins: its number becomes the sender, and no setting is checked on
            // this path.
            if (sms.LineRef != null)
            {
                var lineRepository = new SmsLineRepository(this.service);
                SmsLineEntity line = lineRepository.GetEntityById(sms.LineRef);
                sms.SenderNo = line.Number;
                return;
            }

            // lineByUser may be null here, so the setting is found through whatever
            // GetSmSysSetting returns for null; a missing setting throws.
            setting = settingRepository.GetSmSysSetting(lineByUser);
            if (setting == null)
            {
                throw new Exception("Default smSys Setting does not exist");
            }

            if (lineByUser != null)
            {
                sms.LineRef = lineByUser.ToEntityReference();
                sms.SenderNo = lineByUser.Number;
                return;
            }

            // If From was not cleared, the setting's default line is used, and a missing default
            // line throws. If From was cleared, line and sender are cleared instead.
            if (!sms.IsAttributeBecomeNull(PluginResource.Sms_From))
            {
                var defaultLine = GetDefaultLine(setting);
                if (defaultLine != null)
                {
                    sms.LineRef = defaultLine.ToEntityReference();
                    sms.SenderNo = defaultLine.Number;
                    return;
                }

                throw new Exception("Default line is not set for setting " + setting.Name);
            }

            sms.LineRef = null;
            sms.SenderNo = string.Empty;
        }

        /// <summary>
        /// Assing recipient phone number to recipient attribute.
        /// Do not allow assigning recipient if there is multiple recipients for sms.
        /// </summary>
        /// <param name="sms">Current Sms</param>
        private void SetRecipientNumber(SmsEntity sms)
        {
            var settingRepository = new SettingRepository(this.service);
            var userRepository = new UserRepository(this.service);
            var from = sms.GetPartyListLastValue(PluginResource.Sms_From);
            var lineByUser = userRepository.GetSenderOutgoingSmsLine(from);

            SettingEntity setting = null;

            // More than one To party stops the operation with an InvalidPluginExecutionException;
            // a null or single-party list continues.
            if (sms.To != null && sms.To.Count() > 1)
            {
                throw new InvalidPluginExecutionException("There are more than one receipt to send SMS. Please choose one of them.");
            }

            // The setting follows the same priority as the sender: explicit line first, then the
            // user's outgoing line.
            if (sms.LineRef != null)
            {
                var lineRepository = new SmsLineRepository(this.service);
                SmsLineEntity line = lineRepository.GetEntityById(sms.LineRef);
                setting = settingRepository.GetSmSysSetting(line);
            }
            else
            {
                setting = settingRepository.GetSmSysSetting(lineByUser);
            }

            if (setting == null)
            {
                throw new Exception("Default smSys Setting does not exist");
            }

            // Uses the last party in To; no party, or a party with no phone number, leaves
            // RecipientNo empty rather than null.
            var to = sms.GetPartyListLastValue(PluginResource.Sms_To);
            if (to != null)
            {
                string number = GetPhoneNumber(to);
                if (!string.IsNullOrEmpty(number))
                {
                    sms.RecipientNo = ApplyPhoneNumberPolicy(number, setting);
                }
                else
                {
                    sms.RecipientNo = string.Empty;
                }
            }
            else
            {
                sms.RecipientNo = string.Empty;
            }
        }

        private SmsLineEntity GetDefaultLine(SettingEntity setting)
        {
            var settingRepository = new SettingRepository(this.service);
            return settingRepository.GetSettingDefaultLine(setting);
        }

        
        /// <summary>
        /// Example with no prefix or suffix to remove, AddCountryCode true and CountryCode "44": "
        /// 0712-345 " is trimmed to "0712-345", loses its leading zero to become "712-345", becomes
        /// "44712-345", and the regex leaves "44712345".
        /// </summary>
        private string ApplyPhoneNumberPolicy(string phoneNumber, SettingEntity setting)
        {
            phoneNumber = phoneNumber.Trim();

            string result = phoneNumber;
            if (setting != null)
            {
                string removePrefix = setting.RemovePrefix;
                string removeSuffix = setting.RemoveSuffix;

                removePrefix = (!string.IsNullOrEmpty(removePrefix)) ? removePrefix.Trim() : String.Empty;
                removeSuffix = (!string.IsNullOrEmpty(removeSuffix)) ? removeSuffix.Trim() : String.Empty;

                // The prefix comparison ignores case. The cut is taken from phoneNumber, which
                // still equals result at this point.
                if (!string.IsNullOrEmpty(removePrefix) && result.ToLower().StartsWith(removePrefix.ToLower()))
                {
                    result = phoneNumber.Substring(removePrefix.Length, phoneNumber.Length - removePrefix.Length);
                }

                if (!string.IsNullOrEmpty(removeSuffix) && result.ToLower().EndsWith(removeSuffix.ToLower()))
                {
                    result = result.Substring(0, result.Length - removeSuffix.Length);
                }

                // Only one leading zero is dropped before the country code is prepended.
                if (setting.AddCountryCode && !string.IsNullOrEmpty(setting.CountryCode))
                {
                    if (result.StartsWith("0"))
                    {
                        result = result.Substring(1);
                    }
                    result = setting.CountryCode + result;
                }

            }

            // Removes every character that is not an ASCII letter or digit, including a plus sign
            // in the configured country code.
            return Regex.Replace(result, @"[^0-9a-zA-Z]+", "");
        }

        /// <summary>
        /// Get phone number by id and standard phone number attribute of entity
        /// </summary>
        /// <param name="partyId">Id of user, contact, lead or account</param>
        /// <returns>Phone number</returns>
        private string GetPhoneNumber(EntityReference partyId)
        {
            // The party's entity type chooses the column to read. Only that column is retrieved,
            // and a missing value yields null.
            string phoneNumberColumn = GetPhoneNumberColumn(partyId.LogicalName);
            var columns = new ColumnSet(phoneNumberColumn);
            Entity entity = this.service.Retrieve(partyId.LogicalName, partyId.Id, columns);
            return entity.GetAttributeValue<string>(phoneNumberColumn);
        }

        /// <summary>
        /// Get entity phone number attribute logical name base on entity logical name
        /// </summary>
        /// <param name="logicalName">Entity logical name</param>
        /// <returns>Phone number attribute</returns>
        private string GetPhoneNumberColumn(string logicalName)
        {
            // systemuser, contact and lead use mobilephone and account uses telephone2; any other
            // entity type gets an empty column name.
            string result = String.Empty;

            switch (logicalName)
            {
                case "systemuser":
                case "contact":
                case "lead":
                    result = "mobilephone";
                    break;
                case "account":
                    result = "telephone2";
                    break;
            }

            return result;
        }
    }
}
