/*
 * Generic layer that converts the untyped records from EntityRepositoryBase into T.
 */
using Microsoft.Xrm.Sdk;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class EntityRepository<T> : EntityRepositoryBase where T : Entity
    {
        public EntityRepository(IOrganizationService currentService) : base(currentService)
        {
        }

        public T GetEntityById(EntityReference refrence)
        {
            // The base prefix is required: without it this overload would call itself and recurse
            // until the stack overflows.
            return base.GetEntityById(refrence).ToEntity<T>();
        }

        public T GetEntityById(EntityReference refrence, string[] columns)
        {
            return base.GetEntityById(refrence, columns).ToEntity<T>();
        }
    }
}
