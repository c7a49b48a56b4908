/*
 * Gives the job schedule model a repository bound to the current plugin context. It adds no
 * members of its own and relies entirely on the PluginRepository base.
 */
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Models;
using PluginBase;

namespace Lorvetro.timeSys.Plugins.Repository
{
    public class JobScheduleEntityRepository:PluginRepository<JobScheduleEntity>
    {
        public JobScheduleEntityRepository(LocalPluginContext currentContext) : base(currentContext)
        {
        }
    }
}
