/*
 * Keeps an external scheduling service in step with job schedule records by sending create,
 * update, pause, resume and cancel requests from pre-operation handlers (stage 20) on Create,
 * Update and Delete. Each handler builds a JobScheduleEntity through the repository, reads the
 * service base address from the timeSys settings, and hands both to a SendRequest, whose To…Action
 * methods make the calls. For single-entity schedules, JobSchedulEntityHandleBehindFields first
 * derives the record id and logical name from the dynamic URL. Every handler rewraps any exception
 * as an InvalidPluginExecutionException that carries only the message, so the platform rejects the
 * operation and shows that text.
 */
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using Lorvetro.timeSys.Plugins.Repository;
using Lorvetro.timeSys.Plugins.Resources;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
using Lorvetro.timeSys.Plugins.WebService;
using Microsoft.Xrm.Sdk;
using System;

namespace Lorvetro.timeSys.Plugins
{
    public class JobSchedulePlugin : PluginBase
    {
        public JobSchedulePlugin(string unsecure, string secure) : base(typeof(JobSchedulePlugin))
        {
            RegisterEvent();
        }

        private void RegisterEvent()
        {
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Create", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PreCreateJobSchedule)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Update", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PreUpdateJobSchedule)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(20, "Delete", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PreDeleteJobSchedule)));
        }


        private void PreCreateJobSchedule(LocalPluginContext localContext)
        {
            try
            {
                var timeSysSettingRepository = new timeSysSettingRepository(localContext);
                var baseAddress = timeSysSettingRepository.GetBaseAddress();
                var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
                var jobScheduleEntity = jobScheduleEntityRepository.CreateInstance();
                JobSchedulEntityHandleBehindFields(jobScheduleEntity, jobScheduleEntityRepository);
                // Only schedules created as Active are sent. A Draft is held back until an update
                // moves it from Draft to Active, and ChangedStatusReason turns that move into the
                // create request.
                if (jobScheduleEntity.StatusReason == JobScheduleStatusReason.Active)
                {
                    new SendRequest(jobScheduleEntity, baseAddress, localContext).ToCreateJobScheduleAction();
                }
            }
            catch(Exception ex)
            {
                // This also rewraps the InvalidPluginExecutionException thrown for a missing
                // dynamic URL or a failed logical-name lookup, and keeps its message text.
                throw new InvalidPluginExecutionException(ex.Message);
            }
        }

        private void PreUpdateJobSchedule(LocalPluginContext localContext)
        {
            try
            {
                var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
                var jobScheduleEntity = jobScheduleEntityRepository.CreateInstance();
                JobSchedulEntityHandleBehindFields(jobScheduleEntity, jobScheduleEntityRepository);
                // Only updates whose IsUser flag is exactly true reach the service. A changed
                // status reason goes through the transition table in ChangedStatusReason, and an
                // unchanged one resends the schedule.
                if (jobScheduleEntity.IsUser == true)
                {
                    if(jobScheduleEntity.StatusReason.PreImage.Value != jobScheduleEntity.StatusReason.Value)
                    {
                        ChangedStatusReason(jobScheduleEntity, localContext);
                    }
                    else
                    {
                        // With the status unchanged, Draft schedules get no request; any other
                        // status, such as Running, is resent through ToUpdateJobScheduleAction.
                        if (jobScheduleEntity.StatusReason != JobScheduleStatusReason.Draft)
                        {
                            var timeSysSettingRepository = new timeSysSettingRepository(localContext);
                            var baseAddress = timeSysSettingRepository.GetBaseAddress();
                            var sendRequest = new SendRequest(jobScheduleEntity, baseAddress, localContext);
                            sendRequest.ToUpdateJobScheduleAction();
                        }
                    }
                }
                else
                {
                    // When IsUser is false or unset, no request is sent and the flag is only set
                    // to true on the entity in this pre-operation step.
                    jobScheduleEntity.IsUser = true;
                }
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException(ex.Message);
            }
        }

        /// <summary>
        /// Maps the old-to-new status reason pair onto a single service call, and any pair not
        /// listed sends nothing, such as Active to Pause or Pause to Draft. For example, a PreImage
        /// of Running with a new value of Pause calls ToPauseJobScheduleAction, while Pause back to
        /// Running calls ToResumeJobScheduleAction.
        /// </summary>
        private void ChangedStatusReason(JobScheduleEntity jobScheduleEntity, LocalPluginContext localContext)
        {
            try
            {
                var timeSysSettingRepository = new timeSysSettingRepository(localContext);
                var baseAddress = timeSysSettingRepository.GetBaseAddress();
                var sendRequest = new SendRequest(jobScheduleEntity, baseAddress, localContext);
                // The outer switch is on the pre-image value and each inner switch is on the new
                // value.
                switch (jobScheduleEntity.StatusReason.PreImage.Value)
                {
                    // Draft to Active is the point where a schedule held back at create is first
                    // sent as a create request.
                    case JobScheduleStatusReason.Draft:
                        if (jobScheduleEntity.StatusReason.Value == JobScheduleStatusReason.Active)
                        {
                            sendRequest.ToCreateJobScheduleAction();
                        }
                        break;
                    case JobScheduleStatusReason.Running:
                        switch (jobScheduleEntity.StatusReason.Value)
                        {
                            case JobScheduleStatusReason.Pause:
                                sendRequest.ToPauseJobScheduleAction();
                                break;
                            case JobScheduleStatusReason.Canceled:
                                sendRequest.ToCancelJobScheduleAction();
                                break;
                        }
                        break;
                    case JobScheduleStatusReason.Pause:
                        switch (jobScheduleEntity.StatusReason.Value)
                        {
                            case JobScheduleStatusReason.Running:
                                sendRequest.ToResumeJobScheduleAction();
                                break;
                            case JobScheduleStatusReason.Canceled:
                                sendRequest.ToCancelJobScheduleAction();
                                break;
                        }
                        break;
                    // From FailedToSend only a move to Canceled triggers a call, and it sends the
                    // cancel request to the service.
                    case JobScheduleStatusReason.FailedToSend:
                        switch (jobScheduleEntity.StatusReason.Value)
                        {
                            case JobScheduleStatusReason.Canceled:
                                sendRequest.ToCancelJobScheduleAction();
                                break;
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException(ex.Message);
            }
        }

        private void PreDeleteJobSchedule(LocalPluginContext localContext)
        {
            try
            {
                var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
                var jobScheduleEntity = jobScheduleEntityRepository.GetDeleteEntity();
                // A cancel goes out only when the Status is Active and the reason is not Draft.
                // For example, a Running schedule is canceled at the service, while a Draft or
                // inactive one is deleted without any call.
                if (jobScheduleEntity.Status == JobScheduleStatus.Active && jobScheduleEntity.StatusReason != JobScheduleStatusReason.Draft)
                {
                    var timeSysSettingRepository = new timeSysSettingRepository(localContext);
                    var baseAddress = timeSysSettingRepository.GetBaseAddress();
                    var sendRequest = new SendRequest(jobScheduleEntity, baseAddress, localContext);
                    sendRequest.ToCancelJobScheduleAction();
                }
            }
            catch (Exception ex)
            {
                throw new InvalidPluginExecutionException(ex.Message);
            }
        }

        /// <summary>
        /// For SingleEntity sources, this overwrites SingleEntityId and EntityLogicalName on the
        /// entity. CrmHelper parses the GUID and the type code from the dynamic URL, and the
        /// repository resolves the type code to a logical name. Other source types are left
        /// untouched. A missing URL throws the NullDynamicUrl message, and a failed lookup throws
        /// FailedGetLogicalnameFromEtc with the original exception text appended.
        /// </summary>
        private void JobSchedulEntityHandleBehindFields(JobScheduleEntity jobSchedule, JobScheduleEntityRepository repository)
        {
            if (jobSchedule.SourceType == JobScheduleSourceType.SingleEntity)
            {
                if (!string.IsNullOrEmpty(jobSchedule.EntityDynamicUrl))
                {
                    jobSchedule.SingleEntityId = CrmHelper.GetGuidByDynamicUrl(jobSchedule.EntityDynamicUrl).ToString();
                    var etc = CrmHelper.GetEtcByDynamicUrl(jobSchedule.EntityDynamicUrl);
                    try
                    {
                        jobSchedule.EntityLogicalName = repository.GetLogicalNameByEtc(etc);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.FailedGetLogicalnameFromEtc, ex.Message));
                    }
                }
                else
                {
                    throw new InvalidPluginExecutionException(MessageHelper.GetErrorMessage(ErrorMessageCode.NullDynamicUrl));
                }
            }
        }
    }
}
