// Stand-in for the smSys server (the SMS gateway service behind SmsCommandServiceClient): a small
// SOAP 1.1 server on 127.0.0.1 that reads the operations of ISmsCommandService as WCF's
// BasicHttpBinding sends them, keeps what it was sent, and answers in the same data contracts.
// Like a gateway it holds a credit for each setting, which each SMS it takes uses up.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace CrmStandIn
{
    public class SmSysServer : LoopbackHttpServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://tempuri.org/";
        private static readonly XNamespace Response = "http://schemas.datacontract.org/2004/07/Lorvetro.smSys.WebService.Response";

        /// <summary>The SMS credit held for each setting id.</summary>
        public Dictionary<string, decimal> Credits { get; } = new Dictionary<string, decimal>();

        /// <summary>The Sms data contracts the server took.</summary>
        public List<XElement> Sms { get; } = new List<XElement>();

        /// <summary>The BulkSms data contracts the server took.</summary>
        public List<XElement> BulkSms { get; } = new List<XElement>();

        /// <summary>Reads a member of a data contract that the server was sent.</summary>
        public static string Member(XElement contract, params string[] path)
        {
            foreach (var name in path)
            {
                contract = contract?.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            }
            return contract?.Value;
        }

        protected override (int Status, string ContentType, string Body) Handle(HttpListenerRequest request, string body)
        {
            var action = (request.Headers["SOAPAction"] ?? string.Empty).Trim('"');
            var operation = action.Substring(action.LastIndexOf('/') + 1);
            var call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
            var argument = call.Elements().FirstOrDefault();
            switch (operation)
            {
                case "SendSms":
                    return Answer(operation, SendSms(argument.Elements().First(e => e.Name.LocalName == "Sms")));
                case "SendBulkSms":
                    return Answer(operation, SendBulkSms(argument.Elements().First(e => e.Name.LocalName == "BulkSms")));
                case "GetCredit":
                    Credits.TryGetValue(Member(argument, "SettingId") ?? string.Empty, out var credit);
                    return Answer(operation, new XElement(Response + "Credit", credit));
                default:
                    return Answer(operation);
            }
        }

        private XElement[] SendSms(XElement sms)
        {
            var settingId = Member(sms, "Line", "SettingId");
            Credits.TryGetValue(settingId ?? string.Empty, out var credit);
            if (credit < 1)
            {
                return new[] { new XElement(Response + "Message", "No credit left for setting " + settingId), new XElement(Response + "Result", "Failed") };
            }
            Credits[settingId] = credit - 1;
            Sms.Add(sms);
            return new[] { new XElement(Response + "Message", "SMS " + Member(sms, "Id") + " queued for " + Member(sms, "RecipientNumber")), new XElement(Response + "Result", "Successful") };
        }

        private XElement[] SendBulkSms(XElement bulkSms)
        {
            var sources = bulkSms.Elements().FirstOrDefault(e => e.Name.LocalName == "RecipientSourceList")?.Elements().Count() ?? 0;
            if (sources == 0)
            {
                return new[] { new XElement(Response + "IsSuccessfull", false), new XElement(Response + "Message", "Bulk SMS " + Member(bulkSms, "Id") + " has no recipient source") };
            }
            BulkSms.Add(bulkSms);
            return new[] { new XElement(Response + "IsSuccessfull", true), new XElement(Response + "Message", "Bulk SMS " + Member(bulkSms, "Id") + " queued for " + sources + " recipient sources") };
        }

        /// <summary>The SOAP answer of an operation: its Result element holding the data contract's members, in their order.</summary>
        private static (int, string, string) Answer(string operation, params XElement[] members)
        {
            var response = new XElement(Service + (operation + "Response"));
            if (members.Length > 0)
            {
                response.Add(new XElement(Service + (operation + "Result"), new XAttribute(XNamespace.Xmlns + "a", Response.NamespaceName), members));
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName), new XElement(Soap + "Body", response));
            return (200, "text/xml; charset=utf-8", envelope.ToString(SaveOptions.DisableFormatting));
        }
    }
}
