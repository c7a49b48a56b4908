/*
 * Reads values from the hosting page's script objects: a lookup attribute, the entity name, the
 * current user id and the form type, and can trigger a form save. Each getter starts from a
 * default (empty Guid, empty string or Undefined) and replaces it only when the script call
 * returns a non-null value. The class keeps no state between calls.
 */
using SilverCrmSoap.Helpers;
using System.Windows.Browser;
using SilverCrmSoap.Adapters;

namespace SilverCRMHelper
{
    public class CRMFormHelper
    {

        public static crmLookup getLookupFromForm(string attributeName)
        {
            crmLookup lk = new crmLookup();

            // Only the first element of the returned script object is read below; any further
            // entries are ignored.
            ScriptObject scValue = FormHelper.GetEntityValue<ScriptObject>(attributeName, null);
            if (scValue != null)
            {
                ScriptObject lkAux = (ScriptObject)scValue.GetProperty(0);

                // Both id and name must be present; otherwise lk keeps an empty Guid and a null
                // name.
                if (lkAux != null && lkAux.GetProperty("id") != null && lkAux.GetProperty("name") != null)
                {

                    // The Guid constructor throws a FormatException if the id text is not in a
                    // recognised Guid format.
                    lk.id = new System.Guid(lkAux.GetProperty("id").ToString());
                    lk.name = lkAux.GetProperty("name").ToString();

                }

            }
            else
            {
                // Gives the same id as the field default; name stays null.
                lk.id = System.Guid.Empty;
            }

            return lk;
        }
        public static string getEntityName()
        {
            string entityName = string.Empty;

            object res = XrmHelper.XrmPageDataEntity.Invoke("getEntityName");

            if (res != null)
            {
                entityName = res.ToString();
            }

            return entityName;
        }

        public static void SaveForm()
        {
            XrmHelper.XrmPageDataEntity.Invoke("save");
        }

        public static System.Guid getUserId()
        {
            System.Guid userId = System.Guid.Empty;

            object userRes = XrmHelper.Context.Invoke("getUserId");
            if (userRes != null)
            {
                // Throws if the returned text is not a parseable Guid, so a malformed user id
                // surfaces as an exception, not Guid.Empty.
                userId = new System.Guid(userRes.ToString());
            }

            return userId;
        }

        public static CRMFormType getFormType()
        {
            CRMFormType type = CRMFormType.Undefined;

            object ui = XrmHelper.XrmPage.GetProperty("ui");

            // Exact type test, so a ui value of any other type leaves the result Undefined.
            if (ui != null && ui.GetType() == typeof(ScriptObject))
            {
                var res = ((ScriptObject)ui).Invoke("getFormType");

                if (res != null)
                {
                    string intF = res.ToString();
                    // Matches on the text of the result, e.g. a returned 2 becomes "2" and maps to
                    // Update; any text outside "1" to "4" leaves Undefined.
                    switch (intF)
                    {
                        case "1":
                            type = CRMFormType.Create;
                            break;
                        case "2":
                            type = CRMFormType.Update;
                            break;
                        case "3":
                            type = CRMFormType.ReadOnly;
                            break;
                        case "4":
                            type = CRMFormType.Disabled;
                            break;
                    }



                }
            }

            return type;
        }

    }

    public enum CRMFormType { Undefined, Create, Update, ReadOnly, Disabled }

}
