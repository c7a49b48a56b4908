/*
 * Holds a record id together with its display name, as filled from a form lookup attribute.
 */
using System;

namespace SilverCRMHelper
{
    public class crmLookup
    {
        Guid _id;
        public Guid id
        {
            get { return _id; }
            set { _id = value; }
        }

        string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
