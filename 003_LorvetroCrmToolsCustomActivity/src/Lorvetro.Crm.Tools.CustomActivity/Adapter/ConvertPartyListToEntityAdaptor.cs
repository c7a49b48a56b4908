using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Linq;

namespace Lorvetro.Crm.Tools.CustomActivity.Adapter
{
    class ConvertPartyListToEntityAdaptor
    {
        public ConvertPartyListToEntityAdaptor()
        {
        }

        /// <summary>
        /// Retrieves the activity record of the given entity name by its activity id
        /// </summary>
        public Entity RetrieveActivityByNameAndId(OrganizationServiceContext context, string entityName, Guid activityId)
        {
            return context.CreateQuery(entityName).Where(e => (Guid)e["activityid"] == activityId).FirstOrDefault();
        }

        /// <summary>
        /// Retrieves the record of the given entity name by its primary id
        /// </summary>
        public Entity RetrieveEntityByNameAndId(OrganizationServiceContext context, string entityName, Guid entityId)
        {
            string primaryIdAttribute = entityName + "id";
            return context.CreateQuery(entityName).Where(e => (Guid)e[primaryIdAttribute] == entityId).FirstOrDefault();
        }
    }
}
