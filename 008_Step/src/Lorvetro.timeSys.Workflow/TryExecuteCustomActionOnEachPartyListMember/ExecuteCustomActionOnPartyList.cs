/*
 * Runs chosen custom actions once for each member of a party list on the workflow's primary
 * record, picking the action by the member's entity type. ExecuteCustomActionOnPartyList reads the
 * primary record together with the named party list. CustomActionValidation then loads each
 * supplied action through ActionRepository and checks its XAML for an entity reference input of
 * that type plus a Target input typed as the primary entity. Every supplied action is checked
 * before any of them runs, and a failed check throws with all collected messages. After
 * validation, each action's message name is resolved and one request is sent per matching party
 * member, with Target set to the primary record.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Workflow;
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;

namespace Lorvetro.timeSys.Workflow.ExecuteOnPartyList
{
    public class ActionRepository : Repository
    {
        public ActionRepository(IOrganizationService service) : base(service) { }
        /// <summary>
        /// actionName only labels the error message. The record is read by the reference alone,
        /// fetching the message id, the XAML that declares the action's parameters, and the unique
        /// name.
        /// </summary>
        public Entity GetAction(EntityReference actionReference, string actionName)
        {
            try
            {
                return Service.Retrieve(actionReference.LogicalName, actionReference.Id, new Microsoft.Xrm.Sdk.Query.ColumnSet("sdkmessageid", "xaml", "uniquename"));
            }
            catch (Exception ex)
            {
                throw new Exception(" با خطا موجه شده است." + $" {actionName} " + " دریافت اکشن " + ex.Message);
            }
        }

        /// <summary>
        /// Resolves the name the action is called by, from its sdkmessageid reference and its
        /// unique name, through SdkMessageRepository on the same service.
        /// </summary>
        public string GetCustomActionFull(Entity action)
        {
            var messageInst = action.GetAttributeValue<EntityReference>("sdkmessageid");
            var repo = new SdkMessageRepository(Service);
            return repo.GetSdkMessageName(messageInst, action.GetAttributeValue<string>("uniquename"));
        }

    }
    public class CustomActionValidation
    {
        private IOrganizationService Service { get; set; }
        public CustomActionValidation(IOrganizationService service)
        {
            Service = service;
        }

        /// <summary>
        /// Each non-null reference goes through the same steps: load the action, validate its
        /// type-specific input and its Target, then store it under the logical name its party
        /// members will carry (facility maps to equipment). A failed check does not stop the loop.
        /// It clears allActionsValid and appends text to sb, so the single exception at the end
        /// reports every bad action. Null references are skipped, so passing none returns an empty
        /// dictionary.
        /// </summary>
        public Dictionary<string, Entity> CheckActionValidation(Entity primaryEntity
            , EntityReference accountActionEntityRef
            , EntityReference contactActionEntityRef
            , EntityReference leadActionEntityRef
            , EntityReference userActionEntityRef
            , EntityReference facilityActionEntityRef)
        {
            Dictionary<string, Entity> validatedActions = new Dictionary<string, Entity>();
            var actionRepo = new ActionRepository(Service);
            var sb = new System.Text.StringBuilder();
            bool allActionsValid = true;
            if (accountActionEntityRef != null)
            {
                Entity action = actionRepo.GetAction(accountActionEntityRef, "AccountInput");

                // Both checks reuse this node list, so each action's XAML is parsed only once.
                var nodeList = GetNodeList(action);
                var accountInputFlag = ValidateCustomActionInputParameter(nodeList, "AccountInput", "account", sb, action);
                var targetInputFlag = ValidateCustomActionInputParameter(nodeList, "Target", primaryEntity.LogicalName, sb, action);
                if (!accountInputFlag || !targetInputFlag)
                    allActionsValid = false;
                // The action is stored even when its checks failed, and the final flag decides
                // whether the dictionary is returned at all.
                validatedActions.Add("account", action);
            }

            if (contactActionEntityRef != null)
            {
                Entity action = actionRepo.GetAction(contactActionEntityRef, "ContactInput");
                var nodeList = GetNodeList(action);
                var contactInputFlag = ValidateCustomActionInputParameter(nodeList, "ContactInput", "contact", sb, action);
                var targetInputFlag = ValidateCustomActionInputParameter(nodeList, "Target", primaryEntity.LogicalName, sb, action);
                if (!contactInputFlag || !targetInputFlag)
                    allActionsValid = false;
                validatedActions.Add("contact", action);
            }

            if (userActionEntityRef != null)
            {
                Entity action = actionRepo.GetAction(userActionEntityRef, "UserInput");

                var nodeList = GetNodeList(action);
                var userInputFlag = ValidateCustomActionInputParameter(nodeList, "UserInput", "systemuser", sb, action);
                var targetInputFlag = ValidateCustomActionInputParameter(nodeList, "Target", primaryEntity.LogicalName, sb, action);
                if (!userInputFlag || !targetInputFlag)
                    allActionsValid = false;
                validatedActions.Add("systemuser", action);
            }

            if (leadActionEntityRef != null)
            {
                Entity action = actionRepo.GetAction(leadActionEntityRef, "LeadInput");

                var nodeList = GetNodeList(action);
                var leadInputFlag = ValidateCustomActionInputParameter(nodeList, "LeadInput", "lead", sb, action);
                var targetInputFlag = ValidateCustomActionInputParameter(nodeList, "Target", primaryEntity.LogicalName, sb, action);
                if (!leadInputFlag || !targetInputFlag)
                    allActionsValid = false;
                validatedActions.Add("lead", action);
            }

            if (facilityActionEntityRef != null)
            {
                Entity action = actionRepo.GetAction(facilityActionEntityRef, "FacilityInput");

                var nodeList = GetNodeList(action);
                var facilityInputFlag = ValidateCustomActionInputParameter(
                    nodeList, "FacilityInput", "equipment", sb, action);
                var targetInputFlag = ValidateCustomActionInputParameter(nodeList, "Target", primaryEntity.LogicalName, sb, action);
                if (!facilityInputFlag || !targetInputFlag)
                    allActionsValid = false;
                validatedActions.Add("equipment", action);
            }

            if (allActionsValid)
                return validatedActions;
            else
                throw new Exception(sb.ToString());

        }
        public System.Xml.XmlNodeList GetNodeList(Entity action)
        {
            string xaml = action.GetAttributeValue<string>("xaml");

            return GetXmlNodeList(xaml);
        }
        /// <summary>
        /// Selects every x:Property under an x:Members element anywhere in the XAML, and these are
        /// the nodes the validation reads as argument declarations. XmlResolver is set to null, so
        /// no external resources are resolved during loading. Malformed XAML comes out as an
        /// exception that carries only the parser's message.
        /// </summary>
        private System.Xml.XmlNodeList GetXmlNodeList(string xaml)
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xaml);
                System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("x", "http://schemas.microsoft.com/winfx/2006/xaml");

                return doc.SelectNodes("//x:Members/x:Property", nsmgr);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Passes only when three things hold for nodes named inputName: one exists, one is typed
        /// InArgument(mxs:EntityReference), and one has a grandchild mxsw:ArgumentEntityAttribute
        /// whose Value equals inputEntityType. Each flag is set on its own, so the three could come
        /// from different nodes that share the name. Example: a Property with Name=AccountInput and
        /// Type=InArgument(mxs:EntityReference), whose attribute block holds an
        /// ArgumentEntityAttribute with Value=account, passes for (AccountInput, account).
        /// </summary>
        private bool ValidateCustomActionInputParameter(System.Xml.XmlNodeList xnList, string inputName, string inputEntityType, System.Text.StringBuilder sb, Entity action)
        {
            try
            {
                bool inputNameFlag = false;
                bool refferenceTypeFlag = false;
                bool inputEntityTypeFlag = false;
                foreach (System.Xml.XmlNode xn in xnList)
                {
                    // Nodes for other parameters are skipped. A node without an attribute
                    // collection still goes on to the child scan.
                    if (xn.Attributes != null && xn.Attributes["Name"].Value != inputName)
                        continue;
                    if (xn.Attributes != null)
                    {
                        if (xn.Attributes["Name"].Value == inputName)
                            inputNameFlag = true;
                        if (xn.Attributes["Type"].Value == "InArgument(mxs:EntityReference)")
                            refferenceTypeFlag = true;
                    }

                    // The entity type sits two levels down, so the Property node's children and
                    // then their children are searched for the ArgumentEntityAttribute element.
                    foreach (System.Xml.XmlNode node in xn.ChildNodes)
                    {
                        foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                        {
                            if (childNode.Name == "mxsw:ArgumentEntityAttribute" && childNode.Attributes != null && childNode.Attributes["Value"].Value == inputEntityType)
                                inputEntityTypeFlag = true;
                        }
                    }
                }
                bool finalFlag = (inputNameFlag && inputEntityTypeFlag && refferenceTypeFlag);
                if (!finalFlag)
                {
                    // The messages differ by input. A named input adds a two-line message on any
                    // failure, while Target adds a line only when its entity type did not match.
                    if (inputName != "Target")
                    {
                        sb.AppendLine($" {action.GetAttributeValue<string>("uniquename")} " + "اکشن -");
                        sb.AppendLine(" باشد " + $" {inputName} " + " با عنوان " + $" {inputEntityType} " + "باید دارای یک ورودی از جنس ارجاع موجودی ");

                    }
                    if (inputName == "Target" && !inputEntityTypeFlag)
                    {
                        sb.AppendLine("باشد" + $" {inputEntityType} " + " باید از جنس " + $" {action.GetAttributeValue<string>("uniquename")} " + " نوعی موجودی اکشن  -");
                    }
                }
                return finalFlag;
            }


            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }



        }
    }
    /// <summary>
    /// The five action inputs are optional and independent of each other. Party members whose type
    /// has no action supplied are left untouched.
    /// </summary>
    public class ExecuteCustomActionOnPartyList : CodeActivity
    {
        [Input("Action For Account")]
        [ReferenceTarget("workflow")]
        public InArgument<EntityReference> AccountAction { get; set; }

        [Input("Action For Contact")]
        [ReferenceTarget("workflow")]
        public InArgument<EntityReference> ContactAction { get; set; }

        [Input("Action For Lead")]
        [ReferenceTarget("workflow")]
        public InArgument<EntityReference> LeadAction { get; set; }

        [Input("Action For User")]
        [ReferenceTarget("workflow")]
        public InArgument<EntityReference> UserAction { get; set; }

        [Input("Action For Facility")]
        [ReferenceTarget("workflow")]
        public InArgument<EntityReference> FacilityAction { get; set; }

        [Input("Party List Logical Name")]
        [RequiredArgument]
        public InArgument<string> PartyListName { get; set; }


        private IOrganizationService Service { get; set; }

        /// <summary>
        /// Executes the workflow activity.
        /// </summary>
        /// <param name="executionContext">The execution context.</param>
        protected override void Execute(CodeActivityContext executionContext)
        {
            var context = executionContext.GetExtension<IWorkflowContext>();
            if (context == null)
                throw new InvalidPluginExecutionException("Failed to retrieve workflow context.");

            var serviceFactory = executionContext.GetExtension<IOrganizationServiceFactory>();
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);
            // The service runs as the workflow's user and is kept in a field so the helper methods
            // below can reach it.
            Service = service;

            var repo = new Repository(Service);
            string partyListName = PartyListName.Get(executionContext);
            Entity primaryEntity = repo.GetPrimaryEntity(partyListName, context.PrimaryEntityName, context.PrimaryEntityId);
            // The attribute named by the input is read as an EntityCollection of party records.
            // Its members are split by entity type later, once per validated action.
            List<Entity> enumerablePartyList = primaryEntity.GetAttributeValue<EntityCollection>(partyListName).Entities.ToList();

            var actionValidation = new CustomActionValidation(Service);
            // Validation finishes before any action executes, so a bad configuration throws before
            // a single request is sent.
            var validatedActions = actionValidation.CheckActionValidation(
                primaryEntity
                , AccountAction.Get(executionContext)
                , ContactAction.Get(executionContext)
                , LeadAction.Get(executionContext)
                , UserAction.Get(executionContext)
                , FacilityAction.Get(executionContext));
            // A key exists only for a supplied and validated action, so each case runs at most
            // once.
            foreach (var action in validatedActions)
            {

                switch (action.Key)
                {
                    case "account":
                        var accounts = GetRelatedPartyListMembers("account", enumerablePartyList);
                        ExecuteAccountAction(accounts, primaryEntity, action.Value);
                        break;

                    case "contact":
                        var contacts = GetRelatedPartyListMembers("contact", enumerablePartyList);
                        ExecuteContactAction(contacts, primaryEntity, action.Value);
                        break;

                    case "lead":
                        var leads = GetRelatedPartyListMembers("lead", enumerablePartyList);
                        ExecuteLeadAction(leads, primaryEntity, action.Value);
                        break;

                    case "systemuser":
                        var users = GetRelatedPartyListMembers("systemuser", enumerablePartyList);
                        ExecuteUserAction(users, primaryEntity, action.Value);
                        break;

                    case "equipment":
                        var facilities = GetRelatedPartyListMembers("equipment", enumerablePartyList);
                        ExecuteFacilityAction(facilities, primaryEntity, action.Value);
                        break;
                }
            }
        }
        /// <summary>
        /// Keeps the partyid reference of every party whose referenced entity type equals
        /// logicalName, and drops parties with no partyid. Repeated entries are kept, so the same
        /// record can receive the action more than once.
        /// </summary>
        private List<EntityReference> GetRelatedPartyListMembers(string logicalName, List<Entity> enumerablePartyList)
        {

            List<EntityReference> relatedPartyListMembers = new List<EntityReference>();

            foreach (var partyListMember in enumerablePartyList)
            {
                var entityRef = partyListMember.GetAttributeValue<EntityReference>("partyid");
                if (entityRef != null && entityRef.LogicalName == logicalName)
                {
                    relatedPartyListMembers.Add(entityRef);
                }
            }
            return relatedPartyListMembers;
        }
        /// <summary>
        /// The message name is resolved once per action, not once per member. The loop then sends
        /// one request per member in list order. An exception from any request ends the loop, so
        /// the members after it do not receive the action; the other Execute*Action methods below
        /// work the same way.
        /// </summary>
        private void ExecuteAccountAction(List<EntityReference> accountEntityReferences, Entity primaryEntity, Entity action)
        {
            string actionFullName = GetActionFullName(action);
            foreach (var accountEntityReference in accountEntityReferences)
            {
                ExecuteActionMethod(actionFullName, "AccountInput", primaryEntity.ToEntityReference(), accountEntityReference);
            }

        }
        private void ExecuteContactAction(List<EntityReference> contactEntityReferences, Entity primaryEntity, Entity action)
        {
            string actionFullName = GetActionFullName(action);
            foreach (var contactEntityReference in contactEntityReferences)
            {
                ExecuteActionMethod(actionFullName, "ContactInput", primaryEntity.ToEntityReference(), contactEntityReference);
            }
        }
        private void ExecuteLeadAction(List<EntityReference> leadEntityReferences, Entity primaryEntity, Entity action)
        {
            string actionFullName = GetActionFullName(action);
            foreach (var leadEntityReference in leadEntityReferences)
            {
                ExecuteActionMethod(actionFullName, "LeadInput", primaryEntity.ToEntityReference(), leadEntityReference);
            }
        }
        private void ExecuteUserAction(List<EntityReference> userEntityReferences, Entity primaryEntity, Entity action)
        {
            string actionFullName = GetActionFullName(action);
            foreach (var userEntityReference in userEntityReferences)
            {
                ExecuteActionMethod(actionFullName, "UserInput", primaryEntity.ToEntityReference(), userEntityReference);
            }
        }
        private void ExecuteFacilityAction(List<EntityReference> facilityEntityReferences, Entity primaryEntity, Entity action)
        {
            string actionFullName = GetActionFullName(action);
            foreach (var facilityEntityReference in facilityEntityReferences)
            {
                ExecuteActionMethod(actionFullName, "FacilityInput", primaryEntity.ToEntityReference(), facilityEntityReference);
            }

        }
        /// <summary>
        /// A new ActionRepository is created on each call, using the activity's service.
        /// </summary>
        private string GetActionFullName(Entity action)
        {
            var repo = new ActionRepository(Service);
            return repo.GetCustomActionFull(action);
        }
        /// <summary>
        /// The request name is the resolved message name in lower case. Target carries the primary
        /// record and inputName carries the party member, which are the two inputs that validation
        /// required. The response is returned but no caller uses it, and failures are rethrown with
        /// only the original message.
        /// </summary>
        private OrganizationResponse ExecuteActionMethod(string actionFullName, string inputName, EntityReference primaryEntityReference, EntityReference inputEntityReference)
        {
            try
            {
                OrganizationRequest request = new OrganizationRequest(actionFullName.ToLower());
                request["Target"] = primaryEntityReference;
                request[inputName] = inputEntityReference;
                return Service.Execute(request);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
           
          
        }

    }
}
