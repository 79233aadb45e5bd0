/*
 * Decides whether a directory object or a DN falls under a set of root DNs by matching normalized
 * distinguished names as suffixes. ObjectIsUnderRoots tries each root first against the object's
 * own DN and then against each DN in its MemberOf list, so a group under a root also counts.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Ldap
{
    public static class AdHelper
    {
        public static bool ObjectIsUnderRoots(List<string> rootDns, AdObjectDto adObject)
        {
            // Null inputs give false rather than throwing.
            if (rootDns == null || adObject == null)
                return false;

            foreach (var rootDn in rootDns)
            {
                if (IsInFilter(rootDn, adObject))
                {
                    return true;
                }     
            }

            return false;
        }
        
        private static bool IsInFilter(string filterDn, AdObjectDto adObject)
        {
            if (ParentDnContainsChildDn(filterDn,adObject.DistinguishedName))
            {
                return true;
            }
            // MemberOf is non-null after construction because AdObjectDto's constructor sets it.
            foreach (var group in adObject.MemberOf)
            {
                if (ParentDnContainsChildDn(filterDn,group))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool ParentDnContainsChildDn(string parentDn, string childDn)
        {
            // Both DNs lose the space after commas, are lowercased and trimmed. For example,
            // "CN=Ann, OU=Sales,DC=corp" becomes "cn=ann,ou=sales,dc=corp", which ends with
            // "ou=sales,dc=corp", so the result is true.
            var t = parentDn.Replace(", ", ",").ToLowerInvariant().Trim();
            return childDn.Replace(", ", ",").ToLowerInvariant().Trim().EndsWith(t);
        }

        public static bool TargetDnIsUnderRoots(List<string> rootDns, string targetDn)
        {
            foreach (var rootDn in rootDns)
            {
				if (ParentDnContainsChildDn(rootDn, targetDn))
                {
                    return true;
                }     
            }

            return false;
        }

    }
}
