/*
 * Turns one job-schedule record into a JSON body and posts it to the timeSys web API, with the
 * chosen action as the last URL segment. Each public To...Action method only passes its action
 * name to Send. Send builds the body from ToMessage, where Field turns each unset attribute into
 * JSON null. It then posts the body through one HttpClient that every instance shares, and waits
 * for the result synchronously.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using Lorvetro.timeSys.Plugins.timeSysWebApi;

namespace Lorvetro.timeSys.Plugins.WebService
{
    /// <summary>
    /// Sends a job schedule to the timeSys web API. A failed call does not throw: the schedule's status reason
    /// becomes FailedToSend and the reason is put in the shared variable ErrorMessage.
    /// </summary>
    public class SendRequest
    {
        /// <summary>
        /// Static, so every SendRequest in the process reuses one client and its connections. When
        /// the 30-second Timeout expires, the wait in Send throws, and the catch turns that
        /// exception into the error text.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly JobScheduleEntity jobSchedule;
        private readonly string baseAddress;
        private readonly LocalPluginContext localContext;

        public SendRequest(JobScheduleEntity jobScheduleEntity, string baseAddress, LocalPluginContext localContext)
        {
            jobSchedule = jobScheduleEntity;
            this.baseAddress = baseAddress;
            this.localContext = localContext;
        }

        public void ToCreateJobScheduleAction()
        {
            Send("Create");
        }

        public void ToUpdateJobScheduleAction()
        {
            Send("Update");
        }

        public void ToPauseJobScheduleAction()
        {
            Send("Pause");
        }

        public void ToResumeJobScheduleAction()
        {
            Send("Resume");
        }

        public void ToCancelJobScheduleAction()
        {
            Send("Cancel");
        }

        private void Send(string action)
        {
            string error;
            try
            {
                var content = new StringContent(JsonSerializer.Serialize(ToMessage()), Encoding.UTF8, "application/json");
                var response = client.PostAsync(baseAddress.TrimEnd('/') + "/api/JobSchedule/" + action, content).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode)
                {
                    return;
                }
                // A failed status gives text such as "500 Internal Server Error: " followed by the
                // response body, which can be empty.
                error = (int)response.StatusCode + " " + response.ReasonPhrase + ": " + response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                // Covers serialization, connection and timeout failures alike, and keeps only the
                // exception's Message.
                error = ex.Message;
            }
            localContext.Trace("timeSys " + action + " failed: " + error);
            // Changes only the in-memory jobSchedule. Nothing in this class writes the new status
            // back to CRM.
            jobSchedule.StatusReason = JobScheduleStatusReason.FailedToSend;
            // Replaces any ErrorMessage already in this context's shared variables, so after
            // several failed sends only the last error is kept.
            localContext.PluginExecutionContext.SharedVariables["ErrorMessage"] = MessageHelper.GetErrorMessage(ErrorMessageCode.FailedToSendRequest, error);
        }

        private Dictionary<string, object> ToMessage()
        {
            // Every key is always present, because an unset value is sent as null, not left out.
            // Lookups such as Action and RollupQuery send only the referenced record's Guid. The
            // key "CronExpression" takes its value from the CroneExpression property.
            return new Dictionary<string, object>
            {
                { "Id", jobSchedule.Id },
                { "Title", Field(jobSchedule.Title) },
                { "JobId", Field(jobSchedule.JobId) },
                { "Priority", Field(jobSchedule.Priority) },
                { "Type", Field(jobSchedule.Type) },
                { "SourceType", Field(jobSchedule.SourceType) },
                { "Action", jobSchedule.Action.IsNull ? null : (Guid?)jobSchedule.Action.Value.Id },
                { "CronExpression", Field(jobSchedule.CroneExpression) },
                { "RecurrenceType", Field(jobSchedule.RecurrenceType) },
                { "Interval", Field(jobSchedule.Interval) },
                { "IntervalUnit", Field(jobSchedule.IntervalUnit) },
                { "RepeatCount", Field(jobSchedule.RepeatCount) },
                { "RetryCount", Field(jobSchedule.RetryCount) },
                { "StartDate", Field(jobSchedule.StartDate) },
                { "EndDate", Field(jobSchedule.EndDate) },
                { "OffSet", Field(jobSchedule.OffSet) },
                { "OffsetUnit", Field(jobSchedule.OffsetUnit) },
                { "Misfire", Field(jobSchedule.Misfire) },
                { "FailedAction", Field(jobSchedule.FailedAction) },
                { "RollupQuery", jobSchedule.RollupQuery.IsNull ? null : (Guid?)jobSchedule.RollupQuery.Value.Id },
                { "SingleEntityId", Field(jobSchedule.SingleEntityId) },
                { "EntityLogicalName", Field(jobSchedule.EntityLogicalName) },
                { "Query", Field(jobSchedule.Query) },
                { "StatusReason", Field(jobSchedule.StatusReason) }
            };
        }

        private static object Field<T>(ModelAttribute<T> attribute)
        {
            // The cast to object gives both branches of the conditional one type. Without it, a
            // value-type T could not be paired with null.
            return attribute.IsNull ? null : (object)attribute.Value;
        }
    }
}
