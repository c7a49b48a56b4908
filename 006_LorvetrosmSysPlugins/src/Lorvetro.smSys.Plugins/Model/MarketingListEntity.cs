/*
 * Wraps the marketing list record, exposing its query text, its member type and a boolean type
 * flag that is mapped to the MarketingListType enum.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Lorvetro.smSys.Plugins.Resources;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("list")]
    public class MarketingListEntity : Entity
    {
        public string Query
        {
            get { return GetAttributeValue<string>(PluginResource.MarketingListEntity_Query); }
            set { SetAttributeValue(PluginResource.MarketingListEntity_Query, value); }
        }

        /// <summary>
        /// MemberType reads as 0 when the attribute is unset.
        /// </summary>
        public int MemberType
        {
            get { return GetAttributeValue<int>(PluginResource.MarketingListEntity_MemberType); }
            set { SetAttributeValue(PluginResource.MarketingListEntity_MemberType, value); }
        }

        /// <summary>
        /// False maps to Static and true maps to Dynamic, in both directions; an absent attribute
        /// reads as false, so an unset list reports Static.
        /// </summary>
        public MarketingListType Type
        {
            get { return GetValue(GetAttributeValue<bool>(PluginResource.MarketingListEntity_Type)); }
            set { SetAttributeValue(PluginResource.MarketingListEntity_Type, ConvertToBool(value)); }
        }

        private MarketingListType GetValue(bool typeValue)
        {
            if (typeValue == false)
                return MarketingListType.Static;
            else
                return MarketingListType.Dynamic;
        }

        /// <summary>
        /// Only Dynamic is written as true, so any other enum value is stored as false and reads
        /// back as Static.
        /// </summary>
        private bool ConvertToBool(MarketingListType typeValue)
        {
            return MarketingListType.Dynamic == typeValue;
        }
    }
}
