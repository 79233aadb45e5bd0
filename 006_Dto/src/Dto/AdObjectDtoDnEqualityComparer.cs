/*
 * Treats two directory objects as equal when their distinguished names match ignoring case, so
 * hashed sets and lookups keep one entry per DN.
 */
using CalmeMex.ActiveDirectory.Dto;
using System;
using System.Collections.Generic;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdObjectDtoDnEqualityComparer : IEqualityComparer<AdObjectDto>
    {
        public bool Equals(AdObjectDto ado1, AdObjectDto ado2)
        {
            // Both objects and the first one's DN must be non-null; a null DN on the second simply
            // compares unequal.
            return ado1.DistinguishedName.Equals(ado2.DistinguishedName, StringComparison.InvariantCultureIgnoreCase);
        }

        public int GetHashCode(AdObjectDto obj)
        {
            // Null objects or DNs hash to 0, and other DNs use the same case-insensitive rule as
            // Equals, so equal names share a hash.
            if (obj == null || obj.DistinguishedName == null)
                return 0;
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.DistinguishedName);
        }
    }
}
