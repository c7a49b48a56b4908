/*
 * Typed view of one SMS activity record, with each property mapped onto one attribute keyed by a
 * PluginResource name. Besides plain fields it exposes read-only From and To party lists, ten
 * fixed incoming segment slots, and SmsStatus, which turns the StatusReason option into the
 * service reference's SmsState type. The nested Status and State classes supply fixed option
 * values for status reason and state.
 */
using Lorvetro.smSys.Plugins.Repository;
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using System;
using System.Collections.Generic;

namespace Lorvetro.smSys.Plugins.Model
{
    using smSysServiceReference;

    [EntityLogicalName("lorvetro_sms")]
    public class SmsEntity : EntityWrapper<SmsEntity>
    {
        public SmsEntity() : base(PluginResource.Sms)
        { }
        public string Message
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_Message); }
            set { SetAttributeValue(PluginResource.Sms_Message, value); }
        }

        /// <summary>
        /// BulkSmsId, SmsTemplateRef and LineRef are lookups that can be null, while Direction,
        /// RetryCount and the DateTime properties are non-nullable and cannot show an absent value
        /// as null.
        /// </summary>
        public EntityReference BulkSmsId
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.Sms_BulkSmsId); }
            set { SetAttributeValue(PluginResource.Sms_BulkSmsId, value); }
        }

        public bool Direction
        {
            get { return GetAttributeValue<bool>(PluginResource.Sms_Direction); }
            set { SetAttributeValue(PluginResource.Sms_Direction, value); }
        }

        public string RecipientNo
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_RecipientNo); }
            set { SetAttributeValue(PluginResource.Sms_RecipientNo, value); }
        }

        public string SenderNo
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_SenderNo); }
            set { SetAttributeValue(PluginResource.Sms_SenderNo, value); }
        }

        /// <summary>
        /// Only stored here; this class neither increments it nor checks it against any limit.
        /// </summary>
        public int RetryCount
        {
            get { return GetAttributeValue<int>(PluginResource.Sms_RetryCount); }
            set { SetAttributeValue(PluginResource.Sms_RetryCount, value); }
        }

        public string SendResult
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_SendResult); }
            set { SetAttributeValue(PluginResource.Sms_SendResult, value); }
        }

        /// <summary>
        /// Non-nullable, like ExpirationDate and CreatedOn, so an unset time cannot be told apart
        /// from a real one through this property alone.
        /// </summary>
        public DateTime SmsTime
        {
            get { return GetAttributeValue<DateTime>(PluginResource.Sms_SmsTime); }
            set { SetAttributeValue(PluginResource.Sms_SmsTime, value); }
        }

        public string SmsId
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_SmsId); }
            set { SetAttributeValue(PluginResource.Sms_SmsId, value); }
        }

        public EntityReference SmsTemplateRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.Sms_SmsTemplateRef); }
            set { SetAttributeValue(PluginResource.Sms_SmsTemplateRef, value); }
        }

        public bool TriggerSend
        {
            get { return GetAttributeValue<bool>(PluginResource.Sms_TriggerSend); }
            set { SetAttributeValue(PluginResource.Sms_TriggerSend, value); }
        }

        /// <summary>
        /// Sender parties through GetAttributeCollectionValue; with no setter, parties cannot be
        /// assigned through this property.
        /// </summary>
        public IEnumerable<ActivityParty> From
        {
            get { return GetAttributeCollectionValue<ActivityParty>(PluginResource.Sms_From); }
        }

        /// <summary>
        /// Read-only like From; RecipientNo is a separate plain string and is not derived from this
        /// list.
        /// </summary>
        public IEnumerable<ActivityParty> To
        {
            get { return GetAttributeCollectionValue<ActivityParty>(PluginResource.Sms_To); }
        }

        /// <summary>
        /// The ten segment slots are separate attributes numbered 1 to 10 with no indexer, so code
        /// filling them must name each property, and a segment past the tenth has no slot here.
        /// </summary>
        public string IncomingSegment1
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment1); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment1, value); }
        }

        public string IncomingSegment2
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment2); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment2, value); }
        }

        public string IncomingSegment3
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment3); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment3, value); }
        }

        public string IncomingSegment4
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment4); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment4, value); }
        }

        public string IncomingSegment5
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment5); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment5, value); }
        }

        public string IncomingSegment6
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment6); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment6, value); }
        }

        public string IncomingSegment7
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment7); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment7, value); }
        }

        public string IncomingSegment8
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment8); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment8, value); }
        }

        public string IncomingSegment9
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment9); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment9, value); }
        }

        public string IncomingSegment10
        {
            get { return GetAttributeValue<string>(PluginResource.Sms_IncomingSegment10); }
            set { SetAttributeValue(PluginResource.Sms_IncomingSegment10, value); }
        }

        public OptionSetValue StatusReason
        {
            get { return GetAttributeValue<OptionSetValue>(PluginResource.Sms_StatusReason); }
            set { SetAttributeValue(PluginResource.Sms_StatusReason, value); }
        }

        /// <summary>
        /// Casts the integer inside StatusReason to SmsState with no lookup table, so both must use
        /// the same numbers. StatusReason must hold a value first, since its Value is read
        /// directly.
        /// </summary>
        public SmsState SmsStatus
        {
            get { return (SmsState)StatusReason.Value; }
        }

        /// <summary>
        /// Shares its name with the SmsState type used by SmsStatus; it holds the state option,
        /// while SmsStatus comes from StatusReason, not from this.
        /// </summary>
        public OptionSetValue SmsState
        {
            get { return GetAttributeValue<OptionSetValue>(PluginResource.Sms_SmsState); }
            set { SetAttributeValue(PluginResource.Sms_SmsState, value); }
        }

        public EntityReference LineRef
        {
            get { return GetAttributeValue<EntityReference>(PluginResource.Sms_LineRef); }
            set { SetAttributeValue(PluginResource.Sms_LineRef, value); }
        }

        public DateTime ExpirationDate
        {
            get { return GetAttributeValue<DateTime>(PluginResource.Sms_ExpirationDate); }
            set { SetAttributeValue(PluginResource.Sms_ExpirationDate, value); }
        }

        public DateTime CreatedOn
        {
            get { return GetAttributeValue<DateTime>(PluginResource.Sms_CreatedOn); }
            set { SetAttributeValue(PluginResource.Sms_CreatedOn, value); }
        }

        /// <summary>
        /// Draft (1) and Delivered (2) are small numbers while the rest run from 276160007 to
        /// 276160011, so the set is not one contiguous range and range checks across it would
        /// misclassify values.
        /// </summary>
        public class Status
        {
            /// <summary>
            /// Each getter builds a new OptionSetValue on every access, so changing the Value of a
            /// returned object does not alter later reads.
            /// </summary>
            public static OptionSetValue Draft { get { return new OptionSetValue(1); } }
            public static OptionSetValue SendToSmSys { get { return new OptionSetValue(276160007); } }
            public static OptionSetValue RetrySendToSmSys { get { return new OptionSetValue(276160008); } }
            public static OptionSetValue Sending { get { return new OptionSetValue(276160009); } }
            public static OptionSetValue Sent { get { return new OptionSetValue(276160010); } }
            public static OptionSetValue Failed { get { return new OptionSetValue(276160011); } }
            public static OptionSetValue Delivered { get { return new OptionSetValue(2); } }
        }

        /// <summary>
        /// State values 0 to 3 are numbered independently of Status, so Status.Draft and
        /// State.Completed both carry 1 and must not be mixed up.
        /// </summary>
        public class State
        {
            public static OptionSetValue Open { get { return new OptionSetValue(0); } }
            public static OptionSetValue Completed { get { return new OptionSetValue(1); } }
            public static OptionSetValue Canceled { get { return new OptionSetValue(2); } }
            public static OptionSetValue Scheduled { get { return new OptionSetValue(3); } }
        }
    }
}
