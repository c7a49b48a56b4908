/*
 * Dispatches plug-in calls with tracing and an optional entity wildcard. Execute builds a
 * LocalPluginContext and traces entry. It then runs the first handler whose stage and message
 * match and whose entity is blank or equal to the primary entity. It traces exit in a finally
 * block, so the exit line is written even when the handler throws. LocalPluginContext also exposes
 * the tracing service through a Trace method.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.timeSys.Plugins
{
    /// <summary>
    /// Base class for the plug-ins: runs the handler registered for the stage, message and entity of the execution context.
    /// </summary>
    public class PluginBase : IPlugin
    {
        private readonly Collection<Tuple<int, string, string, Action<LocalPluginContext>>> registeredEvents = new Collection<Tuple<int, string, string, Action<LocalPluginContext>>>();

        /// <summary>
        /// Subclasses pass their own type; only its name is kept, for the entry and exit trace
        /// lines.
        /// </summary>
        internal PluginBase(Type childClassName)
        {
            ChildClassName = childClassName.ToString();
        }

        protected string ChildClassName { get; private set; }

        /// <summary>
        /// The events the plug-in handles: stage, message, entity logical name and the handler.
        /// </summary>
        protected Collection<Tuple<int, string, string, Action<LocalPluginContext>>> RegisteredEvents
        {
            get { return registeredEvents; }
        }

        public void Execute(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException("serviceProvider");
            }

            var localContext = new LocalPluginContext(serviceProvider);
            localContext.Trace(string.Format(CultureInfo.InvariantCulture, "Entered {0}.Execute()", ChildClassName));
            try
            {
                var context = localContext.PluginExecutionContext;
                // A null or whitespace entity in a registration matches every entity for that
                // stage and message. When a wildcard and a specific entry both match, registration
                // order decides, because only the first one runs.
                var entityAction = RegisteredEvents
                    .Where(a => a.Item1 == context.Stage && a.Item2 == context.MessageName && (string.IsNullOrWhiteSpace(a.Item3) || a.Item3 == context.PrimaryEntityName))
                    .Select(a => a.Item4)
                    .FirstOrDefault();
                if (entityAction != null)
                {
                    entityAction.Invoke(localContext);
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                // Only organization service faults are traced here, and they are rethrown
                // unchanged. Other exceptions pass without this line, though the finally block
                // still traces the exit.
                localContext.Trace(string.Format(CultureInfo.InvariantCulture, "Exception: {0}", e));
                throw;
            }
            finally
            {
                localContext.Trace(string.Format(CultureInfo.InvariantCulture, "Exiting {0}.Execute()", ChildClassName));
            }
        }
    }

    /// <summary>
    /// What a plug-in handler works with: the execution context, the organization service and the tracing service.
    /// </summary>
    public class LocalPluginContext
    {
        public LocalPluginContext(IServiceProvider serviceProvider)
        {
            PluginExecutionContext = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));
            // If the provider returns no tracing service, Trace does nothing, so callers need not
            // check for it.
            TracingService = (ITracingService)serviceProvider.GetService(typeof(ITracingService));
            var factory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
            OrganizationService = factory.CreateOrganizationService(PluginExecutionContext.UserId);
        }

        public IPluginExecutionContext PluginExecutionContext { get; private set; }

        public IOrganizationService OrganizationService { get; private set; }

        public ITracingService TracingService { get; private set; }

        public void Trace(string message)
        {
            // Null, empty and whitespace-only messages are dropped.
            if (TracingService != null && !string.IsNullOrWhiteSpace(message))
            {
                TracingService.Trace(message);
            }
        }
    }
}
