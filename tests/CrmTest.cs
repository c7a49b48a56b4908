/*
 * Gives each test class its own in-memory organization and small helpers to lay out records, read
 * them back with every column, and build party lists and named input sets. Records are created
 * through organization.Create, where subclasses register plug-ins.
 */
using System.Collections.Generic;
using System.Linq;
using CrmStandIn;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;

namespace Tests
{
    /// <summary>An in-memory organization per test, and the records a test lays out in it.</summary>
    public abstract class CrmTest
    {
        /// <summary>
        /// xUnit builds a new test class instance for each test, so every test starts with an empty
        /// organization.
        /// </summary>
        protected readonly Organization organization = new Organization();

        protected EntityReference CreateRecord(string logicalName, params (string Name, object Value)[] attributes)
        {
            var entity = new Entity(logicalName);
            foreach (var attribute in attributes)
            {
                entity[attribute.Name] = attribute.Value;
            }
            return new EntityReference(logicalName, organization.Create(entity));
        }

        protected Entity Saved(EntityReference record)
        {
            return organization.Retrieve(record.LogicalName, record.Id, new ColumnSet(true));
        }

        protected static EntityCollection PartyList(params EntityReference[] parties)
        {
            // Each reference becomes one activityparty entity whose partyid points at it, in the
            // order given.
            return new EntityCollection(parties.Select(p => new Entity("activityparty") { ["partyid"] = p }).ToList());
        }

        protected static Dictionary<string, object> Inputs(params (string Name, object Value)[] inputs)
        {
            return inputs.ToDictionary(i => i.Name, i => i.Value);
        }
    }
}
