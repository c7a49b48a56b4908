/*
 * Routes a plug-in call to a handler. Subclasses add (stage, message, entity) tuples with handlers
 * to RegisteredEvents in their constructors. Execute builds a LocalPluginContext, finds the first
 * tuple whose three keys equal those of the execution context, and invokes its handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorvetro.smSys.Plugins.Helper;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins
{
    /// <summary>
    /// Base class for the plug-ins: runs the handler registered for the stage, message and entity of the execution context.
    /// </summary>
    public class PluginBase : IPlugin
    {
        private readonly Collection<Tuple<int, string, string, Action<LocalPluginContext>>> registeredEvents = new Collection<Tuple<int, string, string, Action<LocalPluginContext>>>();

        protected Collection<Tuple<int, string, string, Action<LocalPluginContext>>> RegisteredEvents
        {
            get { return registeredEvents; }
        }

        public void Execute(IServiceProvider serviceProvider)
        {
            var localContext = new LocalPluginContext(serviceProvider);
            var context = localContext.PluginExecutionContext;
            // Only the first match runs, so a second registration for the same stage, message and
            // entity is never reached; when nothing matches, the call does nothing.
            var entityAction = RegisteredEvents
                .Where(a => a.Item1 == context.Stage && a.Item2 == context.MessageName && a.Item3 == context.PrimaryEntityName)
                .Select(a => a.Item4)
                .FirstOrDefault();
            if (entityAction != null)
            {
                entityAction.Invoke(localContext);
            }
        }
    }
}
