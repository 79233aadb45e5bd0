using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// What users, workgroups and organizational units share: their AD identity, their OU, and whether the filters include them
    /// (a change of IncludedInFilter is raised, so that OUs and workgroups pass it on to their children)
    /// </summary>
    public class ActiveDirectoryObjectModel : INotifyPropertyChanged
    {
        private bool _includedInFilter;

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid { get; set; }

        public string SID { get; set; }

        public string DistinguishedName { get; set; }

        public bool Deleted { get; set; }

        public bool IncludedInFilter
        {
            get { return _includedInFilter; }
            set
            {
                if (_includedInFilter == value)
                    return;
                _includedInFilter = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IncludedInFilter)));
            }
        }

        [XmlIgnore]
        public virtual OrganizationalUnit Owner { get; set; }
    }
}
