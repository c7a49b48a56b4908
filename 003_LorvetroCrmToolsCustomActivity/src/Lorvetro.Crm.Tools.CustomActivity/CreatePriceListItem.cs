/*
 * Adds a product to a price list unless the list already has an item for that product. Execute
 * reads the price list, product and unit references and asks CreatePriceListItemAdaptor for every
 * productpricelevel on that price list. It then scans them for a matching product id. When none
 * matches, or the list has no items at all, it creates one productpricelevel linking the three
 * references with fixed option set values and a zero percentage. At most one record is created per
 * run.
 */
using System;
using System.Activities;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;

namespace Lorvetro.Crm.Tools.CustomActivity
{
    using Adapter;
    /// <summary>
    /// Custom workflow activity which creates a price list item for a product when the price list does not contain it yet
    /// </summary>
    public class CreatePriceListItemActivity : CodeActivity
    {
        /// <summary>
        /// Argument to read price List
        /// </summary>
        [Input("Price List")]
        [ReferenceTarget("pricelevel")]
        [RequiredArgument]
        public InArgument<EntityReference> PriceListArgument { get; set; }

        /// <summary>
        /// Argument to read product
        /// </summary>
        [Input("Product")]
        [ReferenceTarget("product")]
        [RequiredArgument]
        public InArgument<EntityReference> ProductArgument { get; set; }

        /// <summary>
        /// Argument to read product unit of measurement
        /// </summary>
        [RequiredArgument]
        [Input("Unit")]
        [ReferenceTarget("uom")]
        public InArgument<EntityReference> UnitArgument { get; set; }

        /// <summary>
        /// Executes the workflow activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        protected override void Execute(CodeActivityContext executionContext)
        {
            //Create the tracing service
            ITracingService tracingService = executionContext.GetExtension<ITracingService>();
            // Tracing is needed before any other step, so a missing tracing service stops the
            // activity at once.
            if (tracingService == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve tracing service.");
            }

            tracingService.Trace("Entered CreatePriceListItemActivity.Execute(), Activity Instance Id: {0}, Workflow Instance Id: {1}",
                executionContext.ActivityInstanceId,
                executionContext.WorkflowInstanceId);

            // Create the context
            IWorkflowContext workflowContext = executionContext.GetExtension<IWorkflowContext>();
            // The workflow context supplies the user identity for the service, so the activity
            // cannot continue without it.
            if (workflowContext == null)
            {
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");
            }
            tracingService.Trace("CreatePriceListItemActivity.Execute(), Correlation Id: {0}, Initiating User: {1}",
                workflowContext.CorrelationId,
                workflowContext.InitiatingUserId);

            IOrganizationServiceFactory serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            // The service runs as the context's UserId, and both the adaptor query and Create run
            // under that identity.
            IOrganizationService organizationService = serviceFactory.CreateOrganizationService(workflowContext.UserId);

            try
            {
                // The context is handed to the adaptor, whose LINQ query runs through it.
                OrganizationServiceContext Context = new OrganizationServiceContext(organizationService);

                //Reading the inputs
                EntityReference priceListEntityReference = PriceListArgument.Get(executionContext);
                EntityReference uomEntityReference = UnitArgument.Get(executionContext);
                // All three inputs are required arguments, and their ids are used directly below.
                EntityReference productEntityReference = ProductArgument.Get(executionContext);

                CreatePriceListItemAdaptor createPriceListItemAdaptor = new CreatePriceListItemAdaptor();
                // Fetches every item on the price list, and the loop below then filters them by
                // product in memory.
                List<Entity> priceListItems = createPriceListItemAdaptor.RetrievePriceListItemsByPriceListId(Context, priceListEntityReference.Id);

                // An empty list skips the scan and goes straight to creating the item in the else
                // branch.
                if (priceListItems.Count > 0)
                {
                    bool isExisted = false;
                    foreach (Entity priceListItem in priceListItems)
                    {
                        // The Contains check guards against items without a product, where
                        // GetAttributeValue would return null and reading Id would throw. Only the
                        // product id is compared, so an existing item with a different unit still
                        // counts as a match.
                        if (priceListItem.Contains("productid") && priceListItem.GetAttributeValue<EntityReference>("productid").Id == productEntityReference.Id)
                        {
                            // The loop keeps running after a match, but the flag only ever changes
                            // from false to true, so the result is the same.
                            isExisted = true;
                        }
                    }
                    // Example: a list holding items for products A and B, given product C, reaches
                    // this branch and gains an item for C.
                    if (!isExisted)
                    {
                        // The new item links product, unit and price list, each copied into a new
                        // EntityReference from the inputs.
                        Entity EntityToCreate = new Entity("productpricelevel");
                        EntityToCreate.Attributes["uomid"] = new EntityReference()
                        {
                            Id = uomEntityReference.Id,
                            LogicalName = uomEntityReference.LogicalName
                        };
                        EntityToCreate.Attributes["productid"] = new EntityReference()
                        {
                            Id = productEntityReference.Id,
                            LogicalName = productEntityReference.LogicalName
                        };
                        EntityToCreate.Attributes["pricelevelid"] = new EntityReference()
                        {
                            Id = priceListEntityReference.Id,
                            LogicalName = priceListEntityReference.LogicalName
                        };
                        // These option set codes and the zero percentage are set on every created
                        // item and match the values in the else branch, so a change must be made
                        // in both places.
                        EntityToCreate.Attributes["quantitysellingcode"] = new OptionSetValue(3);
                        EntityToCreate.Attributes["pricingmethodcode"] = new OptionSetValue(5);
                        EntityToCreate.Attributes["percentage"] = (Decimal)0;
                        EntityToCreate.Attributes["roundingpolicycode"] = new OptionSetValue(1);
                        // Create adds a single record, and a service fault here is caught below,
                        // traced and rethrown.
                        organizationService.Create(EntityToCreate);
                    }
                }
                else
                {
                    // This builds the same record as the branch above, for a price list that has
                    // no items yet.
                    Entity EntityToCreate = new Entity("productpricelevel");
                    EntityToCreate.Attributes["uomid"] = new EntityReference()
                    {
                        Id = uomEntityReference.Id,
                        LogicalName = uomEntityReference.LogicalName
                    };
                    EntityToCreate.Attributes["productid"] = new EntityReference()
                    {
                        Id = productEntityReference.Id,
                        LogicalName = productEntityReference.LogicalName
                    };
                    EntityToCreate.Attributes["pricelevelid"] = new EntityReference()
                    {
                        Id = priceListEntityReference.Id,
                        LogicalName = priceListEntityReference.LogicalName
                    };
                    EntityToCreate.Attributes["quantitysellingcode"] = new OptionSetValue(3);
                    EntityToCreate.Attributes["pricingmethodcode"] = new OptionSetValue(5);
                    EntityToCreate.Attributes["percentage"] = (Decimal)0;
                    EntityToCreate.Attributes["roundingpolicycode"] = new OptionSetValue(1);
                    organizationService.Create(EntityToCreate);
                }
            }
            catch (FaultException<OrganizationServiceFault> e)
            {
                // Only organization service faults are traced; the bare throw keeps the original
                // stack trace, and other exception types pass through untraced.
                tracingService.Trace("Exception: {0}", e.ToString());
                // Handle the exception.
                throw;
            }

            // This line runs only when Execute finishes without an exception, whether or not a
            // record was created.
            tracingService.Trace("Exiting CreatePriceListItemActivity.Execute(), Correlation Id: {0}", workflowContext.CorrelationId);
        }
    }
}
