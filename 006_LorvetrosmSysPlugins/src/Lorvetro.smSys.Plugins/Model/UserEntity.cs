/*
 * Typed wrapper over the platform systemuser record that adds two lookups to SMS line records, one
 * for outgoing and one for incoming messages. They are separate attributes, so they may point to
 * the same line or be left unset and read as null.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;

namespace Lorvetro.smSys.Plugins.Model
{
    [EntityLogicalName("systemuser")]
    public class UserEntity : Entity
    {
        public string Name
        {
            get { return GetAttributeValue<string>(Resources.PluginResource.UserEntity_Name); }
            set { SetAttributeValue(Resources.PluginResource.UserEntity_Name, value); }
        }

        public EntityReference OutgoingSmsLine
        {
            get { return GetAttributeValue<EntityReference>(Resources.PluginResource.User_OutgoingSmsLine); }
            set { SetAttributeValue(Resources.PluginResource.User_OutgoingSmsLine, value); }
        }

        public EntityReference IncomingSmsLine
        {
            get { return GetAttributeValue<EntityReference>(Resources.PluginResource.User_IncomingSmsLine); }
            set { SetAttributeValue(Resources.PluginResource.User_IncomingSmsLine, value); }
        }
    }
}
