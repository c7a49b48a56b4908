/*
 * Defines enums for marketing list kind and active or inactive record state.
 */
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;


namespace Lorvetro.smSys.Plugins.Model
{
    public enum MarketingListType
    {
        /// <summary>
        /// Values match RecipientSourceType in the service proxy.
        /// </summary>
        Static = 0,
        Dynamic = 1
    }

    public enum StateCode
    {
        Active = 0,
        Inactive = 1
    }
}
