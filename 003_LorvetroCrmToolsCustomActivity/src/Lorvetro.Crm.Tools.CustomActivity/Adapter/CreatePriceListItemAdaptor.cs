using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.Crm.Tools.CustomActivity.Adapter
{
    class CreatePriceListItemAdaptor
    {
        public CreatePriceListItemAdaptor()
        {
        }
    }
}
