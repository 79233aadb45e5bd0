using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// What kind a directory object is, and the group memberships of users, in the domain of the machine this runs on
    /// </summary>
    public static class DesktopAdFuncs
    {
        private const int SecurityGroupFlag = unchecked((int)0x80000000);
        private const string DomainUsersPrimaryGroupId = "513";

        public static AdSamAccountType IdentifyObjectType(int samAccountType)
        {
            switch ((AdSamAccountType)samAccountType)
            {
                case AdSamAccountType.SAM_GROUP_OBJECT:
                case AdSamAccountType.SAM_NON_SECURITY_GROUP_OBJECT:
                case AdSamAccountType.SAM_ALIAS_OBJECT:
                case AdSamAccountType.SAM_NON_SECURITY_ALIAS_OBJECT:
                    return AdSamAccountType.Group;
                default:
                    return (AdSamAccountType)samAccountType;
            }
        }

        public static AdSimpleObjectType GetSimpleObjectType(DirectoryEntry entry)
        {
            var objectClasses = entry.Properties["objectClass"].Cast<object>().Select(o => o.ToString()).ToList();

            if (objectClasses.Contains("organizationalUnit"))
                return AdSimpleObjectType.OU;
            if (objectClasses.Contains("group"))
            {
                int groupType = Convert.ToInt32(entry.Properties["groupType"].Value ?? 0);
                return (groupType & SecurityGroupFlag) != 0 ? AdSimpleObjectType.SecurityGroup : AdSimpleObjectType.NonSecurityGroup;
            }
            if (objectClasses.Contains("user") && !objectClasses.Contains("computer"))
                return AdSimpleObjectType.User;
            return AdSimpleObjectType.Unused;
        }

        public static bool IsOu(DirectoryEntry entry) => GetSimpleObjectType(entry) == AdSimpleObjectType.OU;

        public static bool IsUser(DirectoryEntry entry) => GetSimpleObjectType(entry) == AdSimpleObjectType.User;

        /// <summary>
        /// The users whose primary group is Domain Users: AD does not list them as members of the group
        /// </summary>
        public static List<AdUserDto> DomainUsersMembers(ILogger logger)
        {
            var users = new List<AdUserDto>();
            using (var domain = new AdDomain())
            using (var searcher = new DirectorySearcher(domain.Entry, $"(&(objectClass=user)(primaryGroupID={DomainUsersPrimaryGroupId}))") { PageSize = 1000 })
            using (SearchResultCollection results = searcher.FindAll())
            {
                foreach (SearchResult result in results)
                {
                    using (DirectoryEntry entry = result.GetDirectoryEntry())
                    {
                        if (AdObjectDtoFactory.CreateFrom(entry, logger) is AdUserDto user)
                            users.Add(user);
                    }
                }
            }
            logger.Trace($"Domain Users holds {users.Count} users by primary group.");
            return users;
        }

        /// <summary>
        /// The distinguished names of the groups the user (UPN, email or DOMAIN\name) is a member of, from the domain of the machine this runs on
        /// </summary>
        public static List<string> GetAdGroupsForUserFromUpn(string upn)
        {
            string name = AdUser.EscapeLdapFilterValue(upn.Substring(upn.IndexOf('\\') + 1));
            using (var domain = new AdDomain())
            using (var searcher = new DirectorySearcher(domain.Entry, $"(&(objectClass=user)(|(userPrincipalName={name})(mail={name})(sAMAccountName={name})))"))
            {
                SearchResult user = searcher.FindOne();
                return user == null
                    ? new List<string>()
                    : user.Properties["memberOf"].Cast<object>().Select(o => o.ToString()).ToList();
            }
        }

        /// <summary>
        /// Whether the user (DOMAIN\name, UPN or email) is a member of the group with that common name
        /// </summary>
        public static bool UserIsMemberOfGroup(string userName, string groupName)
        {
            return GetAdGroupsForUserFromUpn(userName)
                .Any(dn => new DistinguishedNameParser(dn).RDNs[0].Value.Equals(groupName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
