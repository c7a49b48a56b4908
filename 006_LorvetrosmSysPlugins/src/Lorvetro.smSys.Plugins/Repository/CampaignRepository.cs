/*
 * Campaign repository whose one added method reaches a campaign's marketing lists by handing its
 * own organization service to a MarketingListRepository.
 */
using Lorvetro.smSys.Plugins.Model;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class CampaignRepository : EntityRepository<CampaignEntity>
    {
        public CampaignRepository(IOrganizationService currentService) : base(currentService)
        {
        }

        public MarketingListEntity[] GetMarketingList(EntityReference campaignRef)
        {
            var repo = new MarketingListRepository(service);
            return repo.GetMarketingListOfCampaign(campaignRef);
        }
    }
}
