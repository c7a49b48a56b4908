/*
 * Rejects invalid job schedule creates and updates before they are saved, in pre-operation
 * handlers (stage 20) on Create and Update. Each handler builds a JobScheduleEntity through the
 * repository and records every failed rule as a line in a StringBuilder. It then passes that
 * builder and a running valid flag to CheckGeneralValidation, which adds the field and date rules
 * and throws one InvalidPluginExecutionException holding all collected lines if any rule failed.
 * Updates are checked only when IsUser is true, and they first pass an immediate edit-lock check
 * and the status transition rules.
 */
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using Lorvetro.timeSys.Plugins.Repository;
using Lorvetro.timeSys.Plugins.Resources;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
using Microsoft.Xrm.Sdk;
using System;
using System.Text;

namespace Lorvetro.timeSys.Plugins
{
    public class JobScheduleValidationPlugin : PluginBase
    {
        public JobScheduleValidationPlugin(string unsecure, string secure) : base(typeof(JobScheduleValidationPlugin))
        {
            RegisterEvent();
        }

        private void RegisterEvent()
        {
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Create", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PreCreateJobSchedule)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Update", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PreUpdateJobSchedule)));
        }

        private void PreCreateJobSchedule(LocalPluginContext localContext)
        {
            var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
            var jobScheduleEntity = jobScheduleEntityRepository.CreateInstance();
            var validJobSchedule = true;
            var sb = new StringBuilder();
            // A new schedule may only start as Draft or Active. Creating one as Running, for
            // example, adds a line and marks it invalid, but validation continues so that all
            // problems are reported together.
            if (jobScheduleEntity.StatusReason != JobScheduleStatusReason.Draft && jobScheduleEntity.StatusReason != JobScheduleStatusReason.Active)
            {
                sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.CorrectScheduleStatusWhenCreateJobSchedule));
                validJobSchedule = false;
            }
            // The flag is passed by value, so CheckGeneralValidation starts from this false and
            // still throws at its end even if every general rule passes.
            CheckGeneralValidation(jobScheduleEntity, sb, validJobSchedule, localContext);
        }

        private void PreUpdateJobSchedule(LocalPluginContext localContext)
        {
            var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
            var jobScheduleEntity = jobScheduleEntityRepository.CreateInstance();
            // Updates whose IsUser is not exactly true skip every check here.
            if (jobScheduleEntity.IsUser == true)
            {
                // This check throws at once, so a locked edit is reported on its own, without any
                // transition or field messages.
                CheckUpdateOnlyInDraftOrPauseReason(jobScheduleEntity);
                var sb = new StringBuilder();
                var validJobSchedule = CheckWrongTransition(jobScheduleEntity, sb);
                CheckGeneralValidation(jobScheduleEntity, sb, validJobSchedule, localContext);
            }
        }

        /// <summary>
        /// Outside Draft and Pause the schedule's definition is locked. If the previous status
        /// reason was, for example, Running and any of the listed fields HasValue, the update is
        /// rejected. Fields not in the list, such as StatusReason, IsUser or EntityDynamicUrl, are
        /// not checked here, so a status change alone passes.
        /// </summary>
        private void CheckUpdateOnlyInDraftOrPauseReason(JobScheduleEntity jobSchedule)
        {
            if (jobSchedule.StatusReason.PreImage != JobScheduleStatusReason.Pause && jobSchedule.StatusReason.PreImage != JobScheduleStatusReason.Draft)
            {
                if (jobSchedule.Action.HasValue || jobSchedule.CroneExpression.HasValue || jobSchedule.EndDate.HasValue || jobSchedule.OffSet.HasValue ||
                    jobSchedule.Priority.HasValue || jobSchedule.OffsetUnit.HasValue || jobSchedule.Query.HasValue || jobSchedule.RetryCount.HasValue ||
                    jobSchedule.SingleEntityId.HasValue || jobSchedule.RollupQuery.HasValue || jobSchedule.EntityLogicalName.HasValue || jobSchedule.SourceType.HasValue ||
                    jobSchedule.StartDate.HasValue || jobSchedule.Misfire.HasValue || jobSchedule.Type.HasValue)
                {
                    throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleEditableState));
                }
            }
        }

        /// <summary>
        /// Appends one line per broken rule and returns false if any of them fired. Active may not
        /// go straight to Running, and FailedToSend may only move to Canceled. FailedToSend,
        /// Complete, PartiallyComplete and Failed can never be chosen as the new value. Several
        /// rules can fire at once: moving from FailedToSend to Complete adds both the
        /// FailedToSend-to-other and the to-Complete messages.
        /// </summary>
        private bool CheckWrongTransition(JobScheduleEntity JobScheduleEntity, StringBuilder sb)
        {
            var validJobSchedule = true;
            if (JobScheduleEntity.IsUser == true)
            {
                if(JobScheduleEntity.StatusReason.PreImage == JobScheduleStatusReason.Active &&
                    JobScheduleEntity.StatusReason == JobScheduleStatusReason.Running)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeActiveToRunning));
                    validJobSchedule = false;
                }
                if(JobScheduleEntity.StatusReason.PreImage == JobScheduleStatusReason.FailedToSend && 
                    JobScheduleEntity.StatusReason != JobScheduleStatusReason.Canceled)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeFailedToSendToOther));
                    validJobSchedule = false;
                }
                if(JobScheduleEntity.StatusReason == JobScheduleStatusReason.FailedToSend)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeOtherToFailedToSend));
                    validJobSchedule = false;
                }
                if(JobScheduleEntity.StatusReason == JobScheduleStatusReason.Complete)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeOtherToComplete));
                    sb.AppendLine(". -");
                    validJobSchedule = false;
                }
                if (JobScheduleEntity.StatusReason == JobScheduleStatusReason.PartiallyComplete)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeOtherToPartiallyComplete));
                    validJobSchedule = false;
                }
                if(JobScheduleEntity.StatusReason == JobScheduleStatusReason.Failed)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleChangeOtherToFailed));
                    validJobSchedule = false;
                }
            }
            return validJobSchedule;
        }

        /// <summary>
        /// Which rules apply depends on Type and SourceType. SingleRun needs a start date.
        /// Recurrence needs a RecurrenceType, plus a non-blank cron expression for CronExpression,
        /// or both Interval and IntervalUnit for Simple. Rollup needs a RollupQuery, SingleEntity
        /// needs a dynamic URL, and Events needs both a logical name and a query. For example, a
        /// Simple recurrence with neither Interval nor IntervalUnit gets two lines.
        /// </summary>
        private void CheckGeneralValidation(JobScheduleEntity jobSchedule, StringBuilder sb, bool validJobSchedule, LocalPluginContext context)
        {
            if (jobSchedule.Type == JobScheduleType.SingleRun)
            {
                // DateTime.MinValue is treated the same as an empty start date.
                if (jobSchedule.StartDate.IsNull || jobSchedule.StartDate == DateTime.MinValue)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillStartDate));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.Type == JobScheduleType.Recurrence && jobSchedule.RecurrenceType.IsNull)
            {
                sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillRecurrenceType));
                validJobSchedule = false;
            }

            if (jobSchedule.Type == JobScheduleType.Recurrence && jobSchedule.RecurrenceType == JobScheduleRecurrenceType.CronExpression)
            {
                // Whitespace-only text counts as empty, because the value is trimmed before the
                // check.
                if (jobSchedule.CroneExpression.IsNull || string.IsNullOrEmpty(jobSchedule.CroneExpression.Value.Trim()))
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillCronExpression));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.Type == JobScheduleType.Recurrence && jobSchedule.RecurrenceType == JobScheduleRecurrenceType.Simple && jobSchedule.Interval.IsNull)
            {
                sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillInterval));
                validJobSchedule = false;
            }

            if (jobSchedule.Type == JobScheduleType.Recurrence && jobSchedule.RecurrenceType == JobScheduleRecurrenceType.Simple)
            {
                if (jobSchedule.IntervalUnit.IsNull)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillIntervalUnit));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.SourceType == JobScheduleSourceType.Rollup)
            {
                if (jobSchedule.RollupQuery.IsNull)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillRollup));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.SourceType == JobScheduleSourceType.SingleEntity)
            {
                // A blank URL gets the fill message. A non-blank URL must contain both the
                // substrings "id=" and "etc=", and only their presence is tested here, while
                // JobSchedulePlugin parses them into the record id and type code.
                if (jobSchedule.EntityDynamicUrl.IsNull || string.IsNullOrEmpty(jobSchedule.EntityDynamicUrl.Value.Trim()))
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillDynamicUrl));
                    validJobSchedule = false;
                }
                else if (!jobSchedule.EntityDynamicUrl.Value.Contains("id=") || !jobSchedule.EntityDynamicUrl.Value.Contains("etc="))
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleDynamicUrlHasIdAndEtc));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.SourceType == JobScheduleSourceType.Events)
            {
                if (jobSchedule.EntityLogicalName.IsNull || string.IsNullOrEmpty(jobSchedule.EntityLogicalName.Value.Trim()))
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillEntityLogicalName));
                    validJobSchedule = false;
                }
            }

            if (jobSchedule.SourceType == JobScheduleSourceType.Events)
            {
                if (jobSchedule.Query.IsNull || string.IsNullOrEmpty(jobSchedule.Query.Value.Trim()))
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillQuery));
                    validJobSchedule = false;
                }
            }

            // The end must be strictly after the start, so equal times are rejected. The check
            // runs only when both dates are something other than DateTime.MinValue.
            if (jobSchedule.EndDate.Value != DateTime.MinValue && jobSchedule.StartDate.Value != DateTime.MinValue)
            {
                if (jobSchedule.EndDate.Value <= jobSchedule.StartDate.Value)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleInCorrectEndTime));
                    validJobSchedule = false;
                }
            }

            // Start-date timing is checked last, so its lines follow all the field messages in the
            // thrown text.
            if (!IsValidStartDate(jobSchedule, sb))
            {
                validJobSchedule = false;
            }


            // All collected lines are thrown together as one message, so the save is rejected with
            // every problem listed.
            if (!validJobSchedule)
            {
                throw new InvalidPluginExecutionException(sb.ToString());
            }
        }

        /// <summary>
        /// Checks that the start date, shifted by its offset, is not already in the past; an unset
        /// or MinValue start date passes. The start is converted to the local zone so it can be
        /// compared with DateTime.Now. With an offset of 0 the start itself must not be earlier
        /// than now. Otherwise the offset is turned into minutes by its unit (2 Hour gives 120, 1
        /// Day gives 1440) and added to the start, and that time must not be earlier than now. A
        /// unit other than Day, Hour or Minute adds 0 minutes.
        /// </summary>
        private bool IsValidStartDate(JobScheduleEntity jobSchedule, StringBuilder sb)
        {
            if (jobSchedule.StartDate.HasValue && jobSchedule.StartDate.Value != DateTime.MinValue)
            {
                var startDate = TimeZoneInfo.ConvertTime(jobSchedule.StartDate.Value, TimeZoneInfo.Local);
                var offset = jobSchedule.OffSet.Value;
                var offsetUnit = jobSchedule.OffsetUnit.Value;
                if (offset == 0 && startDate < DateTime.Now)
                {
                    sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleInCorrectStartTimeWithoutOffSet));
                    // The failing start date and the current time are appended below the message
                    // so the user can compare them.
                    sb.AppendLine("Start Date : " + startDate);
                    sb.AppendLine("Now DateTime : " + DateTime.Now);
                    return false;
                }
                else if (offset != 0)
                {
                    decimal offsetToMinute = 0;
                    switch (offsetUnit)
                    {
                        case JobScheduleOffSetUnit.Day:
                            offsetToMinute = offset * 24 * 60;
                            break;
                        case JobScheduleOffSetUnit.Hour:
                            offsetToMinute = offset * 60;
                            break;
                        case JobScheduleOffSetUnit.Minute:
                            offsetToMinute = offset;
                            break;
                    }
                    // A negative offset moves the time earlier, so this check can fail even when
                    // the start itself is in the future.
                    var newStartDate = startDate.AddMinutes(Convert.ToDouble(offsetToMinute));
                    if (newStartDate < DateTime.Now)
                    {
                        sb.AppendLine(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleInCorrectStartTimeWithOffSet));
                        sb.AppendLine("Start Date : " + newStartDate);
                        sb.AppendLine("Now DateTime : " + DateTime.Now);
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
