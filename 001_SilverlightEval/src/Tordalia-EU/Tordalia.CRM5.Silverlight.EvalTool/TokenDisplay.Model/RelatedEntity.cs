using System;
namespace TokenDisplay.Model
{
    
    public class RelatedEntity
    {
        /// <summary>
        ///  Holds the Display Name for the relationship item
        /// </summary>
        private string _dispName;
      
        /// <summary>
        ///  Holds the full name of the Entity and Attribute for this relationship
        /// </summary>
        private string _entityAttributeRef;

        
        /// <summary>
        ///  Is this a many to many entity relationship
        /// </summary>
        private bool _isManyToMany;
       
        
        /// <summary>
        ///  Is this a many to one relationship
        /// </summary>
        private bool _isManyToOne;

        /// <summary>
        ///  Is this a one to many relationship
        /// </summary>
        private bool _isOneToMany;


        /// <summary>
        ///  Holds the referenced attribute
        /// </summary>
        private string _referencedAttribute;

        /// <summary>
        ///  holds the referenced entity
        /// </summary>
        private string _referencedEntity;

        /// <summary>
        ///  holds the referencing entity attribute
        /// </summary>
        private string _referencingAttribute;

        /// <summary>
        ///  holds the referencing entity
        /// </summary>
        private string _referencingEntity;
        
        /// <summary>
        ///  holds the schema name
        /// </summary>
        private string _schemaName;
      
        /// <summary>
        ///  holds the target Entity of the relationship
        /// </summary>
        private string _target;

        /// <summary>
        ///  holds the raw unparsed entity relationship
        /// </summary>
        private string _unParsedEntityRef;


        /// <summary>
        ///  holds the display name
        /// </summary>
        public string DispName
        {
            get
            {
                // return the display name
                return _dispName;
            }
            set
            {
                // update the display name
                _dispName = value;
            }
        }

        /// <summary>
        ///  holds the full entity attribute name
        /// </summary>
        public string EntityAttributeRef
        {
            get
            {
                // return the full entity attribute name
                return _entityAttributeRef;
            }
            set
            {
                // update the full entity attribute name
                _entityAttributeRef = value;
            }
        }

        /// <summary>
        ///  holds the value of if this is a many to many relationship
        /// </summary>
        public bool IsManyToMany
        {
            get
            {
                // return the many to many indication
                return _isManyToMany;
            }
            set
            {
                // update the many to many indication
                _isManyToMany = value;
            }
        }

        /// <summary>
        ///  holds the value of if this is a many to one relationship
        /// </summary>
        public bool IsManyToOne
        {
            get
            {
                // return the many to one indication
                return _isManyToOne;
            }
            set
            {
                // update the many to one indication
                _isManyToOne = value;
            }
        }

        /// <summary>
        ///  holds the value of if this is a one to many relationship
        /// </summary>
        public bool IsOneToMany
        {
            get
            {
                // return the one to many indicator
                return _isOneToMany;
            }
            set
            {
                // update the one to many indicator
                _isOneToMany = value;
            }
        }

        /// <summary>
        ///  holds the referenced attribute
        /// </summary>
        public string ReferencedAttribute
        {
            get
            {
                // return the referenced attribute
                return _referencedAttribute;
            }
            set
            {
                // update the referened attribute
                _referencedAttribute = value;
            }
        }

        /// <summary>
        ///  holds the referenced entity
        /// </summary>
        public string ReferencedEntity
        {
            get
            {
                // return the referenced entity
                return _referencedEntity;
            }
            set
            {
                //  update the referenced entity
                _referencedEntity = value;
            }
        }

        /// <summary>
        ///  holds the referencing attribute
        /// </summary>
        public string ReferencingAttribute
        {
            get
            {
                // return the referencing attribute
                return _referencingAttribute;
            }
            set
            {
                // update the referencing attribute
                _referencingAttribute = value;
            }
        }

        /// <summary>
        ///  holds the referencing entity
        /// </summary>
        public string ReferencingEntity
        {
            get
            {
                // return the referencing entity
                return _referencingEntity;
            }
            set
            {
                // update the referencing entity
                _referencingEntity = value;
            }
        }

        /// <summary>
        ///  holds the schema name
        /// </summary>
        public string SchemaName
        {
            get
            {
                // return the schema name
                return _schemaName;
            }
            set
            {
                // update the schema name
                _schemaName = value;
            }
        }

        /// <summary>
        ///  holds the target
        /// </summary>
        public string Target
        {
            get
            {
                // return the target
                return _target;
            }
            set
            {
                // update the target
                _target = value;
            }
        }

        /// <summary>
        ///  holds the unparsed entity reference
        /// </summary>
        public string UnParsedEntityRef
        {
            get
            {
                // return the unparsed entity reference
                return _unParsedEntityRef;
            }
            set
            {
                // update the unparsed entity reference
                _unParsedEntityRef = value;
            }
        }
    }
}
