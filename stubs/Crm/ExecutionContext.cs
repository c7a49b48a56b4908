// Stand-in for the CRM server's side of a plug-in or workflow run: the execution context that CRM
// hands a plug-in (IPluginExecutionContext) or a workflow activity (IWorkflowContext), the tracing
// service, and the service provider a plug-in's Execute receives.
using System;
using System.Collections.Generic;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Workflow;

namespace CrmStandIn
{
    public class ExecutionContext : IPluginExecutionContext, IWorkflowContext
    {
        public int Stage { get; set; }
        public IPluginExecutionContext ParentContext { get; set; }
        public int Mode { get; set; }
        public int IsolationMode { get; set; } = 2;
        public int Depth { get; set; } = 1;
        public string MessageName { get; set; }
        public string PrimaryEntityName { get; set; }
        public Guid? RequestId { get; set; } = Guid.NewGuid();
        public string SecondaryEntityName { get; set; } = "none";
        public ParameterCollection InputParameters { get; set; } = new ParameterCollection();
        public ParameterCollection OutputParameters { get; set; } = new ParameterCollection();
        public ParameterCollection SharedVariables { get; set; } = new ParameterCollection();
        public Guid UserId { get; set; }
        public Guid InitiatingUserId { get; set; }
        public Guid BusinessUnitId { get; set; }
        public Guid OrganizationId { get; set; }
        public string OrganizationName { get; set; } = "InMemory";
        public Guid PrimaryEntityId { get; set; }
        public EntityImageCollection PreEntityImages { get; set; } = new EntityImageCollection();
        public EntityImageCollection PostEntityImages { get; set; } = new EntityImageCollection();
        public EntityReference OwningExtension { get; set; }
        public Guid CorrelationId { get; set; } = Guid.NewGuid();
        public bool IsExecutingOffline { get; set; }
        public bool IsOfflinePlayback { get; set; }
        public bool IsInTransaction { get; set; }
        public Guid OperationId { get; set; } = Guid.NewGuid();
        public DateTime OperationCreatedOn { get; set; } = DateTime.UtcNow;
    }

    public class TracingService : ITracingService
    {
        /// <summary>
        /// Traced lines are only collected in this list, which the host can read. CRM instead
        /// writes them to its plug-in trace log.
        /// </summary>
        public List<string> Lines { get; } = new List<string>();

        public void Trace(string format, params object[] args)
        {
            Lines.Add(args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }

    /// <summary>What a plug-in's Execute(IServiceProvider) is handed.</summary>
    public class ServiceProvider : IServiceProvider
    {
        private readonly object[] services;

        public ServiceProvider(params object[] services)
        {
            this.services = services;
        }

        public object GetService(Type serviceType)
        {
            foreach (var service in services)
            {
                if (serviceType.IsInstanceOfType(service))
                {
                    return service;
                }
            }
            return null;
        }
    }
}
