// Stand-in for the SilverCrmSoap library that the Silverlight form helpers call: reading the CRM
// form (Xrm.Page) through System.Windows.Browser, and the SOAP client of CRM's organization service.
using System.Windows.Browser;

namespace SilverCrmSoap.CrmSdk
{
    /// <summary>CRM's organization service as the Silverlight SOAP client sees it.</summary>
    public interface IOrganizationService
    {
    }
}

namespace SilverCrmSoap.Adapters
{
    /// <summary>The SOAP client of the organization service at the given address.</summary>
    public class OrganizationServiceClient : CrmSdk.IOrganizationService
    {
        public OrganizationServiceClient(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }
}

namespace SilverCrmSoap.Helpers
{
    public static class XrmHelper
    {
        public static ScriptObject XrmPage
        {
            get { return (ScriptObject)((ScriptObject)HtmlPage.Window.GetProperty("Xrm")).GetProperty("Page"); }
        }

        public static ScriptObject XrmPageDataEntity
        {
            get { return (ScriptObject)((ScriptObject)XrmPage.GetProperty("data")).GetProperty("entity"); }
        }

        public static ScriptObject Context
        {
            get { return (ScriptObject)XrmPage.GetProperty("context"); }
        }
    }

    public static class FormHelper
    {
        /// <summary>The value of the form attribute (Xrm.Page.getAttribute(name).getValue()), else the default.</summary>
        public static T GetEntityValue<T>(string attributeName, T defaultValue)
        {
            var attribute = XrmHelper.XrmPage.Invoke("getAttribute", attributeName) as ScriptObject;
            var value = attribute?.Invoke("getValue");
            return value is T typed ? typed : defaultValue;
        }
    }

    public static class SoapHelper
    {
        private static CrmSdk.IOrganizationService soapClient;

        /// <summary>The client of the organization service of the page's CRM server.</summary>
        public static CrmSdk.IOrganizationService SoapClient
        {
            get
            {
                if (soapClient == null)
                {
                    var serverUrl = (string)XrmHelper.Context.Invoke("getServerUrl");
                    soapClient = new Adapters.OrganizationServiceClient(serverUrl.TrimEnd('/') + "/XRMServices/2011/Organization.svc/web");
                }
                return soapClient;
            }
        }
    }
}
