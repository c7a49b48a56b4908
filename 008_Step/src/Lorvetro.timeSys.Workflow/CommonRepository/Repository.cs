/*
 * Reads single records through a Dynamics 365 organization service: the base class fetches one
 * named column of a record, and the derived class uses the inherited service to read an SDK
 * message record's name.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System;

namespace Lorvetro.timeSys.Workflow.ExecuteOnPartyList
{
    public class Repository
    {
        /// <summary>
        /// Protected so that derived repositories share the service passed to the constructor.
        /// </summary>
        protected IOrganizationService Service { get; set; }
        public Repository(IOrganizationService service)
        {
            Service = service;
        }
        public Entity GetPrimaryEntity(string partyListlogicalName, string primaryEntityName, Guid primaryEntityId)
        {
            try
            {
                // The column set holds only the given column, so the returned entity carries just
                // that attribute.
                return Service.Retrieve(primaryEntityName, primaryEntityId, new ColumnSet(partyListlogicalName));
            }
            catch (Exception ex)
            {
                // Only the original message text is kept, with no inner exception attached.
                throw new Exception("خطا در دریافت موجودی اصلی " + ex.Message);
            }
        }
    }
    public class SdkMessageRepository : Repository
    {
        public SdkMessageRepository(IOrganizationService service) : base(service) { }
        public string GetSdkMessageName(EntityReference sdkMessageReference , string actionName)
        {
            try
            {
                // GetAttributeValue returns null when the record has no name value.
                return Service.Retrieve(sdkMessageReference.LogicalName, sdkMessageReference.Id, new Microsoft.Xrm.Sdk.Query.ColumnSet("name")).GetAttributeValue<string>("name");
            }
            catch (Exception ex)
            {
                // actionName appears only in this error text.
                throw new Exception(" با خطا مواجه شده است " + $"Sdk Message Action : *{actionName}* " + " دریافت " +  ex.Message);
            }
        }
    }
}
