using SilverCrmSoap.Helpers;
using System;
using System.Windows.Browser;

namespace SilverCRMHelper
{
    public static class ServerUtility
    {
        /// <summary>  
        /// Gets the URL of the CRM server without a trailing slash.   
        /// </summary>  
        /// <returns>The server URL, or an empty string if it cannot be read.</returns>  
        public static string GetServerUrl()
        {
            string url = string.Empty;
            url = GetServerUrlFromContext();
            if (url.EndsWith("/"))
            {
                url = url.Substring(0, url.Length - 1); // remove the trailing slash  
            }
            return url;
        }

        private static string GetServerUrlFromContext()
        {
            try
            {
            ScriptObject xrm = (ScriptObject)HtmlPage.Window.GetProperty("Xrm");
            ScriptObject page = (ScriptObject)xrm.GetProperty("Page");
                ScriptObject context = (ScriptObject)page.GetProperty("context");
 
                string serverUrl = (string)context.Invoke("getServerUrl");
                if (serverUrl.EndsWith("/"))
                {
                    serverUrl = serverUrl.Substring(0, serverUrl.Length - 1); // remove the trailing slash  
                }
 
                return serverUrl;
            }
            catch
            {
                return string.Empty;
            }
 
        }
    }
    
 
}
