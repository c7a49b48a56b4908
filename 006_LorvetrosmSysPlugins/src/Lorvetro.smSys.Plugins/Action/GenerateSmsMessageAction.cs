/*
 * Fills an SMS activity's message text from the template it references. The template is loaded,
 * and the first sender and first recipient are taken from the SMS, or from its pre-image when From
 * or To is null. A TemplateParser then renders the text from the SMS, the template and both party
 * ids. Without a template reference or both party ids, Message is left as it was.
 */
using System.Linq;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Lorvetro.smSys.Plugins.Template;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Action
{
    class GenerateSmsMessageAction
    {
        private IOrganizationService service;

        public GenerateSmsMessageAction(IOrganizationService currentService)
        {
            this.service = currentService;
        }

        public void Execute(SmsEntity sms)
        {
            var repository = new SmsTemplateRepository(service);
            var smsTemplateRef = sms.GetAttributeLastValue(PluginResource.Sms_SmsTemplateRef);
            if (smsTemplateRef != null)
            {
                var smsTemplate = repository.GetEntityById((EntityReference)smsTemplateRef);
                ActivityParty senderActivityParty = null;
                ActivityParty recipientActivityParty = null;
                // An empty From list is not null, so it gives no sender and skips the pre-image
                // fallback; the same holds for To below.
                if (sms.From != null)
                {
                    senderActivityParty = sms.From.FirstOrDefault();
                }
                else if (sms.EntityPreImage != null && sms.EntityPreImage.From != null)
                {
                    senderActivityParty = sms.EntityPreImage.From.FirstOrDefault();
                }
                if (sms.To != null)
                {
                    recipientActivityParty = sms.To.FirstOrDefault();
                }
                else if (sms.EntityPreImage != null && sms.EntityPreImage.To != null)
                {
                    recipientActivityParty = sms.EntityPreImage.To.FirstOrDefault();
                }
                // A sender or recipient without a PartyId stops generation.
                if (senderActivityParty?.PartyId != null && recipientActivityParty?.PartyId != null)
                {
                    TemplateParser parser = new TemplateParser(service);
                    string result = parser.GenerateFromTemplate(sms, smsTemplate, senderActivityParty.PartyId.Id, recipientActivityParty.PartyId.Id);
                    sms.Message = result;
                } 
            }
        }
    }
}
