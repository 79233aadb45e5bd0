/*
 * Holds a group credential's name and description, ordered ordinally by Name, then by Description.
 * Equals and GetHashCode use the same two fields and ignore AccountTemplateGroupCredentialId.
 */
namespace CalmeMex.Model.Common.DesktopClient
{
    using System;

    public class GroupCredential : NotifyPropertyChangedBase, System.IComparable<GroupCredential>
    {
        private string _Name;
        private string _Description;

        public int AccountTemplateGroupCredentialId { get; set; }

        public string Name
        {
            get { return _Name; }
            set { SetField(ref _Name, value); }
        }
        public string Description
        {
            get { return _Description; }
            set { SetField(ref _Description, value); }
        }

        public GroupCredential()
        {
        }

        /// <summary>
        /// A null source leaves every field at its default.
        /// </summary>
        public GroupCredential(GroupCredential copyFrom)
        {
            CopyFrom(copyFrom);
        }

        public void CopyFrom(GroupCredential copyFrom)
        {
            if (copyFrom == null)
                return;
            AccountTemplateGroupCredentialId = copyFrom.AccountTemplateGroupCredentialId;
            Name = copyFrom.Name;
            Description = copyFrom.Description;
        }

        /// <summary>
        /// ("A", "x") against ("A", "y") ties on Name, so Description decides and the result is
        /// negative.
        /// </summary>
        public int CompareTo(GroupCredential other)
        {
            int result = string.CompareOrdinal(Name, other.Name);
            return result != 0 ? result : string.CompareOrdinal(Description, other.Description);
        }

        public override bool Equals(object compareTo)
        {
            var casted = compareTo as GroupCredential;
            return (casted != null && CompareTo(casted) == 0);
        }
        public override int GetHashCode()
        {
            // Null strings hash as "", so null and empty values hash alike.
            return (Name ?? "").GetHashCode() * (Description ?? "").GetHashCode();
        }
    }
}
