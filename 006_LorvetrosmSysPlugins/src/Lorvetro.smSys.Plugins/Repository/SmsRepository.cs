/*
 * Service-based repository typed to SmsEntity, with typed retrieval, update and state changes.
 */
using Microsoft.Xrm.Sdk;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    internal class SmsRepository : EntityRepository<SmsEntity>
    {
        public SmsRepository(IOrganizationService currentService) : base(currentService)
        {
        }
    }
}
