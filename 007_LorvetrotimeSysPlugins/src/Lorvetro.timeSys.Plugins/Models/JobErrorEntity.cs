/*
 * Wraps the lorvetro_joberror record as a typed model whose three properties each read and write
 * one attribute through ModelAttribute objects, with attribute names taken from PluginResource.
 * Getters build a new ModelAttribute bound to this entity on each access, so nothing is cached.
 * Setters copy the value into the record first and then rebind the passed object to this entity
 * and attribute.
 */
using Lorvetro.timeSys.Plugins.Helper;
using Lorvetro.timeSys.Plugins.Resources;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.timeSys.Plugins.Models {
    [EntityLogicalName("lorvetro_joberror")]
    public class JobErrorEntity : EntityWrapper {
        public JobErrorEntity () : base(PluginResource.JobErrorEntityLogicalName) { }

        public ModelAttribute <EntityReference> JobSchedule {
            get => new ModelAttribute<EntityReference>(this, PluginResource.JobErrorEntity_JobSchedule);
            // Rebinding the passed ModelAttribute makes later changes through it target this
            // record's attribute. A null value throws on value.Value.
            set {
                SetAttributeValue(PluginResource.JobErrorEntity_JobSchedule, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobErrorEntity_JobSchedule;
            }
        }
        public ModelAttribute<string> ErrorMessage {
            get => new ModelAttribute<string>(this, PluginResource.JobErrorEntity_ErrorMessage);
            set {
                SetAttributeValue(PluginResource.JobErrorEntity_ErrorMessage, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobErrorEntity_ErrorMessage;
            }
        }
        public ModelAttribute<string> Title {
            get => new ModelAttribute<string>(this, PluginResource.JobErrorEntity_Title);
            set {
                SetAttributeValue(PluginResource.JobErrorEntity_Title, value.Value);
                value.Entity = this;
                value.AttributeName = PluginResource.JobErrorEntity_Title;
            }
        }
    }
}
