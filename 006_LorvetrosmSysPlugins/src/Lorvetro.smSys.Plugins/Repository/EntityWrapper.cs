using Microsoft.Xrm.Sdk;
using System.Collections.Generic;
using System.Linq;
using Lorvetro.smSys.Plugins.Model;

namespace Lorvetro.smSys.Plugins.Repository
{
    public class EntityWrapper<T> : Entity where T : Entity
    {
        public T EntityPreImage { get; set; }
        public T EntityPostImage { get; set; }

        public EntityWrapper() : base() { }

        public EntityWrapper(string logicalName) : base(logicalName) { }

        public EntityWrapper(string logicalName, Entity preImage, Entity postImage) : base(logicalName)
        {
            EntityPreImage = (T)preImage;
            EntityPostImage = (T)postImage;
        }

        /// <summary>
        /// Converts and returns an Entity Collection Field
        /// </summary>
        /// <typeparam name="TY">Type of the entity of the collection</typeparam>
        /// <param name="attributeLogicalName">Attribute Logical Name</param>
        /// <returns>A casted collection of entities</returns>
        public IEnumerable<TY> GetAttributeCollectionValue<TY>(string attributeLogicalName) where TY : Entity
        {
            EntityCollection collection = this.GetAttributeValue<EntityCollection>(attributeLogicalName);

            if (collection != null && collection.Entities != null)
            {
                return from c in collection.Entities
                       select c.ToEntity<TY>();
            }
            return null;
        }

        /// <summary>
        /// Get the new attribute value if it exists on the current entity,
        /// otherwise getting it from the preimage
        /// </summary>
        public object GetAttributeLastValue(string attributeName)
        {
            if (Contains(attributeName) && this[attributeName] != null)
            {
                return this[attributeName];
            }
            else if (EntityPreImage != null && EntityPreImage.Contains(attributeName) && EntityPreImage[attributeName] != null)
            {
                return EntityPreImage[attributeName];
            }
            return null;
        }

        /// <summary>
        /// Is attribute set to null or to an empty collection on the current entity
        /// </summary>
        /// <param name="attributeName">attribute name to be checked</param>
        public bool IsAttributeBecomeNull(string attributeName)
        {
            if (Contains(attributeName))
            {
                var value = this[attributeName];

                if (value == null)
                {
                    return true;
                }
                else if (value is EntityCollection && ((EntityCollection)value).Entities.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Is attribute changed on current update
        /// </summary>
        /// <param name="attributeName">attribute name to be checked</param>
        /// <returns>
        /// True : If attribute changed
        /// False: Otherwise
        /// </returns>
        public bool IsAttributeChanged(string attributeName)
        {
            return Contains(attributeName);
        }

        public EntityReference GetPartyListLastValue(string attributeName)
        {
            var value = GetAttributeLastValue(attributeName);
            if (value != null)
            {
                var user = ((EntityCollection)value).Entities.FirstOrDefault();
                if (user != null)
                {
                    return user.ToEntity<ActivityParty>().PartyId;
                }
            }

            return null;
        }
    }
}
