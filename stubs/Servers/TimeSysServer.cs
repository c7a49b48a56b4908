// Stand-in for the timeSys scheduler's web API (the Quartz-based service that runs job schedules):
// a small HTTP server on 127.0.0.1 that takes the five schedule calls, keeps each schedule and its
// state, and refuses what a scheduler would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace CrmStandIn
{
    public class TimeSysServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public TimeSysServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            Task.Run(Serve);
        }

        public string BaseAddress { get; }

        /// <summary>The calls received, in order: the action and the schedule sent with it.</summary>
        public List<(string Action, JsonElement Schedule)> Received { get; } = new List<(string, JsonElement)>();

        /// <summary>Each schedule held, by id: Scheduled, Paused or Canceled.</summary>
        public Dictionary<Guid, string> States { get; } = new Dictionary<Guid, string>();

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var action = context.Request.Url.AbsolutePath.Substring(context.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
                var (status, answer) = Handle(action, body);
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private (int, string) Handle(string action, string body)
        {
            lock (this)
            {
                var schedule = JsonDocument.Parse(body).RootElement.Clone();
                var id = schedule.GetProperty("Id").GetGuid();
                Received.Add((action, schedule));
                States.TryGetValue(id, out var state);
                if (action != "Create" && state == null)
                {
                    return (404, "Schedule " + id + " is not held by the scheduler");
                }
                switch (action)
                {
                    case "Create":
                    case "Update":
                        States[id] = "Scheduled";
                        return (200, "OK");
                    case "Pause":
                        States[id] = "Paused";
                        return (200, "OK");
                    case "Resume":
                        if (state != "Paused")
                        {
                            return (409, "Schedule " + id + " is not paused");
                        }
                        States[id] = "Scheduled";
                        return (200, "OK");
                    case "Cancel":
                        States[id] = "Canceled";
                        return (200, "OK");
                    default:
                        return (404, "Unknown action " + action);
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
