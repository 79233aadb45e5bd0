/*
 * Decides whether a directory object or a distinguished name falls under any of a list of root
 * DNs. Both public checks loop over the roots. For an object, its own DN is tested first and then
 * each DN in its MemberOf list, all through one case-insensitive suffix comparison.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Dto
{
    public static class AdHelper
    {
        public static bool ObjectIsUnderRoots(List<string> rootDns, AdObjectDto adObject)
        {
            // A null root list or a null object is treated as not under any root.
            if (rootDns == null || adObject == null)
            {
                return false;
            }

            foreach (var root in rootDns)
            {
                if (IsInFilter(root, adObject))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsInFilter(string filterDn, AdObjectDto adObject)
        {
            //This is a hack because MS Entra doesn't allow people
            //to use Builtin - Domain Users type groups
            var user = adObject as AdUserDto;
            // A user with primary group id 513 matches any filter DN containing "Domain Users",
            // without needing that group to appear in MemberOf.
            if (user != null && filterDn.Contains("Domain Users") && user.PrimaryGroupId == "513")
            {
                return true;
            }

            if (ParentDnContainsChildDn(filterDn, adObject.DistinguishedName))
            {
                return true;
            }

            foreach (var parentDn in adObject.MemberOf)
            {
                if (ParentDnContainsChildDn(filterDn, parentDn))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool ParentDnContainsChildDn(string parentDn, string childDn)
        {
            //Need to strip whitespace from the comma separated list; so Entra likes it 
            var parent = parentDn.Replace(", ", ",").ToLowerInvariant().Trim();

            var childList = childDn.Replace(", ", ",").ToLowerInvariant().Trim();

            // Matches by suffix after removing the space after each comma and lowercasing. For
            // example, "OU=Sales, DC=x" contains "CN=Ann,OU=Sales,DC=x".
            return childList.EndsWith(parent);
        }

        public static bool TargetDnIsUnderRoots(List<string> rootDns, string targetDn)
        {
            // An empty root list returns false.
            foreach (var root in rootDns)
            {
                if (ParentDnContainsChildDn(root, targetDn))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
