/*
 * Builds typed entities from the running plugin's execution context. The Target input parameter
 * becomes a T, and any pre- and post-images registered under the primary entity's logical name are
 * attached to it. GetEntityById instead fetches a stored record through the context's organization
 * service.
 */
using Lorvetro.smSys.Plugins.Helper;
using Lorvetro.smSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System.Linq;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class PluginEntityRepository<T> where T : EntityWrapper<T>
    {
        protected LocalPluginContext context;

        public PluginEntityRepository(LocalPluginContext currentContext)
        {
            context = currentContext;
        }

        public T CreateInstance()
        {
            // The result stays null when there is no Target or when Target is not an Entity, such
            // as an EntityReference target, so callers must check it.
            T entity = null;
            if (context.PluginExecutionContext.InputParameters.Contains(PluginResource.Target) && context.PluginExecutionContext.InputParameters[PluginResource.Target] is Entity)
            {
                var targetEntity = (Entity)context.PluginExecutionContext.InputParameters[PluginResource.Target];
                var preImage = CreatePreImageInstance();
                var postImage = CreatePostImageInstance();

                entity = targetEntity.ToEntity<T>();
                // After conversion, the logical name is set to the plugin's primary entity name.
                entity.LogicalName = context.PluginExecutionContext.PrimaryEntityName;

                // Images are optional; when none is registered, the matching image property is
                // left unset.
                if (preImage != null)
                {
                    entity.EntityPreImage = preImage.ToEntity<T>();
                }
                if (postImage != null)
                {
                    entity.EntityPostImage = postImage.ToEntity<T>();
                }
            }
            return entity;
        }

        public T GetEntityById(EntityReference refrence)
        {
            var columns = new ColumnSet(true);
            // All columns are retrieved, and the Retrieve call fails if no record has that id.
            return context.OrganizationService.Retrieve(refrence.LogicalName, refrence.Id, columns).ToEntity<T>();
        }

        private Entity CreatePreImageInstance()
        {
            Entity preImage = null;
            var postImageEntityName = context.PluginExecutionContext.PrimaryEntityName;
            // The image is looked up with the primary entity's logical name as its key, so a step
            // whose image uses a different alias gets no image here.
            if (context.PluginExecutionContext.PreEntityImages.Contains(postImageEntityName) && context.PluginExecutionContext.PreEntityImages[postImageEntityName] != null)
            {
                preImage = context.PluginExecutionContext.PreEntityImages[postImageEntityName];
            }
            return preImage;
        }

        private Entity CreatePostImageInstance()
        {
            Entity postImage = null;
            var postImageEntityName = context.PluginExecutionContext.PrimaryEntityName;
            // The post-image follows the same key rule as the pre-image.
            if (context.PluginExecutionContext.PostEntityImages.Contains(postImageEntityName) && context.PluginExecutionContext.PostEntityImages[postImageEntityName] != null)
            {
                postImage = context.PluginExecutionContext.PostEntityImages[postImageEntityName];
            }
            return postImage;
        }
    }
}
