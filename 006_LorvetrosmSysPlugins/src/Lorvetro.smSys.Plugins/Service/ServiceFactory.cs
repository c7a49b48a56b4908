using System.ServiceModel;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.smSysServiceReference;

namespace Lorvetro.smSys.Plugins.Service
{
    public class ServiceFactory
    {
        /// <summary>
        /// A client of the smSys command service at the setting's address.
        /// </summary>
        public SmsCommandServiceClient CreateInstance(SettingEntity setting)
        {
            return new SmsCommandServiceClient(new BasicHttpBinding(), new EndpointAddress(setting.SmSysAddress));
        }
    }
}
