using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.Crm.Tools.CustomActivity.Adapter
{
    class ConvertPartyListToEntityAdaptor
    {
        public ConvertPartyListToEntityAdaptor()
        {
        }
    }
}
