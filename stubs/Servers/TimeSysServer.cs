// Stand-in for the timeSys scheduler's web API (the Quartz-based service that runs job schedules):
// a small HTTP server on 127.0.0.1 that takes the five schedule calls, keeps each schedule and its
// state, and refuses what a scheduler would.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;

namespace CrmStandIn
{
    public class TimeSysServer : LoopbackHttpServer
    {
        /// <summary>The calls received, in order: the action and the schedule sent with it.</summary>
        public List<(string Action, JsonElement Schedule)> Received { get; } = new List<(string, JsonElement)>();

        /// <summary>Each schedule held, by id: Scheduled, Paused or Canceled.</summary>
        public Dictionary<Guid, string> States { get; } = new Dictionary<Guid, string>();

        protected override (int Status, string ContentType, string Body) Handle(HttpListenerRequest request, string body)
        {
            var action = request.Url.AbsolutePath.Substring(request.Url.AbsolutePath.LastIndexOf('/') + 1);
            var schedule = JsonDocument.Parse(body).RootElement.Clone();
            var id = schedule.GetProperty("Id").GetGuid();
            Received.Add((action, schedule));
            States.TryGetValue(id, out var state);
            if (action != "Create" && action != "Cancel" && state == null)
            {
                return (404, "text/plain", "Schedule " + id + " is not held by the scheduler");
            }
            switch (action)
            {
                case "Create":
                    States[id] = "Scheduled";
                    return (200, "text/plain", "OK");
                case "Update":
                    return (200, "text/plain", "OK");
                case "Pause":
                    States[id] = "Paused";
                    return (200, "text/plain", "OK");
                case "Resume":
                    if (state != "Paused")
                    {
                        return (409, "text/plain", "Schedule " + id + " is not paused");
                    }
                    States[id] = "Scheduled";
                    return (200, "text/plain", "OK");
                case "Cancel":
                    States[id] = "Canceled";
                    return (200, "text/plain", "OK");
                default:
                    return (404, "text/plain", "Unknown action " + action);
            }
        }
    }
}
