/*
 * Sends one SMS record through the external SMS command service and stores the outcome on that
 * record. Execute works on the pre-image. GetSetting first loads the line and its setting into
 * fields, which the length check and the send step later read. A record that fails validation gets
 * the errors in SendResult and status Failed, and the service is not called. After a send, a
 * Successful result sets SendToSmSys; any other result, or any exception during the send, sets
 * RetrySendToSmSys with the service message or exception text. Send exceptions are caught and not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvetro.smSys.Plugins.smSysServiceReference;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Lorvetro.smSys.Plugins.Service;
using Microsoft.Xrm.Sdk;


namespace Lorvetro.smSys.Plugins.Action
{
    class SendSmsAction
    {
        private IOrganizationService service;
        /// <summary>
        /// Filled by GetSetting and read by IsMaxTextLengthObserved and SendSms, so GetSetting must
        /// run first.
        /// </summary>
        private SettingEntity setting;
        private SmsLineEntity line;
        
        public SendSmsAction(IOrganizationService currentService)
        {
            service = currentService;
        }

        public void Execute(SmsEntity sms)
        {
            SmsEntity entityPreImage = sms.EntityPreImage;

            // Throws before any validation when no setting is found for the line, so the record is
            // left unchanged.
            GetSetting(entityPreImage);

            if (CheckIfSmsValidForSend(entityPreImage))
            {
                SendSms(entityPreImage);
            }
        }

        private void GetSetting(SmsEntity sms)
        {
            SettingRepository settingRepository = new SettingRepository(this.service);
            SmsLineRepository lineRepository = new SmsLineRepository(service);
            this.line = lineRepository.GetEntityById(sms.LineRef);
            this.setting = settingRepository.GetSmSysSetting(line);
            if (this.setting == null)
            {
                throw new Exception("Default smSys Setting does not exist");
            }
        }

        /// <summary>
        /// Check whether the SMS qualifies the conditions for sending
        /// </summary>
        /// <param name="sms">Sms entity</param>
        private bool CheckIfSmsValidForSend(SmsEntity sms)
        {
            //validate sms message text
            bool messageValid = IsMessageValid(sms.Message);

            //sms status check
            bool isValidState = IsSmsInValidState(sms);
            bool isValidRecipient = IsRecipientAllowSms(sms.To);
            bool isRecipientNumerValid = IsRecipientNumberValid(sms.RecipientNo);
            bool isMaxTextLengthObserved = IsMaxTextLengthObserved(sms);

            // Every check has already run, so the error text gets one line per failed check, not
            // just the first.
            string errorMessage = string.Empty;
            if (!messageValid)
            {
                errorMessage += "فیلد متن پیام خالی می باشد\r\n";
            }

            if (!isValidState)
            {
                errorMessage += "پیامک می باید در وضعیت باز باشد\r\n";
            }

            if (!isValidRecipient)
            {
                errorMessage += "اجازه ارسال پیامک به این گیرنده وجود ندارد\r\n";
            }

            if (!isRecipientNumerValid)
            {
                errorMessage += "شماره گیرنده مشخص نشده است\r\n";
            }

            if (!isMaxTextLengthObserved)
            {
                errorMessage += "تعداد حروف در متن پیامک بیشتر از حد مجاز می باشد\r\n";
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                var repository = new SmsRepository(service);

                // The update entity carries only Id and SendResult, so no other attribute is put
                // in the update.
                var newEntity = new SmsEntity()
                {
                    Id = sms.Id,
                    SendResult = errorMessage
                };
                repository.UpdateEntity(newEntity);

                // The state stays Open and the status becomes Failed, so IsSmsInValidState still
                // passes if the record is sent again after it is corrected.
                repository.SetState(sms.ToEntityReference(), SmsEntity.State.Open, SmsEntity.Status.Failed);
            }
            // Gives the same outcome as the empty-errorMessage test above, since each failed check
            // adds text.
            return messageValid && isValidState && isValidRecipient && isRecipientNumerValid && isMaxTextLengthObserved;
        }

        private void SendSms(SmsEntity sms)
        {
            SmsRepository smsRepository = new SmsRepository(service);

            ServiceFactory factory = new ServiceFactory();
            // Both dates start at DateTime.MinValue and are replaced only by later values, so an
            // unset record date is sent as MinValue.
            DateTime expirationDate = new DateTime();
            DateTime createdOn = new DateTime();
            if (sms.CreatedOn > DateTime.MinValue)
            {
                createdOn = sms.CreatedOn;
            }
            if (sms.ExpirationDate > DateTime.MinValue)
            {
                expirationDate = sms.ExpirationDate;
            }


            SmsCommandServiceClient serviceInstanse = null;
            try
            {
                // The line is built inside the try, so a failure here is also recorded as
                // RetrySendToSmSys instead of propagating.
                SmsLine line = new SmsLine()
                {
                    Id = this.line.Id.ToString(),
                    Number = this.line.Number,
                    SettingId = this.line.Setting.Id.ToString()
                };

                serviceInstanse = factory.CreateInstance(setting);

                SendSmsRequest request = new SendSmsRequest()
                {
                    Sms = new smSysServiceReference.Sms
                    {
                        Id = sms.Id.ToString(),
                        RecipientNumber = sms.RecipientNo,
                        SenderNumber = sms.SenderNo,
                        Message = sms.Message,
                        RetryCount = sms.RetryCount,
                        SmsId = sms.SmsId,
                        State = sms.SmsStatus,
                        Line = line,
                        CreatedOn = createdOn,
                        ExpirationDate = expirationDate
                    },
                    UserId = String.Empty
                };

                SendSmsResponse serviceResponse = serviceInstanse.SendSms(request);
                serviceInstanse.Close();
                // Any Result other than Successful is treated as retryable, not as a final
                // failure.
                if (serviceResponse.Result == SendSmsResult.Successful)
                {
                    var entity = new SmsEntity()
                       {
                           Id = sms.Id,
                           SendResult = serviceResponse.Message
                       };

                    smsRepository.UpdateEntity(entity);
                    smsRepository.SetState(sms.ToEntityReference(), SmsEntity.State.Open,
                        SmsEntity.Status.SendToSmSys);
                }
                else
                {
                    var entity = new SmsEntity()
                       {
                           Id = sms.Id,
                           SendResult = serviceResponse.Message
                       };

                    smsRepository.UpdateEntity(entity);
                    smsRepository.SetState(sms.ToEntityReference(), SmsEntity.State.Open,
                        SmsEntity.Status.RetrySendToSmSys);
                }
            }
            catch (Exception exception)
            {
                // The client is null if the failure came before or inside CreateInstance, hence
                // the null-conditional Abort.
                serviceInstanse?.Abort();
                var entity = new SmsEntity()
                {
                    Id = sms.Id,
                    SendResult = exception.ToString()
                };

                // These repository calls are outside the try, so an exception raised by them
                // propagates to the caller.
                smsRepository.UpdateEntity(entity);
                smsRepository.SetState(sms.ToEntityReference(), SmsEntity.State.Open,
                    SmsEntity.Status.RetrySendToSmSys);
            }
        }

        private bool IsMessageValid(string message)
        {
            return (!string.IsNullOrEmpty(message));
        }
        
        private bool IsSmsInValidState(SmsEntity sms)
        {
            return (sms.SmsState.Value == SmsEntity.State.Open.Value);
        }
        
        /// <summary>
        /// Only the first party in To is checked. An empty list, a party without PartyId, or a user
        /// party passes. Otherwise the DoNotAllowSms flag is read, and a missing value reads as
        /// false, so sending is allowed.
        /// </summary>
        private bool IsRecipientAllowSms(IEnumerable<ActivityParty> to)
        {
            ActivityParty receiver = to.FirstOrDefault();
            if (receiver != null)
            {
                EntityRepositoryBase ropositoryBase = new EntityRepositoryBase(this.service);
                EntityReference partyId = receiver.PartyId;
                if (partyId == null || partyId.LogicalName == PluginResource.User)
                {
                    return (true);
                }

                Entity entity = ropositoryBase.GetEntityById(partyId, new [] {PluginResource.Entity_DoNotAllowSms});
                return entity.GetAttributeValue<bool>(PluginResource.Entity_DoNotAllowSms) == false;
            }
            return (true);
        }
        
        private bool IsRecipientNumberValid(string recipientNo)
        {
            return (!string.IsNullOrEmpty(recipientNo));
        }

        private bool IsMaxTextLengthObserved(SmsEntity sms)
        {
            // A null message passes here and is rejected by IsMessageValid instead. With
            // MaxMessageLength 70, a 70-character message passes and a 71-character one fails.
            return (sms.Message == null || sms.Message.Length <= setting.MaxMessageLength);
        }
    }
}
