/*
 * Sends a bulk SMS to the external SMS command service and records the outcome on the CRM record.
 * Execute reads everything from the record's pre-image and validates it. It then loads the line
 * and the setting reached through that line, and builds a SendBulkSmsRequest from the pre-image
 * fields, the line, the recipient sources and an optional template. The request goes through a
 * client from ServiceFactory, which is closed after the call or aborted if the call fails. The
 * response message goes onto the passed entity's ResultMessage, and the record's status becomes
 * SendToSmSys or Failed.
 */
using System;
using System.Collections.Generic;
using Lorvetro.smSys.Plugins.smSysServiceReference;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Lorvetro.smSys.Plugins.Service;

using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Action
{
    public class SendBulkSmsAction
    {
        /// <summary>
        /// Organization service handed to every repository this class creates, so all reads and
        /// writes use the caller's connection.
        /// </summary>
        private IOrganizationService service;
        public SendBulkSmsAction(IOrganizationService currentService)
        {
            service = currentService;
        }

        /// <summary>
        /// Requires bulkSms.EntityPreImage to be present. IsBulkSmsValidForSend either returns true
        /// or throws, so the if body always runs when no exception is raised.
        /// </summary>
        public void Execute(BulkSmsEntity bulkSms, Participant senderParticipant)
        {
            BulkSmsEntity entityPreImage = bulkSms.EntityPreImage;

            if (IsBulkSmsValidForSend(entityPreImage))
            {
                SettingRepository settingRepository = new SettingRepository(service);

                SmsLineRepository lineRepository = new SmsLineRepository(service);

                SmsLineEntity line = null;

                SettingEntity setting = null;
                // The setting is looked up through the line, so the record's line decides which
                // setting configures the service client built below.
                line = lineRepository.GetEntityById(entityPreImage.LineRef);
                setting = settingRepository.GetSmSysSetting(line);

                ServiceFactory factory = new ServiceFactory();
                SmsCommandServiceClient serviceClient = factory.CreateInstance(setting);

                // Status is cast from the option set's integer to BulkSmsState, so the two must
                // share numeric values.
                SendBulkSmsRequest request = new SendBulkSmsRequest()
                {
                    BulkSms = new BulkSms()
                    {
                        Id = entityPreImage.Id.ToString(),
                        Status = (BulkSmsState)entityPreImage.Status.Value,
                        Name = entityPreImage.Name,
                        Subject = entityPreImage.Subject,
                        Message = entityPreImage.Message,

                        Line = GetLine(line),
                        RecipientSourceList = GetSourceList(entityPreImage),
                        Template = GetTemplate(entityPreImage.TemplateRef),

                        CreatedSms = entityPreImage.CreatedSms,
                        DeliveredSms = entityPreImage.DeliveredSms,
                        FailedSms = entityPreImage.FailedSms,
                        SentSms = entityPreImage.SentSms,
                        RecipiantCount = entityPreImage.RecipiantCount,
                        Sender = senderParticipant
                    }
                };

                SendBulkSmsResponse response;
                try
                {
                    // Close runs only after a successful call; on any exception the client is
                    // aborted and the exception rethrown, so ResultMessage and the status update
                    // below are skipped.
                    response = serviceClient.SendBulkSms(request);
                    serviceClient.Close();
                }
                catch
                {
                    serviceClient.Abort();
                    throw;
                }
                // The message is written to the passed entity rather than the pre-image, so the
                // caller's target carries it.
                bulkSms.ResultMessage = response.Message;

                BulkSmsRepository bulkSmsRepository = new BulkSmsRepository(this.service);
                // Any value of IsSuccessfull other than true maps to Failed, which
                // IsBulkSmsValidForSend accepts, so the record can be sent again.
                var smsStateCode = (response.IsSuccessfull == true? BulkSmsEntity.StatusCode.SendToSmSys : BulkSmsEntity.StatusCode.Failed);
                // The state stays Active; only the status reason changes.
                bulkSmsRepository.SetState(entityPreImage.ToEntityReference(), BulkSmsEntity.StateCode.Active, smsStateCode);
            }
        }

        /// <summary>
        /// Requires line.Setting to be set, because its Id is read.
        /// </summary>
        private SmsLine GetLine(SmsLineEntity line)
        {
            SmsLine serviceLine = new SmsLine()
            {
                Id = line.Id.ToString(),
                Name = line.Name,
                Number = line.Number,
                SettingId = line.Setting.Id.ToString(),

            };

            return serviceLine;
        }

        /// <summary>
        /// Collects recipient sources from both references; either, both or neither may contribute,
        /// and duplicates are kept. For example, a campaign with two marketing lists plus a
        /// directly referenced list gives three sources.
        /// </summary>
        private RecipientSource[] GetSourceList(BulkSmsEntity bulkSms)
        {
            List<RecipientSource> sourceList = new List<RecipientSource>();

            if (bulkSms.CampaignRef != null)
            {
                CampaignRepository campaignRepository = new CampaignRepository(this.service);
                IEnumerable<MarketingListEntity> marketingList = campaignRepository.GetMarketingList(bulkSms.CampaignRef);

                foreach (MarketingListEntity entity in marketingList)
                {
                    RecipientSource item = MapToRecipientSource(entity);
                    sourceList.Add(item);
                }
            }

            if (bulkSms.MarketingListRef != null)
            {
                MarketingListRepository marketingListRepository = new MarketingListRepository(this.service);
                MarketingListEntity marketingList = marketingListRepository.GetEntityById(bulkSms.MarketingListRef);
                RecipientSource item = MapToRecipientSource(marketingList);
                sourceList.Add(item);
            }

            return sourceList.ToArray();
        }

        /// <summary>
        /// Type is cast from the list's integer, so RecipientSourceType must share its numeric
        /// values.
        /// </summary>
        private RecipientSource MapToRecipientSource(MarketingListEntity marketingList)
        {
            RecipientSource result = new RecipientSource()
            {
                Id = marketingList.Id.ToString(),
                Type = (RecipientSourceType)marketingList.Type,
                Query = marketingList.Query,
                MemberType = GetMemberType(marketingList.MemberType)
            };

            return result;
        }

        /// <summary>
        /// Maps member type codes 1, 2 and 4 to account, contact and lead. Any other code throws
        /// while the request is being built, so the service is never called.
        /// </summary>
        private string GetMemberType(int memberType)
        {
            switch (memberType)
            {
                case 1:
                    {
                        return "account";
                    }
                case 2:
                    {
                        return "contact";
                    }
                case 4:
                    {
                        return "lead";
                    }
                default:
                    {
                        throw new Exception(String.Format("Invalid MemberType {0}", memberType));
                    }
            }
        }
        
        /// <summary>
        /// Returns null when the record has no template; otherwise only the template's Id and
        /// message text are sent.
        /// </summary>
        private SmsTemplate GetTemplate(EntityReference templateRef)
        {
            if (templateRef != null)
            {
                var smsTemplateRepository = new SmsTemplateRepository(this.service);
                SmsTemplateEntity smsTemplateEntity = smsTemplateRepository.GetEntityById(templateRef);

                SmsTemplate template = new SmsTemplate()
                {
                    Id = smsTemplateEntity.Id.ToString(),
                    Message = smsTemplateEntity.GetAttributeValue<string>(PluginResource.SmsTemplate_Message)
                };
                return template;
            }

            return null;
        }

        /// <summary>
        /// Runs all three checks before deciding, so one exception lists every problem, one line
        /// each after a leading line break. Only Draft or Failed records pass the status check. The
        /// method never returns false.
        /// </summary>
        private bool IsBulkSmsValidForSend(BulkSmsEntity bulkSms)
        {
            bool hasReference = bulkSms.CampaignRef != null || bulkSms.MarketingListRef != null;
            bool hasMessage = bulkSms.TemplateRef != null || !String.IsNullOrEmpty(bulkSms.Message);
            bool isValidStatus = (bulkSms.Status.Value == BulkSmsEntity.StatusCode.Draft.Value
                                  || bulkSms.Status.Value == BulkSmsEntity.StatusCode.Failed.Value);
            string message = "\r\n";

            if (!hasReference)
            {
                message += "منبعی جهت دریافت لیست مشتریان تعیین نگشته\r\n";
            }

            if (!hasMessage)
            {
                message += "پیام یا قالب پیامی مشخص نگشته است\r\n";
            }

            if (!isValidStatus)
            {
                message += "موجودیت در وضعیت درست جهت ارسال قرار ندارد\r\n";
            }

            if (!hasReference || !hasMessage || !isValidStatus)
            {
                throw new Exception(message);
            }
            return true;
        }
    }
}
