using Microsoft.Xrm.Sdk;

namespace Lorvetro.timeSys.Plugins.Helper
{
    /// <summary>
    /// An entity of a plug-in request: the request's attributes, with the record as it was before the request beside them.
    /// </summary>
    public class EntityWrapper : Entity
    {
        public EntityWrapper()
        {
        }

        public EntityWrapper(string logicalName) : base(logicalName)
        {
        }

        public Entity PreImage { get; set; }
    }
}
