/*
 * Service-based repository typed to BulkSmsEntity, inheriting typed retrieval plus update and
 * state changes.
 */
using Microsoft.Xrm.Sdk;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class BulkSmsRepository : EntityRepository<BulkSmsEntity>
    {
        public BulkSmsRepository(IOrganizationService currentService) : base(currentService)
        {
        }
    }
}
