// The host's part: an in-memory CRM organization runs the solution's activities and plug-ins on a few records.
using System;
using System.Collections.Generic;
using CrmStandIn;
using Lorvetro.Crm.Reporting.Helper;
using Lorvetro.Crm.Tools.CustomActivity;
using Lorvetro.smSys.Plugins;
using Lorvetro.timeSys.Plugins;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
using Lorvetro.Crm.Tools.ValidateField;
using Microsoft.Xrm.Sdk;
using SilverCRMHelper;
using System.Windows.Browser;

// Needed so that non-ASCII text from the Persian date and number helpers prints correctly on the
// console.
Console.OutputEncoding = System.Text.Encoding.UTF8;
Console.WriteLine("Report: 2024-03-20 is " + PersianTools.GetPersianDate(new DateTime(2024, 3, 20), PersianDateMode.Month) + "; 1250 is " + PersianTools.GetNumberInWord(1250));

var organization = new Organization();
// Create assigns and returns the new record's Guid. The reference built from it is the contact
// that every later section uses.
var contact = new EntityReference("contact", organization.Create(new Entity("contact") { ["fullname"] = "Sara Ahmadi" }));

// RunActivity runs the activity on the stored contact, with an Update context at stage 40. The
// input dictionary's keys must match the activity's argument names, and the returned outputs are
// keyed by its out-argument names.
var outputs = organization.RunActivity(new IsValidNationalCode(), contact, new Dictionary<string, object> { ["NationalCode"] = "0499370899" });
Console.WriteLine("IsValidNationalCode(0499370899): " + outputs["Validation"]);

var party = new Entity("activityparty") { ["partyid"] = contact };
// Because "to" is a collection of activityparty entities, Create stores each party as its own
// activityparty record with a new id and an activityid pointing back to the call.
var call = new EntityReference("phonecall", organization.Create(new Entity("phonecall") { ["to"] = new EntityCollection { Entities = { party } } }));
// The activity reads the party list named by the argument, here "to". The line below prints its
// ContactOutArgument beside the contact's id so the two can be compared.
outputs = organization.RunActivity(new ConvertPartyListToEntityActivity(), call, new Dictionary<string, object> { ["PartiListAttributeNameArgument"] = "to" });
Console.WriteLine("ConvertPartyListToEntity, Contact: " + ((EntityReference)outputs["ContactOutArgument"]).Id + " (the call's first party " + contact.Id + ")");

// A CRM form page as the browser hands it to a Silverlight control: Xrm.Page with its entity and context.
var entity = new ScriptObject();
// Script functions are given as Func<object[], object>, and their arguments are ignored here. The
// entity's getEntityName always answers "account".
entity.SetProperty("getEntityName", new Func<object[], object>(args => "account"));
var data = new ScriptObject();
data.SetProperty("entity", entity);
var context = new ScriptObject();
context.SetProperty("getServerUrl", new Func<object[], object>(args => "http://crm.local/Lorvetro/"));
var page = new ScriptObject();
page.SetProperty("data", data);
page.SetProperty("context", context);
var xrm = new ScriptObject();
xrm.SetProperty("Page", page);
// Putting Xrm on the window is what lets CRMFormHelper and ServerUtility find Xrm.Page and its
// context. It must therefore come before the WriteLine below.
HtmlPage.Window.SetProperty("Xrm", xrm);
Console.WriteLine("Form helper: entity " + CRMFormHelper.getEntityName() + " on server " + ServerUtility.GetServerUrl());

// timeSys: the job-schedule plug-ins registered as CRM runs them, sending to a scheduler on this machine.
using (var scheduler = new TimeSysServer())
{
    // All three plug-ins are registered for Create, Update and Delete. The organization runs steps
    // of one stage in registration order, so validation runs before JobSchedulePlugin at stage 20.
    // JobErrorCreationPlugin runs after both, at stage 40. A Create has no pre-image, so
    // "PreImage" is filled only on Update and Delete.
    foreach (var message in new[] { "Create", "Update", "Delete" })
    {
        organization.RegisterPlugin(new JobScheduleValidationPlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
        organization.RegisterPlugin(new JobSchedulePlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
        organization.RegisterPlugin(new JobErrorCreationPlugin(null, null), message, "lorvetro_jobschedule", 40, "PreImage");
    }
    // Created first, so the setting with the scheduler's address is already stored when the
    // schedule's Create steps run.
    organization.Create(new Entity("lorvetro_timesyssetting") { ["lorvetro_webserviceurl"] = scheduler.BaseAddress });
    // etc=2 in the URL is the type code that the organization gives to contact. Followed by the
    // contact's id, it names a single existing record as the schedule's source.
    var scheduleId = organization.Create(new Entity("lorvetro_jobschedule")
    {
        ["lorvetro_title"] = "Follow-up call",
        ["lorvetro_jobid"] = "FollowUp",
        ["lorvetro_type"] = new OptionSetValue((int)JobScheduleType.SingleRun),
        ["lorvetro_sourcetype"] = new OptionSetValue((int)JobScheduleSourceType.SingleEntity),
        ["lorvetro_entitydynamicurl"] = "https://crm.local/main.aspx?etc=2&id=" + contact.Id,
        ["lorvetro_startdate"] = DateTime.Now.AddDays(1),
        ["lorvetro_isuser"] = true,
        ["statuscode"] = new OptionSetValue((int)JobScheduleStatusReason.Active)
    });
    // The first request the scheduler received, split into its action name and the payload that
    // was sent. The next line reads EntityLogicalName and SingleEntityId from that payload.
    var (action, sent) = scheduler.Received[0];
    Console.WriteLine("timeSys received " + action + " of schedule " + scheduleId + " for " + sent.GetProperty("EntityLogicalName") + " " + sent.GetProperty("SingleEntityId") + ": " + scheduler.States[scheduleId]);
}

// smSys: an SMS from a user to the contact, sent through the smSys server on this machine.
using (var smSys = new SmSysServer())
{
    // Registered as an activity, so its primary id attribute is activityid and its from and to
    // party lists are stored as activityparty records.
    organization.RegisterEntity("lorvetro_sms", 10100, isActivity: true);
    // SmsPlugin runs on both Create and Update of an SMS, and gets the record before the change
    // under the pre-image name "lorvetro_sms". BulkSmsPlugin is registered for Update only.
    organization.RegisterPlugin(new SmsPlugin(null, null), "Create", "lorvetro_sms", 20, "lorvetro_sms");
    organization.RegisterPlugin(new SmsPlugin(null, null), "Update", "lorvetro_sms", 20, "lorvetro_sms");
    organization.RegisterPlugin(new BulkSmsPlugin(null, null), "Update", "lorvetro_bulksms", 20, "lorvetro_bulksms");
    var setting = new EntityReference("lorvetro_smsyssetting", organization.Create(new Entity("lorvetro_smsyssetting")
    {
        ["lorvetro_isdefault"] = true, ["lorvetro_smsysaddress"] = smSys.BaseAddress + "SmsCommandService.svc", ["lorvetro_maxmessagelength"] = 160,
        ["lorvetro_addcountrycode"] = true, ["lorvetro_countrycode"] = "98"
    }));
    // The server's credit is keyed by the setting's id as a string, so the setting record must
    // exist before this line.
    smSys.Credits[setting.Id.ToString()] = 100;
    var line = new EntityReference("lorvetro_smsline", organization.Create(new Entity("lorvetro_smsline") { ["lorvetro_number"] = "30001234", ["lorvetro_setting"] = setting }));
    // A local number with spaces. The setting above asks for country code 98 to be added, and the
    // recipient number printed below shows the result.
    organization.Update(new Entity("contact", contact.Id) { ["mobilephone"] = "0912 345 6789" });
    var sender = new EntityReference("systemuser", organization.Create(new Entity("systemuser") { ["fullname"] = "Ali Rezaei" }));
    var smsId = organization.Create(new Entity("lorvetro_sms")
    {
        ["from"] = new EntityCollection { Entities = { new Entity("activityparty") { ["partyid"] = sender } } },
        ["to"] = new EntityCollection { Entities = { new Entity("activityparty") { ["partyid"] = contact } } },
        ["lorvetro_message"] = "Your appointment is tomorrow at 10."
    });
    // Setting the trigger is an Update, so it runs the SmsPlugin step at stage 20 and, if one is
    // registered, at stage 40. Each gets the stored SMS as its pre-image.
    organization.Update(new Entity("lorvetro_sms", smsId) { ["lorvetro_triggersend"] = true });
    var sms = organization.Retrieve("lorvetro_sms", smsId, new Microsoft.Xrm.Sdk.Query.ColumnSet(true));
    Console.WriteLine("smSys: SMS to " + sms.GetAttributeValue<string>("lorvetro_recipientno") + " from " + sms.GetAttributeValue<string>("lorvetro_senderno")
        + ", status " + sms.GetAttributeValue<OptionSetValue>("statuscode").Value + ": " + sms.GetAttributeValue<string>("lorvetro_sendresult"));

    // A bulk SMS to a dynamic marketing list of contacts.
    var list = new EntityReference("list", organization.Create(new Entity("list") { ["membertype"] = 2, ["type"] = true, ["query"] = "<fetch><entity name='contact'/></fetch>" }));
    var bulkSmsId = organization.Create(new Entity("lorvetro_bulksms")
    {
        ["lorvetro_name"] = "Nowruz", ["lorvetro_message"] = "Happy Nowruz!", ["lorvetro_lineref"] = line, ["lorvetro_marketinglistref"] = list,
        ["ownerid"] = sender, ["statuscode"] = new OptionSetValue(276160000)
    });
    // As with the single SMS, this Update is what runs BulkSmsPlugin. The bulk record was created
    // with no plug-in step on Create.
    organization.Update(new Entity("lorvetro_bulksms", bulkSmsId) { ["lorvetro_triggersend"] = true });
    var bulkSms = organization.Retrieve("lorvetro_bulksms", bulkSmsId, new Microsoft.Xrm.Sdk.Query.ColumnSet(true));
    Console.WriteLine("smSys: bulk SMS status " + bulkSms.GetAttributeValue<OptionSetValue>("statuscode").Value + ": " + bulkSms.GetAttributeValue<string>("lorvetro_resultmessage"));
}
