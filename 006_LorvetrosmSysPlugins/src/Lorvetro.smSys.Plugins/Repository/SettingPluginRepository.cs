/*
 * Plugin-context repository bound to SettingEntity, giving the triggering setting record with any
 * pre- and post-images.
 */
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class SettingPluginRepository : PluginEntityRepository<SettingEntity>
    {
        public SettingPluginRepository(LocalPluginContext currentContext) : base(currentContext)
        {
        }
    }
}
