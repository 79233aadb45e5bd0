using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using CalmeMex.ActiveDirectory.Interfaces;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// Reads the attributes of a directory entry by their AD names
    /// </summary>
    public static class AdProperties
    {
        public static string DN(DirectoryEntry entry) => Text(entry, "distinguishedName");

        public static string Email(DirectoryEntry entry) => Text(entry, "mail");

        public static string SamAccountName(DirectoryEntry entry) => Text(entry, "sAMAccountName");

        public static string UPN(DirectoryEntry entry) => Text(entry, "userPrincipalName");

        public static string WhenCreated(DirectoryEntry entry) => Text(entry, "whenCreated");

        public static string UsersForenameSurname(DirectoryEntry entry) =>
            $"{Text(entry, "givenName")} {Text(entry, "sn")}".Trim();

        public static int UserAccountControlInteger(IDirectoryEntry entry) =>
            Convert.ToInt32((entry.Properties["userAccountControl"] as PropertyValueCollection)?.Value ?? 0);

        /// <summary>
        /// The distinguished names of a group's members
        /// </summary>
        public static List<string> GroupMemberDns(DirectoryEntry groupEntry, ILogger logger)
        {
            var members = groupEntry.Properties["member"].Cast<object>().Select(o => o.ToString()).ToList();
            logger.Trace($"Group {DN(groupEntry)} has {members.Count} members.");
            return members;
        }

        internal static string Text(DirectoryEntry entry, string attribute) =>
            entry.Properties.Contains(attribute) ? entry.Properties[attribute].Value?.ToString() : null;
    }
}
