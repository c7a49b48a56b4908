/*
 * Binds the plugin-context repository to BulkSmsEntity, so CreateInstance yields the triggering
 * bulk SMS record together with its images.
 */
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class BulkSmsPluginRepository : PluginEntityRepository<BulkSmsEntity>
    {
        public BulkSmsPluginRepository(LocalPluginContext currentContext) : base(currentContext)
        {
        }
    }
}
