/*
 * Wraps the service provider that the platform passes to a plug-in, taking the execution context
 * and an organization service once so that handlers get both through one object.
 */
using System;
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Helper
{
    /// <summary>
    /// What a plug-in handler works with: the execution context and the organization service.
    /// </summary>
    public class LocalPluginContext
    {
        public LocalPluginContext(IServiceProvider serviceProvider)
        {
            PluginExecutionContext = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));
            var factory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
            // The service acts as the context's UserId, so handler calls run with that user's
            // privileges.
            OrganizationService = factory.CreateOrganizationService(PluginExecutionContext.UserId);
        }

        public IPluginExecutionContext PluginExecutionContext { get; private set; }

        public IOrganizationService OrganizationService { get; private set; }
    }
}
