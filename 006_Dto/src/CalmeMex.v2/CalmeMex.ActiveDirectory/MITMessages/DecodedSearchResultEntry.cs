/*
 * Wraps one directory object, read from either a protocol search result or a DirectoryEntry, as a
 * list of decoded attributes and exposes common account fields as typed properties. Both
 * constructors fill the same list, and every property reads through the name indexer, usually
 * taking the first decoded value. A missing attribute gives null, or a fallback default where the
 * property supplies one.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Linq;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory
{
    public class DecodedSearchResultEntry
    {
        public string DistinguishedName => this["distinguishedName"]?.DecodedValue[0];
        public string SamAccountName => this["sAMAccountName"]?.DecodedValue[0];
        public string ObjectGuid => this["objectGUID"]?.DecodedValue[0];
        public string Name => this["name"]?.DecodedValue[0];
        /// <summary>
        /// Gives null when the attribute is missing, whereas MemberOf gives an empty list; each
        /// call builds a new list, so editing it does not change the stored attribute.
        /// </summary>
        public List<string> ObjectClass => this["objectClass"]?.DecodedValue.ToList();
        public string ObjectSid => this["objectSid"]?.DecodedValue[0];
        public List<string> MemberOf => this["memberOf"]?.DecodedValue.ToList() ?? new List<string>();
        public List<string> MemberOfGuids { get; set; }
        /// <summary>
        /// A missing attribute gives null, but a present value that is not an integer makes
        /// int.Parse throw.
        /// </summary>
        public int? UserAccountControl => this["userAccountControl"] == null ? (int?)null : int.Parse(this["userAccountControl"]?.DecodedValue[0]);
        /// <summary>
        /// Bit 2 is the account-disabled flag: 514 (512|2) gives false, 512 gives true, and a
        /// missing value counts as 0 and gives true.
        /// </summary>
        public bool Enabled => ((UserAccountControl ?? 0) & 2) != 2;
        /// <summary>
        /// A missing or non-numeric value gives 0.
        /// </summary>
        public int SamAccountType => int.TryParse(this["sAMAccountType"]?.DecodedValue[0], out var value) ? value : 0;
        public DateTime AccountExpires
        {
            get
            {
                var adTimeString = this["accountExpires"]?.DecodedValue?[0];
                return GetDateTimeFromAdLargeInteger(adTimeString);
            }
        }
        public string DisplayName => this["displayName"]?.DecodedValue[0];
        public string Email => this["mail"]?.DecodedValue[0];
        public string FirstName => this["givenName"]?.DecodedValue[0];
        public string PrimaryGroupid => this["primaryGroupID"]?.DecodedValue?[0];
        /// <summary>
        /// bool.TryParse ignores case, so "TRUE" gives true; a missing value gives false.
        /// </summary>
        public bool IsDeleted => bool.TryParse(this["isDeleted"]?.DecodedValue[0], out var value) ? value : false;
        public string LastName => this["sn"]?.DecodedValue[0];
        public string TelephoneNumber => this["telephoneNumber"]?.DecodedValue[0];
        public string UPN => this["userPrincipalName"]?.DecodedValue[0];

        /// <summary>
        /// One decoded item per source attribute, in source order.
        /// </summary>
        List<DecodedDirectoryAttribute> DecodedDirectoryAttributes { get; set; }
        public DecodedSearchResultEntry(SearchResultEntry searchResultEntry, ILogger logger)
        {
            DecodedDirectoryAttributes = new List<DecodedDirectoryAttribute>();
            if (searchResultEntry.Attributes.Values != null)
            {
                foreach (DirectoryAttribute directoryAttribute in searchResultEntry.Attributes.Values)
                {
                    DecodedDirectoryAttributes.Add(new DecodedDirectoryAttribute(directoryAttribute, logger));
                }
            }
        }
        public DecodedSearchResultEntry(DirectoryEntry entry, ILogger logger)
        {
            DecodedDirectoryAttributes = new List<DecodedDirectoryAttribute>();
            if (entry.Properties.Values != null)
            {
                foreach (PropertyValueCollection directoryAttribute in entry.Properties)
                {
                    DecodedDirectoryAttributes.Add(new DecodedDirectoryAttribute(directoryAttribute, logger));
                }
            }
        }
        /// <summary>
        /// Matches names with case-sensitive string equality and returns the first match; the
        /// setter removes that match and appends the new item at the end.
        /// </summary>
        public DecodedDirectoryAttribute this[string name]
        {
            get
            {
                return DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == name);
            }
            set
            {
                var item = DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == name);
                if (item != null)
                {
                    DecodedDirectoryAttributes.Remove(item);
                }
                DecodedDirectoryAttributes.Add(value);
            }
        }
        /// <summary>
        /// Reads the value as a Windows file time (100-nanosecond ticks since 1601 UTC); 0 and
        /// long.MaxValue mean no expiry, and unparseable or out-of-range input also gives
        /// DateTime.MaxValue, e.g. 864000000000 gives 1601-01-02 UTC.
        /// </summary>
        private DateTime GetDateTimeFromAdLargeInteger(string adTimeString)
        {
            DateTime time = DateTime.MaxValue;
            if (long.TryParse(adTimeString, out long time1))
            {
                if (time1 == 0 || time1 == long.MaxValue)
                {
                    return DateTime.MaxValue;
                }

                try
                {
                    time = DateTime.FromFileTimeUtc(time1);
                }
                catch
                {
                    return DateTime.MaxValue;
                }
            }
            return time;
        }

    }
}
