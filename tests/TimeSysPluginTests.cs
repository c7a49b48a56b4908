/*
 * Runs the job schedule plug-ins on create, update and delete of schedules and checks the rules
 * they enforce and the requests they send to a fake timeSys web service. Validation and sending
 * are registered at stage 20 and error recording at stage 40, all with a PreImage. The helpers
 * build a valid single-run schedule for the next day, apply partial updates as a user would, and
 * Report applies a status update with lorvetro_isuser false, as timeSys reports runs; such updates
 * send no request. The server records each received action and keeps a state name per schedule id,
 * which the tests compare.
 */
using System;
using System.Linq;
using CrmStandIn;
using Lorvetro.timeSys.Plugins;
using Lorvetro.timeSys.Plugins.Error;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

namespace Tests
{
    public class TimeSysPluginTests : CrmTest, IDisposable
    {
        /// <summary>
        /// Started for each test instance and stopped in Dispose; its BaseAddress is stored on the
        /// single timeSys setting record.
        /// </summary>
        private readonly TimeSysServer server = new TimeSysServer();
        private readonly EntityReference account;

        public TimeSysPluginTests()
        {
            foreach (var message in new[] { "Create", "Update" })
            {
                // Validation runs on Create and Update only; the sending and error plug-ins also
                // run on Delete.
                organization.RegisterPlugin(new JobScheduleValidationPlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
            }
            foreach (var message in new[] { "Create", "Update", "Delete" })
            {
                organization.RegisterPlugin(new JobSchedulePlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
                // Error recording is registered at stage 40, later than the stage-20 plug-ins.
                organization.RegisterPlugin(new JobErrorCreationPlugin(null, null), message, "lorvetro_jobschedule", 40, "PreImage");
            }
            // The plug-ins read the web service URL from this record, and
            // WithoutATimeSysSettingTheOperationFails shows what happens without it.
            CreateRecord("lorvetro_timesyssetting", ("lorvetro_webserviceurl", server.BaseAddress));
            account = CreateRecord("account");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Every field the rules check is filled validly: single run, single-entity source, a
        /// dynamic URL with etc and the test account's id, a start one day ahead, and isuser true.
        /// Each change overwrites a field, and a null value stays on the entity as an attribute set
        /// to null.
        /// </summary>
        private Entity Schedule(JobScheduleStatusReason status, params (string Name, object Value)[] changes)
        {
            var schedule = new Entity("lorvetro_jobschedule")
            {
                ["lorvetro_title"] = "Nightly",
                ["lorvetro_jobid"] = "J1",
                ["lorvetro_type"] = new OptionSetValue((int)JobScheduleType.SingleRun),
                ["lorvetro_sourcetype"] = new OptionSetValue((int)JobScheduleSourceType.SingleEntity),
                ["lorvetro_entitydynamicurl"] = $"https://crm/main.aspx?etc=1&id={account.Id}&pagetype=entityrecord",
                ["lorvetro_startdate"] = DateTime.Now.AddDays(1),
                ["lorvetro_isuser"] = true,
                ["statuscode"] = new OptionSetValue((int)status)
            };
            foreach (var change in changes)
            {
                schedule[change.Name] = change.Value;
            }
            return schedule;
        }

        private EntityReference CreateSchedule(JobScheduleStatusReason status, params (string Name, object Value)[] changes)
        {
            // organization.Create runs the registered plug-ins, so a broken rule throws here and
            // no schedule is stored.
            return new EntityReference("lorvetro_jobschedule", organization.Create(Schedule(status, changes)));
        }

        private void Change(EntityReference schedule, params (string Name, object Value)[] changes)
        {
            // Only the given attributes are sent, so the plug-ins see a partial target and must
            // take the other fields from the pre-image.
            var update = new Entity(schedule.LogicalName, schedule.Id);
            foreach (var change in changes)
            {
                update[change.Name] = change.Value;
            }
            organization.Update(update);
        }

        private static (string, object) Status(JobScheduleStatusReason status)
        {
            return ("statuscode", new OptionSetValue((int)status));
        }

        /// <summary>Moves the schedule as timeSys reports its runs: an update not made by a user.</summary>
        private void Report(EntityReference schedule, JobScheduleStatusReason status)
        {
            Change(schedule, Status(status), ("lorvetro_isuser", false));
        }

        private static OptionSetValue Option(Enum value)
        {
            // Convert.ToInt32 reads an enum's underlying value, so any of the schedule enums can
            // become an option.
            return new OptionSetValue(Convert.ToInt32(value));
        }

        [Fact]
        public void CreateInAStatusOtherThanDraftOrActiveFails()
        {
            // Running is refused at creation; Draft and Active are both created elsewhere in these
            // tests.
            var error = Assert.Throws<InvalidPluginExecutionException>(() => CreateSchedule(JobScheduleStatusReason.Running));
            Assert.Contains(MessageHelper.GetErrorMessage(ErrorMessageCode.CorrectScheduleStatusWhenCreateJobSchedule), error.Message);
        }

        /// <summary>
        /// Each row changes the valid schedule so certain rules break, and lists every message that
        /// must appear. A simple recurrence lacks both interval and unit, an events source lacks
        /// both a logical name and a query, and a URL with an empty id and no etc breaks the URL
        /// rule. An end one hour ahead is before the start a day ahead; a start three hours ago
        /// with a two-hour offset still lands one hour in the past.
        /// </summary>
        public static TheoryData<(string, object)[], ErrorMessageCode[]> BrokenRules => new TheoryData<(string, object)[], ErrorMessageCode[]>
        {
            { new (string, object)[] { ("lorvetro_startdate", null) }, new[] { ErrorMessageCode.JobScheduleFillStartDate } },
            { new (string, object)[] { ("lorvetro_type", Option(JobScheduleType.Recurrence)) }, new[] { ErrorMessageCode.JobScheduleFillRecurrenceType } },
            { new (string, object)[] { ("lorvetro_type", Option(JobScheduleType.Recurrence)), ("lorvetro_recurrencetype", Option(JobScheduleRecurrenceType.CronExpression)) },
                new[] { ErrorMessageCode.JobScheduleFillCronExpression } },
            { new (string, object)[] { ("lorvetro_type", Option(JobScheduleType.Recurrence)), ("lorvetro_recurrencetype", Option(JobScheduleRecurrenceType.Simple)) },
                new[] { ErrorMessageCode.JobScheduleFillInterval, ErrorMessageCode.JobScheduleFillIntervalUnit } },
            { new (string, object)[] { ("lorvetro_sourcetype", Option(JobScheduleSourceType.Rollup)) }, new[] { ErrorMessageCode.JobScheduleFillRollup } },
            { new (string, object)[] { ("lorvetro_entitydynamicurl", " ") }, new[] { ErrorMessageCode.JobScheduleFillDynamicUrl } },
            { new (string, object)[] { ("lorvetro_entitydynamicurl", "https://crm/main.aspx?id=" + Guid.Empty) }, new[] { ErrorMessageCode.JobScheduleDynamicUrlHasIdAndEtc } },
            { new (string, object)[] { ("lorvetro_sourcetype", Option(JobScheduleSourceType.Events)) },
                new[] { ErrorMessageCode.JobScheduleFillEntityLogicalName, ErrorMessageCode.JobScheduleFillQuery } },
            { new (string, object)[] { ("lorvetro_enddate", DateTime.Now.AddHours(1)) }, new[] { ErrorMessageCode.JobScheduleInCorrectEndTime } },
            { new (string, object)[] { ("lorvetro_startdate", DateTime.Now.AddHours(-1)) }, new[] { ErrorMessageCode.JobScheduleInCorrectStartTimeWithoutOffSet } },
            { new (string, object)[] { ("lorvetro_startdate", DateTime.Now.AddHours(-3)), ("lorvetro_offset", 2m), ("lorvetro_offsetunit", Option(JobScheduleOffSetUnit.Hour)) },
                new[] { ErrorMessageCode.JobScheduleInCorrectStartTimeWithOffSet } },
        };

        [Theory]
        [MemberData(nameof(BrokenRules))]
        public void EachGeneralRuleFailsWithItsMessage((string, object)[] changes, ErrorMessageCode[] codes)
        {
            // Created as Draft so the status rule passes and only the row's own rules can fail.
            var error = Assert.Throws<InvalidPluginExecutionException>(() => CreateSchedule(JobScheduleStatusReason.Draft, changes));
            // The exception joins the messages of all broken rules, so each expected one is
            // checked by containment.
            Assert.All(codes, code => Assert.Contains(MessageHelper.GetErrorMessage(code), error.Message));
        }

        [Fact]
        public void AllBrokenRulesOfARequestAreReportedTogether()
        {
            // Three rules break at once: the creation status, a rollup source with no rollup
            // query, and a start one hour ago with no offset; all three messages arrive in one
            // exception.
            var error = Assert.Throws<InvalidPluginExecutionException>(() => CreateSchedule(JobScheduleStatusReason.Running,
                ("lorvetro_sourcetype", Option(JobScheduleSourceType.Rollup)), ("lorvetro_startdate", DateTime.Now.AddHours(-1))));
            Assert.Contains(MessageHelper.GetErrorMessage(ErrorMessageCode.CorrectScheduleStatusWhenCreateJobSchedule), error.Message);
            Assert.Contains(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleFillRollup), error.Message);
            Assert.Contains(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleInCorrectStartTimeWithoutOffSet), error.Message);
            // The failed create stores no schedule.
            Assert.Empty(organization.RetrieveMultiple(new QueryExpression("lorvetro_jobschedule")).Entities);
        }

        [Fact]
        public void ScheduleFieldsChangeOnlyInDraftOrPause()
        {
            var draft = CreateSchedule(JobScheduleStatusReason.Draft);
            // A Draft schedule accepts field edits.
            Change(draft, ("lorvetro_croneexpression", "0 0 1 * * ?"));
            var active = CreateSchedule(JobScheduleStatusReason.Active);

            var error = Assert.Throws<InvalidPluginExecutionException>(() => Change(active, ("lorvetro_croneexpression", "0 0 2 * * ?")));
            Assert.Equal(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleEditableState), error.Message);
            // Moving to Pause in the same update does not help, while Draft to Active with an edit
            // below succeeds, so the status before the update decides whether fields may change.
            error = Assert.Throws<InvalidPluginExecutionException>(() => Change(active, ("lorvetro_croneexpression", "0 0 2 * * ?"), Status(JobScheduleStatusReason.Pause)));
            Assert.Equal(MessageHelper.GetErrorMessage(ErrorMessageCode.JobScheduleEditableState), error.Message);
            Change(draft, ("lorvetro_croneexpression", "0 0 3 * * ?"), Status(JobScheduleStatusReason.Active));
            Assert.Equal("0 0 3 * * ?", Saved(draft).GetAttributeValue<string>("lorvetro_croneexpression"));
        }

        /// <summary>
        /// Each row needs a field because of its type or source, and its status is one where edits
        /// are allowed; clearing that field must be judged by the null in the target, not by the
        /// old value in the pre-image.
        /// </summary>
        public static TheoryData<JobScheduleStatusReason, (string, object)[], string, ErrorMessageCode> ClearedFields => new TheoryData<JobScheduleStatusReason, (string, object)[], string, ErrorMessageCode>
        {
            { JobScheduleStatusReason.Draft, new (string, object)[] { ("lorvetro_type", Option(JobScheduleType.Recurrence)),
                ("lorvetro_recurrencetype", Option(JobScheduleRecurrenceType.CronExpression)), ("lorvetro_croneexpression", "0 0 1 * * ?") },
                "lorvetro_croneexpression", ErrorMessageCode.JobScheduleFillCronExpression },
            { JobScheduleStatusReason.Draft, new (string, object)[] { ("lorvetro_sourcetype", Option(JobScheduleSourceType.Rollup)),
                ("lorvetro_rollupquery", new EntityReference("goalrollupquery", Guid.NewGuid())) }, "lorvetro_rollupquery", ErrorMessageCode.JobScheduleFillRollup },
            { JobScheduleStatusReason.Pause, new (string, object)[] { ("lorvetro_type", Option(JobScheduleType.Recurrence)),
                ("lorvetro_recurrencetype", Option(JobScheduleRecurrenceType.Simple)), ("lorvetro_interval", 5), ("lorvetro_intervalunit", Option(JobScheduleIntervalUnit.Minute)) },
                "lorvetro_interval", ErrorMessageCode.JobScheduleFillInterval },
        };

        [Theory]
        [MemberData(nameof(ClearedFields))]
        public void AFieldClearedByAnUpdateIsReadAsCleared(JobScheduleStatusReason from, (string, object)[] fields, string cleared, ErrorMessageCode code)
        {
            // Created Active so it is sent, then reported into Draft or Pause with no request;
            // clearing the received list leaves only what the failing update would send.
            var schedule = CreateSchedule(JobScheduleStatusReason.Active, fields);
            Report(schedule, from);
            server.Received.Clear();

            var error = Assert.Throws<InvalidPluginExecutionException>(() => Change(schedule, (cleared, null)));
            Assert.Contains(MessageHelper.GetErrorMessage(code), error.Message);
            // The rule fails before any request goes out, and the stored field keeps its old
            // value.
            Assert.Empty(server.Received);
            Assert.NotNull(Saved(schedule)[cleared]);
        }

        [Theory]
        [InlineData(JobScheduleStatusReason.Active, JobScheduleStatusReason.Running, ErrorMessageCode.JobScheduleChangeActiveToRunning)]
        [InlineData(JobScheduleStatusReason.FailedToSend, JobScheduleStatusReason.Pause, ErrorMessageCode.JobScheduleChangeFailedToSendToOther)]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.FailedToSend, ErrorMessageCode.JobScheduleChangeOtherToFailedToSend)]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.Complete, ErrorMessageCode.JobScheduleChangeOtherToComplete)]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.PartiallyComplete, ErrorMessageCode.JobScheduleChangeOtherToPartiallyComplete)]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.Failed, ErrorMessageCode.JobScheduleChangeOtherToFailed)]
        public void ForbiddenTransitionsFail(JobScheduleStatusReason from, JobScheduleStatusReason to, ErrorMessageCode code)
        {
            // Report moves the schedule into the from status; the user's change to the forbidden
            // status is then refused and the stored status stays the reported one.
            var schedule = CreateSchedule(JobScheduleStatusReason.Draft);
            Report(schedule, from);

            var error = Assert.Throws<InvalidPluginExecutionException>(() => Change(schedule, Status(to)));
            Assert.Contains(MessageHelper.GetErrorMessage(code), error.Message);
            Assert.Equal((int)from, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void SingleEntityScheduleGetsItsEntityFromTheDynamicUrl()
        {
            var schedule = Saved(CreateSchedule(JobScheduleStatusReason.Draft));
            // An appid parameter before etc and id still yields the account id, so the id is found
            // by its parameter name rather than its position.
            var appLink = Saved(CreateSchedule(JobScheduleStatusReason.Draft,
                ("lorvetro_entitydynamicurl", $"https://crm/main.aspx?appid={Guid.NewGuid()}&etc=1&id={account.Id}&pagetype=entityrecord")));

            Assert.Equal(account.Id.ToString(), schedule.GetAttributeValue<string>("lorvetro_entityid"));
            Assert.Equal(account.Id.ToString(), appLink.GetAttributeValue<string>("lorvetro_entityid"));
            // The etc value 1 in the URL resolves to the account logical name, as asserted here.
            Assert.Equal("account", schedule.GetAttributeValue<string>("lorvetro_entitylogicalname"));
            // Draft schedules are checked and filled in but not sent.
            Assert.Empty(server.Received);
        }

        [Fact]
        public void ActiveScheduleIsSentOnCreateAndItsUserUpdatesAfter()
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            Report(schedule, JobScheduleStatusReason.Pause);
            Change(schedule, ("lorvetro_jobid", "J2"));

            // Create while Active sends Create; the reported Pause sends nothing; the user's jobid
            // edit while paused sends Update carrying the new JobId.
            Assert.Equal(new[] { "Create", "Update" }, server.Received.Select(r => r.Action));
            Assert.Equal(schedule.Id, server.Received[0].Schedule.GetProperty("Id").GetGuid());
            Assert.Equal("J2", server.Received[1].Schedule.GetProperty("JobId").GetString());
            Assert.Equal(account.Id.ToString(), server.Received[0].Schedule.GetProperty("SingleEntityId").GetString());
            // After the reported update isuser is stored as true again, so the next edit counts as
            // a user's.
            Assert.True(Saved(schedule).GetAttributeValue<bool>("lorvetro_isuser"));
        }

        [Theory]
        [InlineData(JobScheduleStatusReason.Draft, JobScheduleStatusReason.Active, "Create", "Scheduled")]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.Pause, "Pause", "Paused")]
        [InlineData(JobScheduleStatusReason.Running, JobScheduleStatusReason.Canceled, "Cancel", "Canceled")]
        [InlineData(JobScheduleStatusReason.FailedToSend, JobScheduleStatusReason.Canceled, "Cancel", "Canceled")]
        public void StatusChangesAreSent(JobScheduleStatusReason from, JobScheduleStatusReason to, string action, string state)
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            // Report reaches the from status without a request and the list is cleared, so exactly
            // one request, the one for the user's change, remains.
            Report(schedule, from);
            server.Received.Clear();

            // Draft to Active sends Create as a new schedule would; Pause and Cancel map to their
            // actions, and the server stores the resulting state name.
            Change(schedule, Status(to));

            Assert.Equal(action, server.Received.Single().Action);
            Assert.Equal(state, server.States[schedule.Id]);
            Assert.Equal((int)to, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void PausedScheduleIsResumed()
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            Report(schedule, JobScheduleStatusReason.Running);
            Change(schedule, Status(JobScheduleStatusReason.Pause));
            // Running after Pause sends Resume, and the server's state returns to Scheduled.
            Change(schedule, Status(JobScheduleStatusReason.Running));

            Assert.Equal(new[] { "Create", "Pause", "Resume" }, server.Received.Select(r => r.Action));
            Assert.Equal("Scheduled", server.States[schedule.Id]);
        }

        [Fact]
        public void EditedPausedScheduleStaysPausedAndIsResumed()
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            Report(schedule, JobScheduleStatusReason.Running);
            Change(schedule, Status(JobScheduleStatusReason.Pause));
            // An edit while paused sends Update but leaves the status at Pause, and the later
            // change to Running still sends Resume.
            Change(schedule, ("lorvetro_jobid", "J2"));
            Change(schedule, Status(JobScheduleStatusReason.Running));

            Assert.Equal(new[] { "Create", "Pause", "Update", "Resume" }, server.Received.Select(r => r.Action));
            Assert.Equal("Scheduled", server.States[schedule.Id]);
            Assert.Equal((int)JobScheduleStatusReason.Running, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void ScheduleTheSchedulerNeverReceivedIsCanceled()
        {
            var setting = organization.RetrieveMultiple(new QueryExpression("lorvetro_timesyssetting")).Entities.Single();
            // The first server is stopped before the create, so the schedule's Create never
            // arrives and it is stored as FailedToSend; pointing the setting at a fresh server and
            // canceling still sends Cancel, and the status becomes Canceled.
            server.Dispose();
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            using var scheduler = new TimeSysServer();
            organization.Update(new Entity(setting.LogicalName, setting.Id) { ["lorvetro_webserviceurl"] = scheduler.BaseAddress });

            Change(schedule, Status(JobScheduleStatusReason.Canceled));

            Assert.Equal("Cancel", scheduler.Received.Single().Action);
            Assert.Equal("Canceled", scheduler.States[schedule.Id]);
            Assert.Equal((int)JobScheduleStatusReason.Canceled, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
        }

        [Fact]
        public void DeleteOfAnActiveScheduleCancelsIt()
        {
            var draft = CreateSchedule(JobScheduleStatusReason.Draft);
            var active = CreateSchedule(JobScheduleStatusReason.Active);

            // Deleting the draft sends nothing; deleting the active schedule sends Cancel for its
            // id, after the Create from its creation.
            organization.Delete(draft.LogicalName, draft.Id);
            organization.Delete(active.LogicalName, active.Id);

            Assert.Equal(new[] { "Create", "Cancel" }, server.Received.Select(r => r.Action));
            Assert.Equal(active.Id, server.Received[1].Schedule.GetProperty("Id").GetGuid());
        }

        [Fact]
        public void UpdateNotMadeByAUserSendsNothingAndRestoresIsUser()
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            server.Received.Clear();

            // A reported status change sends nothing, and the plug-in sets isuser back to true in
            // the store.
            Report(schedule, JobScheduleStatusReason.Running);

            Assert.Empty(server.Received);
            Assert.True(Saved(schedule).GetAttributeValue<bool>("lorvetro_isuser"));
        }

        [Fact]
        public void WithoutATimeSysSettingTheOperationFails()
        {
            var setting = organization.RetrieveMultiple(new QueryExpression("lorvetro_timesyssetting")).Entities.Single();
            // With the only setting deleted, even a Draft create fails, with the fixed settings
            // message as the whole text.
            organization.Delete(setting.LogicalName, setting.Id);

            var error = Assert.Throws<InvalidPluginExecutionException>(() => CreateSchedule(JobScheduleStatusReason.Draft));
            Assert.Equal("یافت نشد timeSys تنظیمات ", error.Message);
        }

        private Entity JobError()
        {
            // Expects exactly one job error record, read with all its columns.
            return organization.RetrieveMultiple(new QueryExpression("lorvetro_joberror") { ColumnSet = new ColumnSet(true) }).Entities.Single();
        }

        [Fact]
        public void FailedSendRecordsAJobError()
        {
            // With the server stopped, the create does not throw: the schedule is stored as
            // FailedToSend and the stage-40 plug-in writes one job error linked to it, its message
            // starting with the FailedToSendRequest text and its title ending with the schedule's
            // title.
            server.Dispose();

            var schedule = CreateSchedule(JobScheduleStatusReason.Active);

            Assert.Equal((int)JobScheduleStatusReason.FailedToSend, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
            var jobError = JobError();
            Assert.StartsWith(MessageHelper.GetErrorMessage(ErrorMessageCode.FailedToSendRequest), jobError.GetAttributeValue<string>("lorvetro_errormessage"));
            Assert.Equal(schedule.Id, jobError.GetAttributeValue<EntityReference>("lorvetro_job").Id);
            Assert.EndsWith(" - Nightly", jobError.GetAttributeValue<string>("lorvetro_title"));
        }

        [Fact]
        public void RefusedSendRecordsTheSchedulersReason()
        {
            var schedule = CreateSchedule(JobScheduleStatusReason.Active);
            // The reported Pause sends nothing, so the server still holds the schedule as
            // scheduled; the user's Running then sends Resume, the server refuses it, the refusal
            // text goes into the job error and the status becomes FailedToSend.
            Report(schedule, JobScheduleStatusReason.Pause);

            Change(schedule, Status(JobScheduleStatusReason.Running));

            Assert.Equal((int)JobScheduleStatusReason.FailedToSend, Saved(schedule).GetAttributeValue<OptionSetValue>("statuscode").Value);
            Assert.Contains("is not paused", JobError().GetAttributeValue<string>("lorvetro_errormessage"));
        }
    }
}
