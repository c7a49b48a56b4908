/*
 * Bare early-bound type for the campaign table that adds no properties to Entity.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("campaign")]
    public class CampaignEntity : Entity
    {
        
    }
}
