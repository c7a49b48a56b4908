/*
 * Typed wrapper over the platform's activityparty record, exposing its party lookup; SmsEntity
 * reads its From and To lists as these.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("activityparty")]
    public class ActivityParty : Entity
    {
        public EntityReference PartyId
        {
            get { return GetAttributeValue<EntityReference>(Resources.PluginResource.ActivityParty_PartyId); }
            set { SetAttributeValue(Resources.PluginResource.ActivityParty_PartyId, value); }
        }
    }
}
