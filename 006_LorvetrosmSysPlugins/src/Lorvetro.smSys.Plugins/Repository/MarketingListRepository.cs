using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class MarketingListRepository : EntityRepository<MarketingListEntity>
    {
        public MarketingListRepository(IOrganizationService currentService) : base(currentService)
        {
        }
    }
}
