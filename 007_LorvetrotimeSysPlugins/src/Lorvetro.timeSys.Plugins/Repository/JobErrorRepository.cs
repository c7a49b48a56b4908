/*
 * Gives the job error model a repository bound to the current plugin context. It adds no members,
 * so all data access comes from the PluginRepository base.
 */
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using PluginBase;

namespace Lorvetro.timeSys.Plugins.Repository {
    public class JobErrorRepository : PluginRepository<JobErrorEntity> {
        public JobErrorRepository (LocalPluginContext currentContext) : base(currentContext) {}
    }
}
