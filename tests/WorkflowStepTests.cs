/*
 * Tests several workflow activities by running each one through organization.RunActivity against
 * records created with the CrmTest helpers. Each test then checks one of three things: the
 * attributes saved on the target record, the returned output dictionary, or the type and message
 * of the thrown exception. For the custom-action tests, an action is built as a workflow record
 * whose XAML declares its inputs. A recording plugin is registered on the action's message so that
 * every invocation's input parameters can be inspected in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CrmStandIn;
using Lorvetro.Crm.Tools.PartyListMapperActivity;
using Lorvetro.Crm.Tools.ValidateField;
using Lorvetro.timeSys.Workflow.ExecuteOnPartyList;
using Lorvetro.timeSys.Workflow.GetParameterFromDynamicUrl;
using Lorvetro.timeSys.Workflow.GetRelatedJobSchedul;
using Microsoft.Xrm.Sdk;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Relies on the CrmTest base for the organization field and the CreateRecord, PartyList,
    /// Inputs and Saved helpers used throughout.
    /// </summary>
    public class WorkflowStepTests : CrmTest
    {
        [Fact]
        public void PartyListMapperWritesFirstPartyToLookupOfItsType()
        {
            var contact = CreateRecord("contact");
            // The contact comes first and an account second, yet the assertions below expect only
            // the contact lookup to be written and the account lookup to stay absent.
            var call = CreateRecord("phonecall", ("to", PartyList(contact, CreateRecord("account"))));

            var inputs = Inputs(("SourceAttributeFieldNameArgument", "to"),
                ("ContactFieldNameArgument", "lorvetro_contactid"), ("AccountFieldNameArgument", "lorvetro_accountid"),
                ("UserFieldNameArgument", "lorvetro_userid"), ("LeadFieldNameArgument", "lorvetro_leadid"));
            organization.RunActivity(new PartyListMapper(), call, inputs);

            var saved = Saved(call);
            Assert.Equal(contact.Id, saved.GetAttributeValue<EntityReference>("lorvetro_contactid").Id);
            Assert.False(saved.Contains("lorvetro_accountid"));

            // Two edge cases, an empty party list and a party carrying only an address with no
            // party reference, must each leave the contact lookup unset rather than fail.
            foreach (var parties in new[] { new EntityCollection(), new EntityCollection { Entities = { new Entity("activityparty") { ["addressused"] = "a@b.ir" } } } })
            {
                var email = CreateRecord("email", ("to", parties));
                organization.RunActivity(new PartyListMapper(), email, inputs);
                Assert.False(Saved(email).Contains("lorvetro_contactid"));
            }
        }

        [Fact]
        public void ValidationFieldFailsWithGivenMessageWhenTextDoesNotMatch()
        {
            var contact = CreateRecord("contact", ("emailaddress1", "not-an-address"));

            // xUnit's Assert.Throws matches the exact type, so the activity must throw a plain
            // Exception, and its message must be the caller's ErrorMessageText unchanged.
            var error = Assert.Throws<Exception>(() => organization.RunActivity(new ValidationField(), contact,
                Inputs(("FieldNameArgument", "emailaddress1"), ("RegularExpressionArgument", @"^\S+@\S+$"), ("ErrorMessageText", "ایمیل نامعتبر"))));
            Assert.Equal("ایمیل نامعتبر", error.Message);
        }

        [Fact]
        public void ValidationFieldPassesMatchingNumberAndRefusesOtherTypes()
        {
            // The integer 3 matches "^[0-9]$", so the number has to be turned into text before
            // matching; a value of 10 would fail this pattern.
            var contact = CreateRecord("contact", ("numberofchildren", 3), ("birthdate", new DateTime(1990, 1, 1)));

            organization.RunActivity(new ValidationField(), contact,
                Inputs(("FieldNameArgument", "numberofchildren"), ("RegularExpressionArgument", "^[0-9]$"), ("ErrorMessageText", "x")));
            // The pattern ".*" matches any text, so the refusal of the DateTime field can only
            // come from the type check, which has its own fixed message.
            var error = Assert.Throws<Exception>(() => organization.RunActivity(new ValidationField(), contact,
                Inputs(("FieldNameArgument", "birthdate"), ("RegularExpressionArgument", ".*"), ("ErrorMessageText", "x"))));
            Assert.Equal("فیلد مورد نظر باید رشته یا عدد باشد.", error.Message);
        }

        /// <summary>
        /// Cases cover one accepted code, the same code with its last digit changed, one digit
        /// short, a letter inside, and ten identical digits, which the test expects to be refused.
        /// </summary>
        [Theory]
        [InlineData("0499370899", true)]
        [InlineData("0499370898", false)]
        [InlineData("049937089", false)]
        [InlineData("04993708a9", false)]
        [InlineData("1111111111", false)]
        public void IsValidNationalCodeChecksTheCode(string code, bool valid)
        {
            var contact = CreateRecord("contact");
            var outputs = organization.RunActivity(new IsValidNationalCode(), contact, Inputs(("NationalCode", code)));
            // Outputs are keyed by output argument name; Validation must hold a bool, since
            // Assert.Equal compares it with the boolean case value.
            Assert.Equal(valid, outputs["Validation"]);
        }

        /// <summary>
        /// Eleven-digit ids; the rejected cases change the last digit, drop a digit, or include a
        /// letter.
        /// </summary>
        [Theory]
        [InlineData("10103089634", true)]
        [InlineData("10103089635", false)]
        [InlineData("14001234660", true)]
        [InlineData("1010308963", false)]
        [InlineData("1010308963a", false)]
        public void IsValidCompanyNationalIdChecksTheId(string id, bool valid)
        {
            var account = CreateRecord("account");
            var outputs = organization.RunActivity(new IsValidCompanyNationalId(), account, Inputs(("NationalId", id)));
            Assert.Equal(valid, outputs["Validation"]);
        }

        [Fact]
        public void GetEntityIdFromDynamicUrlReadsTheIdOrFails()
        {
            var account = CreateRecord("account");
            var id = Guid.NewGuid();

            var outputs = organization.RunActivity(new GetEntityIdFromDynamicUrl(), account,
                Inputs(("DynamicUrl", $"https://crm/main.aspx?etc=1&id={id}&pagetype=entityrecord")));
            Assert.Equal(id.ToString(), outputs["Guid"]);
            // The second URL puts another Guid in appid ahead of id, proving the activity reads
            // the id parameter by name instead of taking the first Guid it finds.
            outputs = organization.RunActivity(new GetEntityIdFromDynamicUrl(), account,
                Inputs(("DynamicUrl", $"https://crm/main.aspx?appid={Guid.NewGuid()}&etc=1&id={id}&pagetype=entityrecord")));
            Assert.Equal(id.ToString(), outputs["Guid"]);

            // A URL without id must raise InvalidPluginExecutionException specifically, carrying
            // this fixed message.
            var error = Assert.Throws<InvalidPluginExecutionException>(() => organization.RunActivity(new GetEntityIdFromDynamicUrl(), account,
                Inputs(("DynamicUrl", "https://crm/main.aspx?etc=1&pagetype=entityrecord"))));
            Assert.Equal("آدرس پویای وارد شده دارای پارامتر شناسه نیست", error.Message);
        }

        [Fact]
        public void GetLogicalNameFromDynamicUrlAsksTheMetadata()
        {
            var account = CreateRecord("account");
            // Registering the type code 10050 lets the metadata lookup map the etc value in the
            // URL back to this logical name.
            organization.RegisterEntity("lorvetro_jobschedule", 10050);

            var outputs = organization.RunActivity(new GetLogicalNameFromDynamicUrl(), account,
                Inputs(("DynamicUrl", $"https://crm/main.aspx?etc=10050&id={account.Id}")));
            Assert.Equal("lorvetro_jobschedule", outputs["LogicalName"]);

            // Without an etc parameter, the activity still returns a LogicalName output instead of
            // throwing.
            outputs = organization.RunActivity(new GetLogicalNameFromDynamicUrl(), account, Inputs(("DynamicUrl", $"https://crm/main.aspx?id={account.Id}")));
            Assert.Equal("", outputs["LogicalName"]);
        }

        [Fact]
        public void GetRelatedJobScheduleFindsTheScheduleOfTheRecord()
        {
            var account = CreateRecord("account");
            var other = CreateRecord("account");
            // The decoys share the record but not the job, or the job but not the record, so only
            // the third schedule matches both filters.
            CreateRecord("lorvetro_jobschedule", ("lorvetro_jobid", "J2"), ("lorvetro_entityid", account.Id.ToString()));
            CreateRecord("lorvetro_jobschedule", ("lorvetro_jobid", "J1"), ("lorvetro_entityid", other.Id.ToString()));
            var schedule = CreateRecord("lorvetro_jobschedule", ("lorvetro_jobid", "J1"), ("lorvetro_entityid", account.Id.ToString()));

            var outputs = organization.RunActivity(new GetRelatedJobScheduleForSingleEntity(), account, Inputs(("JobId", "J1")));
            Assert.Equal(schedule.Id, ((EntityReference)outputs["JobSchedule"]).Id);

            // An unknown job id gives a null JobSchedule output, not an exception.
            outputs = organization.RunActivity(new GetRelatedJobScheduleForSingleEntity(), account, Inputs(("JobId", "J3")));
            Assert.Null(outputs["JobSchedule"]);
        }

        [Fact]
        public void GetRelatedJobScheduleFailsOnTwoSchedules()
        {
            var account = CreateRecord("account");
            CreateRecord("lorvetro_jobschedule", ("lorvetro_jobid", "J1"), ("lorvetro_entityid", account.Id.ToString()));
            // Two schedules for the same job and record must make the activity fail rather than
            // pick one.
            CreateRecord("lorvetro_jobschedule", ("lorvetro_jobid", "J1"), ("lorvetro_entityid", account.Id.ToString()));

            var error = Assert.Throws<Exception>(() => organization.RunActivity(new GetRelatedJobScheduleForSingleEntity(), account, Inputs(("JobId", "J1"))));
            Assert.Contains("چندین جاب", error.Message);
        }

        /// <summary>
        /// string.Format fills {0} with the action's second input name. Any literal brace added to
        /// this template would need doubling. Target is typed to phonecall and the second input to
        /// contact.
        /// </summary>
        private const string ActionXaml = @"<Activity x:Class=""XrmWorkflow"" xmlns=""http://schemas.microsoft.com/netfx/2009/xaml/activities""
 xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" xmlns:mxs=""clr-namespace:Microsoft.Xrm.Sdk;assembly=Microsoft.Xrm.Sdk""
 xmlns:mxsw=""clr-namespace:Microsoft.Xrm.Sdk.Workflow;assembly=Microsoft.Xrm.Sdk.Workflow"">
  <x:Members>
    <x:Property Name=""Target"" Type=""InArgument(mxs:EntityReference)"">
      <x:Property.Attributes><mxsw:ArgumentEntityAttribute Value=""phonecall"" /></x:Property.Attributes>
    </x:Property>
    <x:Property Name=""{0}"" Type=""InArgument(mxs:EntityReference)"">
      <x:Property.Attributes><mxsw:ArgumentEntityAttribute Value=""contact"" /></x:Property.Attributes>
    </x:Property>
  </x:Members>
</Activity>";

        /// <summary>
        /// Keeps each call's InputParameters in arrival order, so tests can check the count, the
        /// order and the values passed to the action.
        /// </summary>
        private class RecordingPlugin : IPlugin
        {
            public List<ParameterCollection> Calls { get; } = new List<ParameterCollection>();

            public void Execute(IServiceProvider serviceProvider)
            {
                Calls.Add(((IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext))).InputParameters);
            }
        }

        private EntityReference CreateAction(string inputName)
        {
            var message = CreateRecord("sdkmessage", ("name", "new_NotifyParty"));
            // The workflow's uniquename and the sdkmessage name are the same, linking the action
            // definition to the message the plugin listens on.
            return CreateRecord("workflow", ("uniquename", "new_NotifyParty"), ("sdkmessageid", message), ("xaml", string.Format(ActionXaml, inputName)));
        }

        [Fact]
        public void ExecuteCustomActionRunsTheActionOncePerPartyOfItsType()
        {
            var plugin = new RecordingPlugin();
            organization.RegisterPlugin(plugin, "new_notifyparty", null, 40);
            var first = CreateRecord("contact");
            var second = CreateRecord("contact");
            // The account sits between the two contacts, so the activity must skip it and still
            // keep the contacts in list order.
            var call = CreateRecord("phonecall", ("to", PartyList(first, CreateRecord("account"), second)));

            organization.RunActivity(new ExecuteCustomActionOnPartyList(), call, Inputs(("PartyListName", "to"), ("ContactAction", CreateAction("ContactInput"))));

            // Assert.Equal on sequences checks order and length, so exactly two calls must happen,
            // first contact then second.
            Assert.Equal(new[] { first.Id, second.Id }, plugin.Calls.Select(c => ((EntityReference)c["ContactInput"]).Id));
            // Every call must pass the phonecall itself as Target, alongside the party in
            // ContactInput.
            Assert.All(plugin.Calls, c => Assert.Equal(call.Id, ((EntityReference)c["Target"]).Id));
        }

        [Fact]
        public void ExecuteCustomActionRefusesAnActionWithoutItsInput()
        {
            var call = CreateRecord("phonecall", ("to", PartyList(CreateRecord("contact"))));

            // The action declares SomethingElse instead of ContactInput; the activity must refuse
            // it, and its message must name the input it expected.
            var error = Assert.Throws<Exception>(() => organization.RunActivity(new ExecuteCustomActionOnPartyList(), call,
                Inputs(("PartyListName", "to"), ("ContactAction", CreateAction("SomethingElse")))));
            Assert.Contains("ContactInput", error.Message);
        }
    }
}
