/*
 * Service-based repository for SmsLineEntity, used by UserRepository to load a user's outgoing
 * line.
 */
using Microsoft.Xrm.Sdk;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class SmsLineRepository : EntityRepository<SmsLineEntity>
    {
        public SmsLineRepository(IOrganizationService currentService) : base(currentService)
        {
        }
    }
}
