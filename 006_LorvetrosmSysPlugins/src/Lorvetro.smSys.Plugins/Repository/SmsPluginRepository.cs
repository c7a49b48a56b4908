/*
 * Plugin-context repository bound to SmsEntity, turning the triggering SMS record and its images
 * into typed entities.
 */
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class SmsPluginRepository : PluginEntityRepository<SmsEntity>
    {
        public SmsPluginRepository(LocalPluginContext currentContext) : base(currentContext)
        {
        }
    }
}
