/*
 * Queries the productpricelevel records whose pricelevelid matches a price list id through the
 * LINQ provider of an OrganizationServiceContext and returns them as a list.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorvetro.Crm.Tools.CustomActivity.Adapter
{
    class CreatePriceListItemAdaptor
    {
        public CreatePriceListItemAdaptor()
        {
        }

        /// <summary>
        /// Retrieves the price list items (productpricelevel) of a price list
        /// </summary>
        public List<Entity> RetrievePriceListItemsByPriceListId(OrganizationServiceContext context, Guid priceListId)
        {
            // ToList runs the query at once, so a price list with no items yields an empty list.
            return context.CreateQuery("productpricelevel").Where(e => e.GetAttributeValue<EntityReference>("pricelevelid").Id == priceListId).ToList();
        }
    }
}
