/*
 * Tests the Silverlight form helpers by building a fake CRM page out of script objects and
 * installing it on HtmlPage.Window as its Xrm property. The helpers reach Xrm.Page through that
 * window, so every call sees the entity, context, ui and attributes this class lays out; tests
 * then add attributes or ui functions and call a helper. The last tests cover line wrapping of
 * user messages and which SOAP client an async state holds.
 */
using System;
using System.Linq;
using System.Windows.Browser;
using SilverCRMHelper;
using SilverCrmSoap.Helpers;
using TokenDisplay.Model;
using Xunit;

namespace Tests
{
    public class SilverlightHelperTests
    {
        /// <summary>
        /// One script object per attribute name; the page's getAttribute looks names up here, so an
        /// attribute a test sets becomes visible to the helpers.
        /// </summary>
        private readonly ScriptObject attributes = new ScriptObject();
        private readonly ScriptObject ui = new ScriptObject();
        /// <summary>
        /// Counts calls to the fake entity's save function.
        /// </summary>
        private int saves;

        /// <summary>Lays out a CRM form page: Xrm.Page with its data.entity, attributes, context and ui.</summary>
        public SilverlightHelperTests()
        {
            var entity = new ScriptObject();
            entity.SetProperty("getEntityName", new Func<object[], object>(args => "account"));
            // save returns the incremented counter, so a test can see how many times a helper
            // saved.
            entity.SetProperty("save", new Func<object[], object>(args => ++saves));
            var data = new ScriptObject();
            data.SetProperty("entity", entity);
            var context = new ScriptObject();
            context.SetProperty("getUserId", new Func<object[], object>(args => "{4B5E5C3A-1F7B-4A43-9D52-3C2A1B0E9F11}"));
            context.SetProperty("getServerUrl", new Func<object[], object>(args => "http://crm.local/Lorvetro/"));
            var page = new ScriptObject();
            page.SetProperty("data", data);
            page.SetProperty("context", context);
            page.SetProperty("ui", ui);
            page.SetProperty("getAttribute", new Func<object[], object>(args => attributes.GetProperty((string)args[0])));
            var xrm = new ScriptObject();
            xrm.SetProperty("Page", page);
            // Each test instance installs a fresh window, so one test's page does not carry into
            // the next.
            HtmlPage.Window = new HtmlWindow();
            HtmlPage.Window.SetProperty("Xrm", xrm);
        }

        private void SetAttribute(string name, object value)
        {
            var attribute = new ScriptObject();
            // The closure returns the value captured now; setting an attribute again replaces its
            // script object instead of changing it.
            attribute.SetProperty("getValue", new Func<object[], object>(args => value));
            attributes.SetProperty(name, attribute);
        }

        [Fact]
        public void GetLookupFromFormReadsTheFirstValue()
        {
            var lookup = new ScriptObject();
            lookup.SetProperty("id", "{0D6F1C55-9A2B-4E47-8C1D-2B3A4C5D6E7F}");
            lookup.SetProperty("name", "Pars Co");
            var values = new ScriptObject();
            // The lookup value is an array-like object keyed "0", and the helper reads that first
            // entry.
            values.SetProperty("0", lookup);
            SetAttribute("parentaccountid", values);
            SetAttribute("primarycontactid", null);

            var found = CRMFormHelper.getLookupFromForm("parentaccountid");
            Assert.Equal(new Guid("0D6F1C55-9A2B-4E47-8C1D-2B3A4C5D6E7F"), found.id);
            Assert.Equal("Pars Co", found.name);
            // An attribute whose value is null gives a lookup with an empty Guid, not a null
            // result.
            Assert.Equal(Guid.Empty, CRMFormHelper.getLookupFromForm("primarycontactid").id);
        }

        [Fact]
        public void FormHelpersReadTheFormAndSaveIt()
        {
            Assert.Equal("account", CRMFormHelper.getEntityName());
            Assert.Equal(new Guid("4B5E5C3A-1F7B-4A43-9D52-3C2A1B0E9F11"), CRMFormHelper.getUserId());
            CRMFormHelper.SaveForm();
            Assert.Equal(1, saves);
        }

        [Theory]
        [InlineData(1.0, CRMFormType.Create)]
        [InlineData(2.0, CRMFormType.Update)]
        [InlineData(3.0, CRMFormType.ReadOnly)]
        [InlineData(4.0, CRMFormType.Disabled)]
        [InlineData(6.0, CRMFormType.Undefined)]
        public void GetFormTypeMapsTheFormType(double formType, CRMFormType expected)
        {
            // The form type comes back from script as a double; 1 to 4 map to their named types
            // and 6 maps to Undefined.
            ui.SetProperty("getFormType", new Func<object[], object>(args => formType));
            Assert.Equal(expected, CRMFormHelper.getFormType());
        }

        [Fact]
        public void GetServerUrlDropsTheTrailingSlash()
        {
            Assert.Equal("http://crm.local/Lorvetro", ServerUtility.GetServerUrl());
            HtmlPage.Window = new HtmlWindow();
            // A window without an Xrm object gives an empty string instead of an exception.
            Assert.Equal(string.Empty, ServerUtility.GetServerUrl());
        }

        [Fact]
        public void WrapBreaksLinesAndKeepsATagWhole()
        {
            // With a width of 20, the tag from its opening bracket to its closing one stays on one
            // line even though that line is 23 characters long.
            var text = UserInformationMessage.Wrap("The record could not be saved because <b class='err'> the owner is missing", 20);

            // Skip(1) drops whatever comes before the first line break; the first kept line still
            // begins with a space.
            var lines = text.Split(Environment.NewLine).Skip(1).ToArray();
            Assert.Equal(new[] { " The record could", "not be saved", "because <b class='err'>", "the owner is", "missing" }, lines);
        }

        [Fact]
        public void SoapAsyncStateTakesThePageClientUnlessGivenOne()
        {
            // Both the (id, data) and the parameterless constructors fall back to the shared
            // SoapHelper.SoapClient, and only a client passed in replaces it.
            Assert.Same(SoapHelper.SoapClient, new SoapAsyncState("1", "data").Client);
            Assert.Same(SoapHelper.SoapClient, new SoapAsyncState().Client);
            var client = new SilverCrmSoap.Adapters.OrganizationServiceClient("http://other");
            Assert.Same(client, new SoapAsyncState(client, "2").Client);
        }
    }
}
