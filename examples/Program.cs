// The host's part: an in-memory CRM organization runs the solution's activities and plug-ins on a few records.
using System;
using System.Collections.Generic;
using CrmStandIn;
using Lorvetro.Crm.Reporting.Helper;
using Lorvetro.Crm.Tools.CustomActivity;
using Lorvetro.timeSys.Plugins;
using Lorvetro.timeSys.Plugins.timeSysWebApi;
using Lorvetro.Crm.Tools.ValidateField;
using Microsoft.Xrm.Sdk;
using SilverCRMHelper;
using System.Windows.Browser;

Console.OutputEncoding = System.Text.Encoding.UTF8;
Console.WriteLine("Report: 2024-03-20 is " + PersianTools.GetPersianDate(new DateTime(2024, 3, 20), PersianDateMode.Month) + "; 1250 is " + PersianTools.GetNumberInWord(1250));

var organization = new Organization();
var contact = new EntityReference("contact", organization.Create(new Entity("contact") { ["fullname"] = "Sara Ahmadi" }));

var outputs = organization.RunActivity(new IsValidNationalCode(), contact, new Dictionary<string, object> { ["NationalCode"] = "0499370899" });
Console.WriteLine("IsValidNationalCode(0499370899): " + outputs["Validation"]);

var party = new Entity("activityparty") { ["partyid"] = contact };
var call = new EntityReference("phonecall", organization.Create(new Entity("phonecall") { ["to"] = new EntityCollection { Entities = { party } } }));
outputs = organization.RunActivity(new ConvertPartyListToEntityActivity(), call, new Dictionary<string, object> { ["PartiListAttributeNameArgument"] = "to" });
Console.WriteLine("ConvertPartyListToEntity, Contact: " + ((EntityReference)outputs["ContactOutArgument"]).Id + " (the call's first party " + contact.Id + ")");

// A CRM form page as the browser hands it to a Silverlight control: Xrm.Page with its entity and context.
var entity = new ScriptObject();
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
HtmlPage.Window.SetProperty("Xrm", xrm);
Console.WriteLine("Form helper: entity " + CRMFormHelper.getEntityName() + " on server " + ServerUtility.GetServerUrl());

// timeSys: the job-schedule plug-ins registered as CRM runs them, sending to a scheduler on this machine.
using (var scheduler = new TimeSysServer())
{
    foreach (var message in new[] { "Create", "Update", "Delete" })
    {
        organization.RegisterPlugin(new JobScheduleValidationPlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
        organization.RegisterPlugin(new JobSchedulePlugin(null, null), message, "lorvetro_jobschedule", 20, "PreImage");
        organization.RegisterPlugin(new JobErrorCreationPlugin(null, null), message, "lorvetro_jobschedule", 40, "PreImage");
    }
    organization.Create(new Entity("lorvetro_timesyssetting") { ["lorvetro_webserviceurl"] = scheduler.BaseAddress });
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
    var (action, sent) = scheduler.Received[0];
    Console.WriteLine("timeSys received " + action + " of schedule " + scheduleId + " for " + sent.GetProperty("EntityLogicalName") + " " + sent.GetProperty("SingleEntityId") + ": " + scheduler.States[scheduleId]);
}
