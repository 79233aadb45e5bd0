/*
 * Defines the common shape of a directory object, along with a comparer that treats two objects as
 * equal when their distinguished names match, ignoring case.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Ldap
{
    public class AdObjectDto
    {
        public string Guid { get; set; }
        public string DistinguishedName { get; set; }
        public string Name { get; set; }
        public List<string> MemberOf { get; set; }  // the dns
        public List<string> MemberOfGuids { get; set; }
        public bool Enabled { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Both membership lists start empty, so AdHelper can enumerate MemberOf without a null
        /// check.
        /// </summary>
        public AdObjectDto()
        {
            MemberOf = new List<string>();
            MemberOfGuids = new List<string>();
        }
    }
    public class AdObjectDtoDnEqualityComparer : IEqualityComparer<AdObjectDto>
    {
        public bool Equals(AdObjectDto ado1, AdObjectDto ado2)
        {
            return ado1.DistinguishedName.Equals(ado2.DistinguishedName, System.StringComparison.InvariantCultureIgnoreCase);
        }
        public int GetHashCode(AdObjectDto obj)
        {
            // A null object or a null DN hashes to zero.
            if (obj == null || obj.DistinguishedName == null)
                return 0;
            return System.StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.DistinguishedName);
        }
    }
}
