/*
 * Holds one organization service per instance and runs plain retrieve, update and SetState calls
 * through it; the typed subclasses build on these.
 */
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class EntityRepositoryBase
    {
        protected IOrganizationService service;
        protected OrganizationServiceContext serviceContext;

        public EntityRepositoryBase(IOrganizationService currentService)
        {
            service = currentService;
            serviceContext = new OrganizationServiceContext(service);
        }

        public Entity GetEntityById(EntityReference refrence)
        {
            // ColumnSet(true) requests every column, which costs more than naming the columns; the
            // overload below limits the result to the named ones.
            var columns = new ColumnSet(true);
            return service.Retrieve(refrence.LogicalName, refrence.Id, columns);
        }

        public Entity GetEntityById(EntityReference refrence, string[] columns)
        {
            var cs = new ColumnSet(columns);
            return service.Retrieve(refrence.LogicalName, refrence.Id, cs);
        }

        public void UpdateEntity(Entity entity)
        {
            // Update sends only the attributes present on the entity passed in, so attributes left
            // out keep their stored values.
            service.Update(entity);
        }

        /// <summary>
        /// State and status travel in a single SetStateRequest, and the request fails if the status
        /// does not belong to the given state.
        /// </summary>
        public void SetState(EntityReference entityRef, OptionSetValue state, OptionSetValue status)
        {
            var request = new SetStateRequest()
            {
                EntityMoniker = entityRef,
                State = state,
                Status = status
            };
            service.Execute(request);
        }
    }
}
