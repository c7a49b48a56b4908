/*
 * Typed view over the bulk SMS record: each property reads or writes one attribute through the
 * inherited GetAttributeValue and SetAttributeValue. The attribute names come from PluginResource
 * rather than being written inline, so renaming a schema field means editing the resource. The
 * nested StateCode and StatusCode classes supply the option values passed to
 * EntityRepositoryBase.SetState when the record's state and status change. The class is the type
 * argument of both BulkSmsRepository and BulkSmsPluginRepository, so the same wrapper is returned
 * by a service retrieve and by a plugin's Target.
 */
using Lorvetro.smSys.Plugins.Repository;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Lorvetro.smSys.Plugins.Resources;

namespace Lorvetro.smSys.Plugins.Model
{
    /// <summary>
    /// This logical name binds the class to the lorvetro_bulksms table, which is what the
    /// ToEntity&lt;BulkSmsEntity&gt; conversions in the repositories produce.
    /// </summary>
    [EntityLogicalName("lorvetro_bulksms")]
    public class BulkSmsEntity : EntityWrapper<BulkSmsEntity>
    {
        public string Name
        {
            get { return GetAttributeValue<string>(PluginResource.BulkSmsEntity_Name); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_Name, value); }
        }

        /// <summary>
        /// A missing attribute reads as false, because GetAttributeValue&lt;bool&gt; returns the
        /// type's default when the key is absent.
        /// </summary>
        public bool TriggerSend
        {
            get { return GetAttributeValue<bool>(PluginResource.BulkSms_TriggerSend); }
            set { SetAttributeValue(PluginResource.BulkSms_TriggerSend, value) ; }
        }

        public string Subject
        {
            get { return GetAttributeValue<string>(PluginResource.BulkSmsEntity_Subject); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_Subject, value); }
        }

        public string Message
        {
            get { return GetAttributeValue<string>(PluginResource.BulkSmsEntity_Message); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_Message, value); }
        }

        public EntityReference CampaignRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.BulkSmsEntity_CampaignRef); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_CampaignRef, value); }
        }

        public EntityReference MarketingListRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.BulkSmsEntity_MarketingListRef); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_MarketingListRef, value); }
        }

        public EntityReference TemplateRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.BulkSmsEntity_TemplateRef); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_TemplateRef, value); }
        }

        public EntityReference LineRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.BulkSmsEntity_LineRef); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_LineRef, value); }
        }

        /// <summary>
        /// The counters CreatedSms, DeliveredSms, FailedSms, SentSms and RecipiantCount all read as
        /// 0 when their attribute is absent or null, so a zero cannot tell an unset counter from a
        /// real count of none.
        /// </summary>
        public int CreatedSms
        {
            get { return GetAttributeValue<int>(PluginResource.BulkSmsEntity_CreatedSms); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_CreatedSms, value); }
        }

        public int DeliveredSms
        {
            get { return GetAttributeValue<int>(PluginResource.BulkSmsEntity_DeliveredSms); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_DeliveredSms, value); }
        }

        public int FailedSms
        {
            get { return GetAttributeValue<int>(PluginResource.BulkSmsEntity_FailedSms); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_FailedSms, value); }
        }

        public int SentSms
        {
            get { return GetAttributeValue<int>(PluginResource.BulkSmsEntity_SentSms); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_SentSms, value); }
        }

        public int RecipiantCount
        {
            get { return GetAttributeValue<int>(PluginResource.BulkSmsEntity_RecipiantCount); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_RecipiantCount, value); }
        }

        /// <summary>
        /// Status returns null when unset, so read Status.Value only after a null check.
        /// </summary>
        public OptionSetValue Status
        {
            get { return GetAttributeValue<OptionSetValue>(PluginResource.BulkSmsEntity_Status); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_Status, value); }
        }

        public string ResultMessage
        {
            get { return GetAttributeValue<string>(PluginResource.BulkSmsEntity_ResultMessage); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_ResultMessage, value); }
        }

        public EntityReference OwnerRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.BulkSmsEntity_OwnerRef); }
            set { SetAttributeValue(PluginResource.BulkSmsEntity_OwnerRef, value); }
        }

        /// <summary>
        /// Each getter returns a new OptionSetValue, so a caller that changes the Value of the
        /// object it receives does not affect the next caller.
        /// </summary>
        public class StateCode
        {
            public static OptionSetValue Active { get { return new OptionSetValue(0); } }
            public static OptionSetValue Deactive { get { return new OptionSetValue(1); } }
        }
        /// <summary>
        /// These are five status values, each built anew on every access; callers pass one of them
        /// together with a StateCode value to EntityRepositoryBase.SetState.
        /// </summary>
        public class StatusCode
        {
            public static OptionSetValue Draft { get { return new OptionSetValue(276160000); } }
            public static OptionSetValue SendToSmSys { get { return new OptionSetValue(276160001); } }
            public static OptionSetValue InProgress { get { return new OptionSetValue(276160002); } }
            public static OptionSetValue Finished { get { return new OptionSetValue(276160003); } }
            public static OptionSetValue Failed { get { return new OptionSetValue(276160004); } }
        }
        
    }
}
