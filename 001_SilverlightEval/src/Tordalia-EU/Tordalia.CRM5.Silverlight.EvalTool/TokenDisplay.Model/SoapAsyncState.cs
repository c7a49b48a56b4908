/*
 * Packages an organization service client, an id and an optional payload into one object;
 * constructors without a client use SoapHelper.SoapClient, and those without an id generate a new
 * GUID string.
 */
using System;
using SilverCrmSoap.CrmSdk;
using SilverCrmSoap.Helpers;

namespace TokenDisplay.Model
{
    public class SoapAsyncState
    {
        public IOrganizationService Client { get; set; }
        /// <summary>
        /// Stays null unless a data-taking constructor sets it or it is assigned later.
        /// </summary>
        public object Data { get; set; }       
        public string Id { get; set; }

        public SoapAsyncState()
        {
            Client = SoapHelper.SoapClient;
            Id = Guid.NewGuid().ToString();
        }

        public SoapAsyncState(string id)
        {
            Client = SoapHelper.SoapClient;
            Id = id;
        }

        public SoapAsyncState(string id, object data)
        {
            Client = SoapHelper.SoapClient;
            Id = id;
            Data = data;
        }

        /// <summary>
        /// A null client is stored as given; the SoapHelper fallback applies only to constructors
        /// with no client parameter.
        /// </summary>
        public SoapAsyncState(IOrganizationService client)
        {
            Client = client;
            Id = Guid.NewGuid().ToString();
        }

        public SoapAsyncState(IOrganizationService client, string id)
        {
            Client = client;
            Id = id;
        }

        public SoapAsyncState(IOrganizationService client, string id, object data)
        {
            Client = client;
            Id = id;
            Data = data;
        }
    }
}
