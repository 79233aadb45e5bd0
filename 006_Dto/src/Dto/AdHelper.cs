using CalmeMex.Model.Common.DesktopClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalmeMex.ActiveDirectory.Dto
{
    public static class AdHelper
    {
        /// <summary>
        /// Is the given object inside the lists of roots containing OUs and Groups?
        /// </summary>
        public static bool ObjectIsUnderRoots(List<string> rootDns, AdObjectDto adObject)
        {
            if (rootDns == null || adObject == null)
                return false;
            foreach (var dn in rootDns)
            {
                if (IsInFilter(dn, adObject))
                    return true;
            }
            return false;
        }

        private static bool IsInFilter(string filterDn, AdObjectDto adObject)
        {
            // special-case for Domain Users if we are in one of our filter sets
            var adUser = adObject as AdUserDto;
            if (adUser != null && filterDn.Contains("Domain Users") && adUser.PrimaryGroupId == "513")
                return true;

            // If we are an OU or Group contained by a group or OU specified in our filters
            // e.g. a user is in an Ou that is contained by an object specified in a filter
            if (ParentDnContainsChildDn(filterDn, adObject.DistinguishedName))
                return true;
            // If a user is a 'member of' a group specified in our filters
            foreach (var memberOf in adObject.MemberOf)
            {
                if (ParentDnContainsChildDn(filterDn, memberOf))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Is AD object is contained inside the path specified by root?
        /// </summary>
        public static bool ParentDnContainsChildDn(string parentDn, string childDn)
        {
            // Tidy up strings for comparison
            var parent = parentDn.Replace(", ", ",").ToLowerInvariant().Trim();
            var child = childDn.Replace(", ", ",").ToLowerInvariant().Trim();
            return child.EndsWith(parent);
        }

        public static bool TargetDnIsUnderRoots(List<string> rootDns, string targetDn)
        {
            foreach (var rootDn in rootDns)
            {
                if (AdHelper.ParentDnContainsChildDn(rootDn, targetDn))
                    return true;
            }
            return false;
        }
    }
}
