using System.Linq;
using Lorvetro.timeSys.Plugins;
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace PluginBase
{
    /// <summary>
    /// Reads the entity of the running plug-in step and writes entities of its type.
    /// </summary>
    public class PluginRepository<T> where T : EntityWrapper, new()
    {
        protected LocalPluginContext context;
        protected IOrganizationService service;

        public PluginRepository(LocalPluginContext currentContext)
        {
            context = currentContext;
            service = currentContext.OrganizationService;
        }

        /// <summary>
        /// The request's Target as T, with the pre-image beside it.
        /// </summary>
        public T CreateInstance()
        {
            var target = (Entity)context.PluginExecutionContext.InputParameters[PluginResource.Target];
            var entity = target.ToEntity<T>();
            entity.PreImage = GetPreImage();
            return entity;
        }

        /// <summary>
        /// The record being deleted: its pre-image, else the record itself.
        /// </summary>
        public T GetDeleteEntity()
        {
            var target = (EntityReference)context.PluginExecutionContext.InputParameters[PluginResource.Target];
            var record = GetPreImage() ?? service.Retrieve(target.LogicalName, target.Id, new ColumnSet(true));
            var entity = record.ToEntity<T>();
            entity.PreImage = record;
            return entity;
        }

        public void Create(T entity)
        {
            entity.Id = service.Create(entity);
        }

        public string GetLogicalNameByEtc(int etc)
        {
            return CrmHelper.GetLogicalNameByEtc(etc, service);
        }

        private Entity GetPreImage()
        {
            return context.PluginExecutionContext.PreEntityImages.Values.FirstOrDefault();
        }
    }
}
