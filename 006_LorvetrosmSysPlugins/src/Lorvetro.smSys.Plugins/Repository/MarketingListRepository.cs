/*
 * Resolves a campaign's marketing lists by querying its campaign item links and then loading each
 * linked list in full.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Lorvetro.smSys.Plugins.Model;
using Lorvetro.smSys.Plugins.Resources;
using System.Linq;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class MarketingListRepository : EntityRepository<MarketingListEntity>
    {
        public MarketingListRepository(IOrganizationService currentService) : base(currentService)
        {
        }

        /// <summary>
        /// The marketing lists of the campaign, through its campaign items
        /// </summary>
        public MarketingListEntity[] GetMarketingListOfCampaign(EntityReference campaignRef)
        {
            // Only entityid is read from each campaign item, because the list itself is fetched
            // afterwards.
            var query = new QueryExpression("campaignitem") { ColumnSet = new ColumnSet("entityid") };
            query.Criteria.AddCondition("campaignid", ConditionOperator.Equal, campaignRef.Id);
            query.Criteria.AddCondition("entitytype", ConditionOperator.Equal, PluginResource.MarketingList);
            // Each link costs one more Retrieve: a campaign with three list items makes one
            // RetrieveMultiple plus three Retrieve calls, and a campaign with no items gives an
            // empty array.
            return service.RetrieveMultiple(query).Entities
                .Select(item => GetEntityById(new EntityReference(PluginResource.MarketingList, item.GetAttributeValue<System.Guid>("entityid"))))
                .ToArray();
        }
    }
}
