/*
 * Runs each workflow activity against the in-memory organization and checks what it writes to
 * records or returns on its outputs. Each test lays out records with CreateRecord, calls
 * RunActivity with the activity, the record it runs on and a dictionary of named inputs, then
 * reads the result back with Saved or from the returned outputs. Some runs also pass a target
 * entity or pre-images, as an update would, to pin down which values an activity takes from them
 * and which from the stored record.
 */
using System.Linq;
using Lorvetro.Crm.Tools.CustomActivity;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using Xunit;

namespace Tests
{
    public class CustomActivityTests : CrmTest
    {
        [Fact]
        public void ConvertRecordToPartyListFillsThePartyList()
        {
            var account = CreateRecord("account");
            var contact = CreateRecord("contact");
            var lead = CreateRecord("lead");
            var user = CreateRecord("systemuser");
            var call = CreateRecord("phonecall", ("subject", "call"));

            organization.RunActivity(new ConvertRecordToPartyList(), call, Inputs(("PartiListAttributeNameArgument", "to"),
                ("AccountInputArgument", account), ("ContactInputArgument", contact), ("LeadInputArgument", lead), ("UserInputArgument", user)));

            var parties = Saved(call).GetAttributeValue<EntityCollection>("to").Entities.Select(p => p.GetAttributeValue<EntityReference>("partyid").Id);
            // The expected order is contact, account, lead, user, not the order the inputs are
            // listed in, so the activity's own append order is part of what this asserts.
            Assert.Equal(new[] { contact.Id, account.Id, lead.Id, user.Id }, parties);
        }

        [Fact]
        public void ConvertRecordToPartyListWithNoRecordLeavesTheRecord()
        {
            // The call starts with one contact on its to list; a run given only the attribute name
            // and no record inputs must leave that list as it was.
            var call = CreateRecord("phonecall", ("to", PartyList(CreateRecord("contact"))));
            var before = Saved(call).GetAttributeValue<EntityCollection>("to").Entities.Single().Id;

            organization.RunActivity(new ConvertRecordToPartyList(), call, Inputs(("PartiListAttributeNameArgument", "to")));

            // Single also fails if the run added a party to the list.
            Assert.Equal(before, Saved(call).GetAttributeValue<EntityCollection>("to").Entities.Single().Id);
        }

        [Fact]
        public void ConvertPartyListToEntityGivesTheFirstPartyOnItsOutput()
        {
            var lead = CreateRecord("lead");
            var call = CreateRecord("phonecall", ("to", PartyList(lead, CreateRecord("contact"))));

            var outputs = organization.RunActivity(new ConvertPartyListToEntityActivity(), call, Inputs(("PartiListAttributeNameArgument", "to")));

            // With a lead first and a contact second on the list, only the lead output is set and
            // the contact output stays null, so only the first party is read.
            Assert.Equal(lead.Id, ((EntityReference)outputs["LeadOutArgument"]).Id);
            Assert.Null(outputs["AccountOutArgument"]);
            Assert.Null(outputs["ContactOutArgument"]);
            Assert.Null(outputs["UserOutArgument"]);

            // A call with no to list at all gives null outputs rather than an error.
            outputs = organization.RunActivity(new ConvertPartyListToEntityActivity(), CreateRecord("phonecall"), Inputs(("PartiListAttributeNameArgument", "to")));
            Assert.Null(outputs["LeadOutArgument"]);
        }

        /// <summary>
        /// Counts the price list items of one price list, whatever their product.
        /// </summary>
        private int PriceListItems(EntityReference priceList)
        {
            return organization.RetrieveMultiple(new QueryByAttribute("productpricelevel") { Attributes = { "pricelevelid" }, Values = { priceList.Id } }).Entities.Count;
        }

        [Fact]
        public void CreatePriceListItemAddsTheProductOnce()
        {
            var priceList = CreateRecord("pricelevel");
            var product = CreateRecord("product");
            var unit = CreateRecord("uom");
            var otherList = CreateRecord("pricelevel");
            // An item for the same product on another list must not count as already present, so
            // the existence check has to include the price list.
            CreateRecord("productpricelevel", ("pricelevelid", otherList), ("productid", product));
            var inputs = Inputs(("PriceListArgument", priceList), ("ProductArgument", product), ("UnitArgument", unit));

            // Running twice with the same inputs still leaves exactly one item on this list, as
            // Single below asserts.
            organization.RunActivity(new CreatePriceListItemActivity(), product, inputs);
            organization.RunActivity(new CreatePriceListItemActivity(), product, inputs);

            var item = organization.RetrieveMultiple(new QueryByAttribute("productpricelevel") { Attributes = { "pricelevelid" }, Values = { priceList.Id }, ColumnSet = new ColumnSet(true) }).Entities.Single();
            Assert.Equal(product.Id, item.GetAttributeValue<EntityReference>("productid").Id);
            Assert.Equal(unit.Id, item.GetAttributeValue<EntityReference>("uomid").Id);
            // No input supplies these option values, so the activity sets them itself: 5 for
            // pricingmethodcode and 3 for quantitysellingcode.
            Assert.Equal(5, item.GetAttributeValue<OptionSetValue>("pricingmethodcode").Value);
            Assert.Equal(3, item.GetAttributeValue<OptionSetValue>("quantitysellingcode").Value);
        }

        [Fact]
        public void CreatePriceListItemAddsAProductMissingFromAListWithItems()
        {
            var priceList = CreateRecord("pricelevel");
            var product = CreateRecord("product");
            // The list already holds an item for another product, so a check on the list alone
            // would skip this product; the count must go from 1 to 2.
            CreateRecord("productpricelevel", ("pricelevelid", priceList), ("productid", CreateRecord("product")));

            organization.RunActivity(new CreatePriceListItemActivity(), product, Inputs(("PriceListArgument", priceList), ("ProductArgument", product), ("UnitArgument", CreateRecord("uom"))));

            Assert.Equal(2, PriceListItems(priceList));
        }

        [Fact]
        public void EntityConnectorSetsTheSourceValueOnMatchingRecords()
        {
            var account = CreateRecord("account", ("accountnumber", "A-1"), ("name", "Pars"));
            var matching = CreateRecord("contact", ("lorvetro_accountnumber", "A-1"));
            var other = CreateRecord("contact", ("lorvetro_accountnumber", "A-2"));

            // SearchConditionValue names the source attribute whose value is matched against the
            // target attribute given by SearchForTargetBy; only the contact holding A-1 gets the
            // account's name copied into TargetAttribute.
            organization.RunActivity(new EntityConnectorActivity(), account, Inputs(("TargetEntityName", "contact"), ("SearchForTargetBy", "lorvetro_accountnumber"),
                ("SearchConditionValue", "accountnumber"), ("SourceAttribute", "name"), ("TargetAttribute", "lorvetro_accountname")));

            Assert.Equal("Pars", Saved(matching).GetAttributeValue<string>("lorvetro_accountname"));
            // The non-matching contact never gets the attribute at all, not even as null.
            Assert.False(Saved(other).Contains("lorvetro_accountname"));
        }

        [Fact]
        public void EntityConnectorOnAnUpdateReadsTheUnchangedFieldsFromTheRecord()
        {
            var account = CreateRecord("account", ("accountnumber", "A-1"), ("name", "Pars"));
            var matching = CreateRecord("contact", ("lorvetro_accountnumber", "A-1"));
            var inputs = Inputs(("TargetEntityName", "contact"), ("SearchForTargetBy", "lorvetro_accountnumber"),
                ("SearchConditionValue", "accountnumber"), ("SourceAttribute", "name"), ("TargetAttribute", "lorvetro_accountname"));

            // The first target carries only accountnumber, so the name is read from the stored
            // account; the second carries a new name that is never saved to the account, and the
            // copied value is still the new one, so a target value wins over the stored one.
            organization.RunActivity(new EntityConnectorActivity(), account, inputs, new Entity("account", account.Id) { ["accountnumber"] = "A-1" });
            Assert.Equal("Pars", Saved(matching).GetAttributeValue<string>("lorvetro_accountname"));

            organization.RunActivity(new EntityConnectorActivity(), account, inputs, new Entity("account", account.Id) { ["name"] = "Pars Co" });
            Assert.Equal("Pars Co", Saved(matching).GetAttributeValue<string>("lorvetro_accountname"));
        }

        [Fact]
        public void EntityConnectorSearchesByIdOrLookupAndLinksTheRecord()
        {
            var contact = CreateRecord("contact");
            var account = CreateRecord("account", ("primarycontactid", contact));
            // The visit stores the account's Id as a plain value; with no SearchConditionValue
            // given, the search uses the running record's own Id.
            var byId = CreateRecord("lorvetro_visit", ("lorvetro_sourceid", account.Id));

            organization.RunActivity(new EntityConnectorActivity(), account, Inputs(("TargetEntityName", "lorvetro_visit"), ("SearchForTargetBy", "lorvetro_sourceid"),
                ("SourceAttribute", "accountid"), ("TargetAttribute", "lorvetro_accountid")));
            // Here the search value is the account's primarycontactid lookup, matched against the
            // contact's own id, and SourceAttribute accountid yields a reference to the account.
            organization.RunActivity(new EntityConnectorActivity(), account, Inputs(("TargetEntityName", "contact"), ("SearchForTargetBy", "contactid"),
                ("SearchConditionValue", "primarycontactid"), ("SourceAttribute", "accountid"), ("TargetAttribute", "parentcustomerid")));

            Assert.Equal(account.Id, Saved(byId).GetAttributeValue<EntityReference>("lorvetro_accountid").Id);
            Assert.Equal(account.Id, Saved(contact).GetAttributeValue<EntityReference>("parentcustomerid").Id);
        }

        [Fact]
        public void GetStateChangeValueReadsTargetElseThePreImage()
        {
            var account = CreateRecord("account");
            var activity = new GetStateChangeValueActivity();

            // When the target holds statuscode, its option value, 2, is output as a plain int.
            var outputs = organization.RunActivity(activity, account, target: new Entity("account", account.Id) { ["statuscode"] = new OptionSetValue(2) });
            Assert.Equal(2, outputs["NewStatusCode"]);

            // The pre-image is registered under the name PreBusinessEntity; with statuscode
            // missing from the target, the activity falls back to it and outputs 7.
            var preImages = new EntityImageCollection { { "PreBusinessEntity", new Entity("account", account.Id) { ["statuscode"] = new OptionSetValue(7) } } };
            outputs = organization.RunActivity(activity, account, target: new Entity("account", account.Id) { ["name"] = "x" }, preImages: preImages);
            Assert.Equal(7, outputs["NewStatusCode"]);
        }
    }
}
