/*
 * Writes a job error record after a job schedule is created, updated or deleted, but only when the
 * execution's SharedVariables hold an ErrorMessage entry. The constructor registers three
 * post-operation handlers (stage 40) on the job schedule entity, and each one forwards to
 * CreateJobErro. The delete handler passes true, so the schedule is read through GetDeleteEntity
 * instead of CreateInstance. The error's title joins the current local time with the schedule's
 * title.
 */
using Lorvetro.timeSys.Plugins.Models;
using Lorvetro.timeSys.Plugins.Repository;
using Lorvetro.timeSys.Plugins.Resources;
using System;

namespace Lorvetro.timeSys.Plugins
{
    public class JobErrorCreationPlugin : PluginBase
    {
        public JobErrorCreationPlugin(string unsecure, string secure) : base(typeof(JobErrorCreationPlugin))
        {
            RegisterEvent();
        }

        private void RegisterEvent()
        {
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(40, "Create", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PostCreateJobSchedule)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(40, "Update", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PostUpdateJobSchedule)));
            RegisteredEvents.Add(new Tuple<int, string, string, Action<LocalPluginContext>>(40, "Delete", PluginResource.JobScheduleEntityLogicalName, new Action<LocalPluginContext>(PostDeleteJobSchedule)));
        }

        private void PostCreateJobSchedule(LocalPluginContext localContext)
        {
            CreateJobErro(localContext, false);
        }

        private void PostUpdateJobSchedule(LocalPluginContext localContext)
        {
            CreateJobErro(localContext, false);
        }

        private void PostDeleteJobSchedule(LocalPluginContext localContext)
        {
            CreateJobErro(localContext, true);
        }

        private void CreateJobErro(LocalPluginContext localContext, bool deleteMethod)
        {
            var jobScheduleEntityRepository = new JobScheduleEntityRepository(localContext);
            // Without an ErrorMessage entry the method returns without writing anything; the value
            // is stored through ToString, so any object placed there is accepted.
            if (localContext.PluginExecutionContext.SharedVariables.TryGetValue("ErrorMessage", out object errorMessage))
            {
                var jobErrorEntity = new JobErrorEntity();
                jobErrorEntity.ErrorMessage = errorMessage.ToString();
                JobScheduleEntity jobScheduleEntity;
                if (deleteMethod)
                {
                    // On delete the error gets no JobSchedule lookup, because the schedule is
                    // being removed; the schedule's title still goes into the error title.
                    jobScheduleEntity = jobScheduleEntityRepository.GetDeleteEntity();
                }
                else
                {
                    jobScheduleEntity = jobScheduleEntityRepository.CreateInstance();
                    jobErrorEntity.JobSchedule = jobScheduleEntity.ToEntityReference();
                }
                // DateTime.Now is formatted by the current culture, so the title reads as the
                // local date and time, then " - ", then the schedule title.
                jobErrorEntity.Title = $"{DateTime.Now} - " + jobScheduleEntity.Title;
                var jobErrorEntityRepository = new JobErrorRepository(localContext);
                jobErrorEntityRepository.Create(jobErrorEntity);
            }
        }
    }
}
