// Stand-in for the Dynamics CRM server: an in-memory organization behind the real
// Microsoft.Xrm.Sdk interfaces. It keeps records, answers the queries and messages the parts send,
// runs registered plug-ins on Create, Update, Delete and custom messages, and runs a workflow
// activity the way CRM's workflow host does.
using System;
using System.Activities;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;

namespace CrmStandIn
{
    public class Organization : IOrganizationService, IOrganizationServiceFactory
    {
        private class Step
        {
            public IPlugin Plugin;
            public string Message;
            public string EntityName;
            public int Stage;
            public string PreImageName;
            public string PostImageName;
        }

        private static readonly string[] ActivityEntities = { "activitypointer", "email", "phonecall", "appointment", "task", "letter", "fax", "serviceappointment", "campaignactivity", "campaignresponse" };

        private readonly Dictionary<string, Dictionary<Guid, Entity>> records = new Dictionary<string, Dictionary<Guid, Entity>>();
        private readonly Dictionary<string, int> typeCodes = new Dictionary<string, int>
        {
            { "account", 1 }, { "contact", 2 }, { "opportunity", 3 }, { "lead", 4 }, { "annotation", 5 }, { "systemuser", 8 },
            { "team", 9 }, { "incident", 112 }, { "activityparty", 135 }, { "pricelevel", 1022 }, { "product", 1024 },
            { "productpricelevel", 1026 }, { "uom", 1055 }, { "activitypointer", 4200 }, { "appointment", 4201 }, { "email", 4202 },
            { "fax", 4204 }, { "letter", 4207 }, { "phonecall", 4210 }, { "task", 4212 }, { "list", 4300 }, { "listmember", 4301 },
            { "campaign", 4400 }, { "campaignitem", 4403 }, { "sdkmessage", 4606 }, { "workflow", 4703 }
        };
        private readonly HashSet<string> activities = new HashSet<string>(ActivityEntities);
        private readonly List<Step> steps = new List<Step>();
        private int depth;

        public Guid UserId { get; set; } = Guid.NewGuid();

        public TracingService Tracing { get; } = new TracingService();

        public IOrganizationService CreateOrganizationService(Guid? userId)
        {
            // The userId is ignored. Every caller gets this same instance, and all work runs as
            // UserId, whereas CRM gives a service that acts as the requested user.
            return this;
        }

        /// <summary>Makes an entity known to the metadata (its type code), as a solution would.</summary>
        public void RegisterEntity(string logicalName, int objectTypeCode, bool isActivity = false)
        {
            typeCodes[logicalName] = objectTypeCode;
            if (isActivity)
            {
                activities.Add(logicalName);
            }
        }

        /// <summary>Registers a plug-in step, as the Plug-in Registration Tool does.</summary>
        public void RegisterPlugin(IPlugin plugin, string message, string entityName, int stage, string preImageName = null, string postImageName = null)
        {
            steps.Add(new Step { Plugin = plugin, Message = message, EntityName = entityName, Stage = stage, PreImageName = preImageName, PostImageName = postImageName });
        }

        /// <summary>Runs a workflow activity on a record, as CRM's workflow host does, and hands back its outputs.</summary>
        public IDictionary<string, object> RunActivity(CodeActivity activity, EntityReference primary, IDictionary<string, object> inputs = null, Entity target = null, EntityImageCollection preImages = null)
        {
            var context = NewContext("Update", primary.LogicalName, primary.Id, 40);
            context.InputParameters["Target"] = target ?? Retrieve(primary.LogicalName, primary.Id, new ColumnSet(true));
            context.PreEntityImages = preImages ?? context.PreEntityImages;
            var invoker = new WorkflowInvoker(activity);
            invoker.Extensions.Add(Tracing);
            invoker.Extensions.Add(context);
            invoker.Extensions.Add(this);
            return invoker.Invoke(inputs);
        }

        public Guid Create(Entity entity)
        {
            var target = Clone(entity);
            if (target.Id == Guid.Empty)
            {
                target.Id = Guid.NewGuid();
            }
            var shared = new ParameterCollection();
            // Only stages 20 and 40 are run, so a step registered for pre-validation (stage 10)
            // never runs here, unlike in CRM.
            RunSteps("Create", target.LogicalName, target.Id, target, 20, shared, null);
            var stored = Clone(target);
            stored[PrimaryIdAttribute(stored.LogicalName)] = stored.Id;
            SetDefault(stored, "statecode", new OptionSetValue(0));
            SetDefault(stored, "statuscode", new OptionSetValue(1));
            SetDefault(stored, "createdon", DateTime.UtcNow);
            SetDefault(stored, "ownerid", new EntityReference("systemuser", UserId));
            foreach (var attribute in stored.Attributes.Where(a => a.Value is EntityCollection).ToList())
            {
                stored[attribute.Key] = KeepParties(stored, null, (EntityCollection)attribute.Value);
            }
            Table(stored.LogicalName)[stored.Id] = stored;
            // There is no transaction. If a stage-40 plug-in throws, the record stays stored,
            // whereas CRM rolls back a failed synchronous post-operation step together with the
            // create. Update and Delete below behave the same way.
            RunSteps("Create", target.LogicalName, target.Id, target, 40, shared, null);
            return target.Id;
        }

        public Entity Retrieve(string entityName, Guid id, ColumnSet columnSet)
        {
            return Project(Find(entityName, id), columnSet);
        }

        public void Update(Entity entity)
        {
            var preImage = Clone(Find(entity.LogicalName, entity.Id));
            var target = Clone(entity);
            var shared = new ParameterCollection();
            RunSteps("Update", target.LogicalName, target.Id, target, 20, shared, preImage);
            var stored = Find(entity.LogicalName, entity.Id);
            foreach (var attribute in target.Attributes)
            {
                stored[attribute.Key] = attribute.Value is EntityCollection parties
                    ? KeepParties(stored, stored.GetAttributeValue<EntityCollection>(attribute.Key), parties)
                    : CloneValue(attribute.Value);
            }
            stored["modifiedon"] = DateTime.UtcNow;
            RunSteps("Update", target.LogicalName, target.Id, target, 40, shared, preImage);
        }

        public void Delete(string entityName, Guid id)
        {
            var preImage = Clone(Find(entityName, id));
            var target = new EntityReference(entityName, id);
            var shared = new ParameterCollection();
            RunSteps("Delete", entityName, id, target, 20, shared, preImage);
            // Removes only this record. Related records are not deleted or unlinked, as CRM's
            // cascading relationship behaviors would do.
            Table(entityName).Remove(id);
            RunSteps("Delete", entityName, id, target, 40, shared, preImage);
        }

        public OrganizationResponse Execute(OrganizationRequest request)
        {
            switch (request)
            {
                case RetrieveMultipleRequest retrieveMultiple:
                    var multipleResponse = new RetrieveMultipleResponse();
                    multipleResponse.Results["EntityCollection"] = RetrieveMultiple(retrieveMultiple.Query);
                    return multipleResponse;
                // Writes statecode and statuscode directly, with no check that the pair is valid
                // and no plug-in steps. CRM validates the pair and runs the steps registered on a
                // state change.
                case SetStateRequest setState:
                    var record = Find(setState.EntityMoniker.LogicalName, setState.EntityMoniker.Id);
                    record["statecode"] = new OptionSetValue(setState.State.Value);
                    record["statuscode"] = new OptionSetValue(setState.Status.Value);
                    return new SetStateResponse();
                case RetrieveMetadataChangesRequest metadataChanges:
                    var metadataResponse = new RetrieveMetadataChangesResponse();
                    metadataResponse.Results["EntityMetadata"] = RetrieveMetadata(metadataChanges);
                    return metadataResponse;
            }
            // Any other request is accepted only when some step is registered for its name. It
            // then runs only those steps, so requests CRM itself handles, such as WhoAmI, fault
            // here.
            if (!steps.Any(s => string.Equals(s.Message, request.RequestName, StringComparison.OrdinalIgnoreCase)))
            {
                throw new FaultException<OrganizationServiceFault>(new OrganizationServiceFault { Message = "Request not supported: " + request.RequestName }, new FaultReason("Request not supported: " + request.RequestName));
            }
            var target = request.Parameters.Contains("Target") ? request.Parameters["Target"] as EntityReference : null;
            var shared = new ParameterCollection();
            var output = new ParameterCollection();
            foreach (var stage in new[] { 20, 40 })
            {
                RunSteps(request.RequestName, target?.LogicalName, target?.Id ?? Guid.Empty, null, stage, shared, null, request.Parameters, output);
            }
            return new OrganizationResponse { ResponseName = request.RequestName, Results = output };
        }

        public void Associate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            // Associate and Disassociate always throw, while CRM links and unlinks records through
            // the relationship.
            throw new NotSupportedException("Associate is not served by the in-memory organization.");
        }

        public void Disassociate(string entityName, Guid entityId, Relationship relationship, EntityReferenceCollection relatedEntities)
        {
            throw new NotSupportedException("Disassociate is not served by the in-memory organization.");
        }

        public EntityCollection RetrieveMultiple(QueryBase query)
        {
            IEnumerable<Entity> found;
            ColumnSet columns;
            int? top;
            string entityName;
            switch (query)
            {
                case QueryExpression expression:
                    entityName = expression.EntityName;
                    if (expression.LinkEntities.Count > 0)
                    {
                        throw new NotSupportedException("Link entities are not served by the in-memory organization.");
                    }
                    found = Table(entityName).Values.Where(e => Matches(e, expression.Criteria));
                    foreach (var order in expression.Orders)
                    {
                        found = order.OrderType == OrderType.Ascending
                            ? found.OrderBy(e => Normalize(e.GetAttributeValue<object>(order.AttributeName)))
                            : found.OrderByDescending(e => Normalize(e.GetAttributeValue<object>(order.AttributeName)));
                    }
                    columns = expression.ColumnSet;
                    top = expression.TopCount;
                    break;
                case QueryByAttribute byAttribute:
                    entityName = byAttribute.EntityName;
                    found = Table(entityName).Values.Where(e => byAttribute.Attributes.Select((a, i) => AreEqual(e.GetAttributeValue<object>(a), byAttribute.Values[i])).All(m => m));
                    columns = byAttribute.ColumnSet;
                    top = byAttribute.TopCount;
                    break;
                default:
                    // FetchExpression queries, link entities and paging are not handled. PageInfo
                    // is ignored and every match is returned at once, while CRM serves all three.
                    throw new NotSupportedException(query.GetType().Name + " is not served by the in-memory organization.");
            }
            if (top.HasValue)
            {
                found = found.Take(top.Value);
            }
            return new EntityCollection(found.Select(e => Project(e, columns)).ToList()) { EntityName = entityName };
        }

        private void RunSteps(string message, string entityName, Guid id, object target, int stage, ParameterCollection shared, Entity preImage, ParameterCollection parameters = null, ParameterCollection output = null)
        {
            foreach (var step in steps.Where(s => s.Stage == stage && string.Equals(s.Message, message, StringComparison.OrdinalIgnoreCase)
                                              && (s.EntityName == null || s.EntityName == entityName)).ToList())
            {
                var context = NewContext(message, entityName, id, stage);
                context.SharedVariables = shared;
                context.OutputParameters = output ?? context.OutputParameters;
                if (parameters != null)
                {
                    context.InputParameters.AddRange(parameters);
                }
                if (target != null)
                {
                    context.InputParameters["Target"] = target;
                }
                if (step.PreImageName != null && preImage != null)
                {
                    context.PreEntityImages[step.PreImageName] = Clone(preImage);
                }
                if (step.PostImageName != null && stage == 40 && message != "Delete")
                {
                    context.PostEntityImages[step.PostImageName] = Clone(Find(entityName, id));
                }
                depth++;
                try
                {
                    context.Depth = depth;
                    step.Plugin.Execute(new ServiceProvider(context, Tracing, this));
                }
                finally
                {
                    depth--;
                }
            }
        }

        private ExecutionContext NewContext(string message, string entityName, Guid id, int stage)
        {
            return new ExecutionContext
            {
                MessageName = message,
                PrimaryEntityName = entityName,
                PrimaryEntityId = id,
                Stage = stage,
                UserId = UserId,
                InitiatingUserId = UserId,
                Depth = Math.Max(depth, 1)
            };
        }

        private EntityMetadataCollection RetrieveMetadata(RetrieveMetadataChangesRequest request)
        {
            var collection = new EntityMetadataCollection();
            var conditions = request.Query?.Criteria?.Conditions.ToList() ?? new List<Microsoft.Xrm.Sdk.Metadata.Query.MetadataConditionExpression>();
            foreach (var entity in typeCodes)
            {
                // Only ObjectTypeCode and LogicalName conditions are understood, and any other
                // property throws. A request with no criteria returns every known entity.
                bool matches = conditions.All(c =>
                    c.PropertyName == "ObjectTypeCode" ? Convert.ToInt32(c.Value) == entity.Value
                    : c.PropertyName == "LogicalName" ? Equals(c.Value, entity.Key)
                    : throw new NotSupportedException("Metadata condition on " + c.PropertyName + " is not served."));
                if (matches)
                {
                    // Only LogicalName, IsActivity and ObjectTypeCode are filled. The attributes,
                    // relationships and display names that CRM's metadata carries stay empty.
                    var metadata = new EntityMetadata { LogicalName = entity.Key, IsActivity = activities.Contains(entity.Key) };
                    typeof(EntityMetadata).GetProperty("ObjectTypeCode").SetValue(metadata, (int?)entity.Value);
                    collection.Add(metadata);
                }
            }
            return collection;
        }

        private bool Matches(Entity entity, FilterExpression filter)
        {
            if (filter == null)
            {
                return true;
            }
            var results = filter.Conditions.Select(c => Matches(entity, c)).Concat(filter.Filters.Select(f => Matches(entity, f)));
            return filter.FilterOperator == LogicalOperator.And ? results.All(r => r) : !results.Any() || results.Any(r => r);
        }

        private bool Matches(Entity entity, ConditionExpression condition)
        {
            var value = entity.GetAttributeValue<object>(condition.AttributeName);
            switch (condition.Operator)
            {
                case ConditionOperator.Equal:
                    return AreEqual(value, condition.Values.FirstOrDefault());
                case ConditionOperator.NotEqual:
                    return !AreEqual(value, condition.Values.FirstOrDefault());
                case ConditionOperator.In:
                    return condition.Values.Any(v => AreEqual(value, v));
                case ConditionOperator.Null:
                    return value == null;
                case ConditionOperator.NotNull:
                    return value != null;
                default:
                    throw new NotSupportedException("Condition operator " + condition.Operator + " is not served by the in-memory organization.");
            }
        }

        private static bool AreEqual(object stored, object wanted)
        {
            var left = Normalize(stored);
            var right = Normalize(wanted);
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            if (left is string || right is string)
            {
                return string.Equals(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
            }
            if (left is IConvertible && right is IConvertible && !(left is bool) && !(right is bool) && !(left is DateTime))
            {
                return Convert.ToDecimal(left) == Convert.ToDecimal(right);
            }
            return left.Equals(right);
        }

        private static object Normalize(object value)
        {
            switch (value)
            {
                case EntityReference reference: return reference.Id;
                case OptionSetValue option: return option.Value;
                case Money money: return money.Value;
                case Enum enumValue: return Convert.ToInt32(enumValue);
                default: return value;
            }
        }

        private Dictionary<Guid, Entity> Table(string entityName)
        {
            if (!records.TryGetValue(entityName, out var table))
            {
                table = new Dictionary<Guid, Entity>();
                records[entityName] = table;
            }
            return table;
        }

        private Entity Find(string entityName, Guid id)
        {
            if (Table(entityName).TryGetValue(id, out var entity))
            {
                return entity;
            }
            var message = entityName + " With Id = " + id + " Does Not Exist";
            throw new FaultException<OrganizationServiceFault>(new OrganizationServiceFault { ErrorCode = -2147220969, Message = message }, new FaultReason(message));
        }

        private string PrimaryIdAttribute(string entityName)
        {
            return activities.Contains(entityName) ? "activityid" : entityName + "id";
        }

        private static void SetDefault(Entity entity, string attribute, object value)
        {
            if (!entity.Contains(attribute) || entity[attribute] == null)
            {
                entity[attribute] = value;
            }
        }

        /// <summary>Keeps the parties of a party list as activityparty records with their own ids, as CRM does.</summary>
        private EntityCollection KeepParties(Entity activity, EntityCollection previous, EntityCollection parties)
        {
            if (parties.Entities.Any(p => p.LogicalName != "activityparty"))
            {
                return (EntityCollection)CloneValue(parties);
            }
            foreach (var party in previous?.Entities ?? Enumerable.Empty<Entity>())
            {
                Table("activityparty").Remove(party.Id);
            }
            var kept = new EntityCollection { EntityName = "activityparty" };
            foreach (var party in parties.Entities)
            {
                var record = Clone(party);
                record.Id = Guid.NewGuid();
                record["activitypartyid"] = record.Id;
                record["activityid"] = new EntityReference(activity.LogicalName, activity.Id);
                Table("activityparty")[record.Id] = record;
                kept.Entities.Add(Clone(record));
            }
            return kept;
        }

        private Entity Project(Entity entity, ColumnSet columns)
        {
            var copy = new Entity(entity.LogicalName, entity.Id);
            foreach (var attribute in entity.Attributes)
            {
                if (attribute.Value != null && (columns == null || columns.AllColumns || columns.Columns.Contains(attribute.Key) || attribute.Key == PrimaryIdAttribute(entity.LogicalName)))
                {
                    copy[attribute.Key] = CloneValue(attribute.Value);
                }
            }
            return copy;
        }

        private static Entity Clone(Entity entity)
        {
            var copy = new Entity(entity.LogicalName, entity.Id);
            foreach (var attribute in entity.Attributes)
            {
                copy[attribute.Key] = CloneValue(attribute.Value);
            }
            return copy;
        }

        private static object CloneValue(object value)
        {
            switch (value)
            {
                case Entity entity: return Clone(entity);
                case EntityCollection collection: return new EntityCollection(collection.Entities.Select(Clone).ToList()) { EntityName = collection.EntityName };
                case EntityReference reference: return new EntityReference(reference.LogicalName, reference.Id) { Name = reference.Name };
                case OptionSetValue option: return new OptionSetValue(option.Value);
                case Money money: return new Money(money.Value);
                default: return value;
            }
        }
    }
}
