/*
 * Typed wrapper over a job schedule record, where each property maps to one attribute whose name
 * comes from PluginResource. A getter returns a fresh ModelAttribute bound to this entity and that
 * attribute name. A setter writes the given wrapper's Value into the record through
 * SetAttributeValue, then rebinds that wrapper to this entity and attribute. Option set properties
 * turn their enum into an OptionSetValue by its integer value. Lookups travel as EntityReference,
 * and the remaining properties as plain strings, numbers, dates and booleans.
 */
using System;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Resources;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
namespace Lorvetro.timeSys.Plugins.Models
{   
    /// <summary>
    /// The logical name here and the one the constructor reads from PluginResource come from two
    /// separate places, so renaming the entity means changing both.
    /// </summary>
    [EntityLogicalName("lorvetro_jobschedule")]
    public class JobScheduleEntity : EntityWrapper
    {
       
        /// <summary>
        /// Only the logical name is handed to the base class; no attribute is set, so a new
        /// instance starts with none of the properties below stored.
        /// </summary>
        public JobScheduleEntity():base(PluginResource.JobScheduleEntityLogicalName)
        {
        }

       public ModelAttribute<String> Title
        {
            get
            {
            
                // A new wrapper is created on every read, so two reads give different objects that
                // name the same attribute of this record.
                return new ModelAttribute<String>(this,PluginResource.JobScheduleEntity_Title);            
            
            }
            set
            {
                // A null wrapper throws NullReferenceException at value.Value before anything is
                // stored. The value is written first and the wrapper is rebound only afterwards.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Title,value.Value);
                value.Entity = this;
                // Because of this rebinding, after "a.Title = b.Title" the wrapper obtained from b
                // points at a, and a holds b's title.
                value.AttributeName=PluginResource.JobScheduleEntity_Title;
            }
        }
       public ModelAttribute<String> JobId
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.JobScheduleEntity_JobId);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_JobId,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_JobId;
            }
        }
       public ModelAttribute<Int32> Priority
        {
            get
            {
            
                // Typed as a non-nullable Int32, so this attribute moves through the wrapper as a
                // whole number.
                return new ModelAttribute<Int32>(this,PluginResource.JobScheduleEntity_Priority);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Priority,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_Priority;
            }
        }
       public ModelAttributeOptionSet<JobScheduleType> Type
        {
            get
            {
            
                return new ModelAttributeOptionSet<JobScheduleType>(this,PluginResource.JobScheduleEntity_Type);            
            
            }
            set
            {
                // The enum member is cast to its integer and wrapped, so a member whose value is 3
                // is stored as option 3. The enum values therefore have to equal the option values
                // defined on the attribute.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Type,new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_Type;
            }
        }
       public ModelAttributeOptionSet<JobScheduleSourceType> SourceType
        {
            get
            {
            
                return new ModelAttributeOptionSet<JobScheduleSourceType>(this,PluginResource.JobScheduleEntity_SourceType);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_SourceType,new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_SourceType;
            }
        }
       public ModelAttribute<EntityReference> Action
        {
            get
            {
            
                return new ModelAttribute<EntityReference>(this,PluginResource.JobScheduleEntity_Action);            
            
            }
            set
            {
                // The EntityReference is stored as given; its LogicalName and Id say which record
                // the lookup points to.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Action,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_Action;
            }
        }
       public ModelAttribute<String> CroneExpression
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.JobScheduleEntity_CroneExpression);            
            
            }
            set
            {
                // The expression string is stored unchanged; nothing in this class checks its
                // syntax.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_CroneExpression,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_CroneExpression;
            }
        }
       public ModelAttribute<DateTime> StartDate
        {
            get
            {
            
                return new ModelAttribute<DateTime>(this,PluginResource.JobScheduleEntity_StartDate);            
            
            }
            set
            {
                // The DateTime is stored as passed in, with no time-zone conversion in this class;
                // EndDate below follows the same path.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_StartDate,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_StartDate;
            }
        }
       public ModelAttribute<DateTime> EndDate
        {
            get
            {
            
                return new ModelAttribute<DateTime>(this,PluginResource.JobScheduleEntity_EndDate);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_EndDate,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_EndDate;
            }
        }
       public ModelAttribute<Decimal> OffSet
        {
            get
            {
            
                return new ModelAttribute<Decimal>(this,PluginResource.JobScheduleEntity_OffSet);            
            
            }
            set
            {
                // Stored as a Decimal, separate from OffsetUnit below; setting one does not set
                // the other.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_OffSet,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_OffSet;
            }
        }
       public ModelAttributeOptionSet<JobScheduleOffSetUnit> OffsetUnit
        {
            get
            {
            
                return new ModelAttributeOptionSet<JobScheduleOffSetUnit>(this,PluginResource.JobScheduleEntity_OffsetUnit);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_OffsetUnit,new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_OffsetUnit;
            }
        }
       public ModelAttribute<EntityReference> RollupQuery
        {
            get
            {
            
                return new ModelAttribute<EntityReference>(this,PluginResource.JobScheduleEntity_RollupQuery);            
            
            }
            set
            {
                // A second lookup, stored as an EntityReference exactly as Action is.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_RollupQuery,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_RollupQuery;
            }
        }
       public ModelAttribute<String> SingleEntityId
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.JobScheduleEntity_SingleEntityId);            
            
            }
            set
            {
                // The id is kept as a string, not a Guid, so no format check happens when it is
                // assigned.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_SingleEntityId,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_SingleEntityId;
            }
        }
       public ModelAttribute<String> EntityLogicalName
        {
            get
            {
            
                return new ModelAttribute<String>(this,PluginResource.JobScheduleEntity_EntityLogicalName);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_EntityLogicalName,value.Value);
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_EntityLogicalName;
            }
        }
       public ModelAttributeOptionSet<JobScheduleStatusReason> StatusReason
        {
            get
            {
            
                return new ModelAttributeOptionSet<JobScheduleStatusReason>(this,PluginResource.JobScheduleEntity_StatusReason);            
            
            }
            set
            {
                // Status reason and status are written as independent option sets here; assigning
                // one leaves the other unchanged in this object.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_StatusReason,new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_StatusReason;
            }
        }
       public ModelAttributeOptionSet<JobScheduleStatus> Status
        {
            get
            {
            
                return new ModelAttributeOptionSet<JobScheduleStatus>(this,PluginResource.JobScheduleEntity_Status);            
            
            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Status,new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName=PluginResource.JobScheduleEntity_Status;
            }
        }
       public ModelAttributeOptionSet<JobScheduleFailedAction> FailedAction
        {
            get
            {

                return new ModelAttributeOptionSet<JobScheduleFailedAction>(this, PluginResource.JobScheduleEntity_FailedAction);
            
            }
            set
            {
                // Same option set conversion: the enum member's integer becomes the stored option
                // value.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_FailedAction, new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_FailedAction;
            }
        }
        public ModelAttributeOptionSet<JobScheduleMisfire> Misfire
        {
            get
            {

                return new ModelAttributeOptionSet<JobScheduleMisfire>(this, PluginResource.JobScheduleEntity_Misfire);

            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Misfire, new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_Misfire;
            }
        }
        public ModelAttributeOptionSet<JobScheduleRecurrenceType> RecurrenceType
        {
            get
            {

                return new ModelAttributeOptionSet<JobScheduleRecurrenceType>(this, PluginResource.JobScheduleEntity_RecurrenceType);

            }
            set
            {
                // Recurrence type and IntervalUnit are separate option sets, each converted from
                // its own enum.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_RecurrenceType, new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_RecurrenceType;
            }
        }
        public ModelAttributeOptionSet<JobScheduleIntervalUnit> IntervalUnit
        {
            get
            {

                return new ModelAttributeOptionSet<JobScheduleIntervalUnit>(this, PluginResource.JobScheduleEntity_IntervalUnit);

            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_IntervalUnit, new OptionSetValue((int)value.Value));
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_IntervalUnit;
            }
        }
        public ModelAttribute<Int32> RepeatCount
        {
            get
            {

                return new ModelAttribute<Int32>(this, PluginResource.JobScheduleEntity_RepeatCount);

            }
            set
            {
                // RepeatCount, RetryCount and Interval are all stored as non-nullable Int32 values
                // through the same setter pattern.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_RepeatCount, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_RepeatCount;
            }
        }
        public ModelAttribute<Int32> RetryCount
        {
            get
            {

                return new ModelAttribute<Int32>(this, PluginResource.JobScheduleEntity_RetryCount);

            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_RetryCount, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_RetryCount;
            }
        }
        public ModelAttribute<Int32> Interval
        {
            get
            {

                return new ModelAttribute<Int32>(this, PluginResource.JobScheduleEntity_Interval);

            }
            set
            {
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Interval, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_Interval;
            }
        }
        public ModelAttribute<Boolean> IsUser
        {
            get
            {

                return new ModelAttribute<Boolean>(this, PluginResource.JobScheduleEntity_IsUser);

            }
            set
            {
                // Stored as a plain bool.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_IsUser, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_IsUser;
            }
        }

        public ModelAttribute<String> Query
        {
            get
            {

                return new ModelAttribute<String>(this, PluginResource.JobScheduleEntity_Query);

            }
            set
            {
                // The query text is stored as a plain string and not parsed or validated here.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_Query, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_Query;
            }
        }
        public ModelAttribute<String> EntityDynamicUrl
        {
            get
            {

                return new ModelAttribute<String>(this, PluginResource.JobScheduleEntity_EntityDynamicUrl);

            }
            set
            {
                // The URL is stored as given; this class does not extract any id or type code from
                // it.
                this.SetAttributeValue(PluginResource.JobScheduleEntity_EntityDynamicUrl, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobScheduleEntity_EntityDynamicUrl;
            }
        }
    }
}
