/*
 * Models a directory group with member users, nested member workgroups and parent workgroups, plus
 * lists of user and group member Guid strings. All collections start empty. As in the
 * organizational unit model, the constructor hooks PropertyChanged so a change to IncludedInFilter
 * is copied to every workgroup in Workgroups. Each nested workgroup repeats that step if it raises
 * its own notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    public class Workgroup : ActiveDirectoryObjectModel
    {
        public Workgroup()
        {
            Users = new HashSet<User>();
            Workgroups = new HashSet<Workgroup>();
            GroupMemberGuids = new List<string>();
            UserMemberGuids = new List<string>();
            ParentWorkgroups = new HashSet<Workgroup>();

            PropertyChanged += Workgroup_PropertyChanged;
            
        }

        private void Workgroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //child workgroups need to be updated when parent has changed
            if (e.PropertyName == nameof(IncludedInFilter))
            {
                foreach (var workgroup in Workgroups)
                {
                    workgroup.IncludedInFilter = IncludedInFilter;
                }
            }
        }

        /// <summary>
        /// These string lists of member Guids are held separately from the Users and Workgroups
        /// navigation sets.
        /// </summary>
        public List<string> UserMemberGuids { get; set; }
        public List<string> GroupMemberGuids { get; set; }

        public int WorkgroupId { get; set; }
        
        public string WorkgroupName { get; set; }

        [XmlIgnore]
        public virtual HashSet<User> Users { get; set; }

        [XmlIgnore]
        public virtual HashSet<Workgroup> Workgroups { get; set; }

        //Many to many self referencing reference: http://stackoverflow.com/questions/1856022/entity-framework-and-self-referencing-m2m-relationship
        [XmlIgnore]
        public virtual HashSet<Workgroup> ParentWorkgroups { get; set; }

    }
}
