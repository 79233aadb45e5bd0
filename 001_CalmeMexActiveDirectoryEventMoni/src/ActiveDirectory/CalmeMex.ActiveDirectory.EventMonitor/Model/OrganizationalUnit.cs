/*
 * Models an organizational unit that holds child units, users and workgroups, each collection
 * created empty in the constructor. The constructor also subscribes to the inherited
 * PropertyChanged event, so a change to IncludedInFilter is copied to every direct child. Each
 * child subscribes the same way, so any notification a child raises repeats the copy one level
 * lower.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    public class OrganizationalUnit : ActiveDirectoryObjectModel
    {
        public OrganizationalUnit()
        {
            Children = new HashSet<OrganizationalUnit>();
            Users = new HashSet<User>();
            Workgroups = new HashSet<Workgroup>();
            
            PropertyChanged += OrganizationalUnit_PropertyChanged;
        }
        
        private void OrganizationalUnit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //child OUs need to be updated when parent has changed
            if (e.PropertyName == nameof(IncludedInFilter))
            {
                foreach (var child in Children)
                {
                    child.IncludedInFilter = IncludedInFilter;
                }
            }
        }

        public int OrganizationalUnitId { get; set; }
        public string Name { get; set; }

        [XmlIgnore]
        public virtual HashSet<OrganizationalUnit> Children { get; set; }

        [XmlIgnore]
        public virtual HashSet<User> Users { get; set; }

        [XmlIgnore]
        public virtual HashSet<Workgroup> Workgroups { get; set; }
    }
}
