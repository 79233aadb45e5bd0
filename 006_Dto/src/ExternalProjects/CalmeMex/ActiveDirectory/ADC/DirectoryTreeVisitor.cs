/*
 * Walks an Active Directory subtree and builds de-duplicated DTO collections of its OUs, groups
 * and users, keyed by distinguished name. FullScanOfDomain resets all state. Then, for each root
 * DN, it walks the child tree to visit OUs and users, and afterwards searches that root for groups
 * and visits their members. Each object becomes a factory-built DTO, and the matching Visit method
 * keeps the first DTO seen for each DN. OU and group visits raise events, while users accumulate
 * in VisitedUsers for the caller to read.
 */
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

namespace CalmeMex.ActiveDirectory.ADC
{
    public class DirectoryTreeVisitor : IDisposable
    {
        /// <summary>
        /// Users collected so far, keyed by distinguished name; the first DTO seen for a DN is kept
        /// and later ones are dropped. It becomes null after Dispose.
        /// </summary>
        public Dictionary<string, AdUserDto> VisitedUsers { get; private set; }
        private Dictionary<string, AdGroupDto> _visitedGroups = new Dictionary<string, AdGroupDto>();
        private Dictionary<string, AdOuDto> _visitedOus = new Dictionary<string, AdOuDto>();
        private readonly ILogger _logger;
        /// <summary>
        /// When set, root and group-search DNs go through
        /// DistinguishedNameParser.EscapeDistinguishedName before being put into an LDAP path;
        /// member DNs in ProcessGroupMembers only have "/" escaped.
        /// </summary>
        private readonly bool _escapeDistinguishedNames;
        /// <summary>
        /// True only while FullScanOfDomain runs; ProcessDomainUsersGroup uses it to expand Domain
        /// Users once per scan even if several roots contain that group.
        /// </summary>
        private bool _fullScanInProgress;
        /// <summary>
        /// Set once Domain Users has been expanded in the current full scan, and cleared at the
        /// start of each scan.
        /// </summary>
        private bool _domainUsersProcessed;

        public DirectoryTreeVisitor(bool escapeDistinguishedNames, ILogger logger)
        {
            this._logger = logger;
            VisitedUsers = new Dictionary<string, AdUserDto>();
            _escapeDistinguishedNames = escapeDistinguishedNames;
        }

        /// <summary>
        /// Raised on every OU visit, including repeats; the args carry the stored DTO and whether
        /// this was the first time its DN was seen.
        /// </summary>
        public event EventHandler<DirectoryVisitEventArgs> OnVisitOu;
        /// <summary>
        /// Raised on every group visit with the same first-occurrence flag as OU visits.
        /// </summary>
        public event EventHandler<DirectoryVisitEventArgs> OnVisitGroup;

        /// <summary>
        /// Clears earlier results so they describe only these roots, while objects reached from
        /// overlapping roots merge by DN. The flag is reset in finally, so a later direct call to
        /// ProcessDomainUsersGroup is not blocked after a failure.
        /// </summary>
        public void FullScanOfDomain(string domainName, string baseDn, List<string> filterDns)
        {
            _fullScanInProgress = true;
            try
            {
                _visitedOus.Clear();
                _visitedGroups.Clear();
                VisitedUsers.Clear();
                _domainUsersProcessed = false;

                // Failures for one root are caught inside ScanFilteredTree, so the remaining roots
                // are still scanned.
                foreach (string filterdn in filterDns)
                {
                    ScanFilteredTree(domainName, filterdn);
                }
            }
            finally
            {
                _fullScanInProgress = false;
            }
        }

        private void ScanFilteredTree(string domainName, string filterQuery)
        {
            _logger.Trace($"Syncing directory path \"LDAP://{domainName}/{filterQuery}\".");

            string escapedFilter = _escapeDistinguishedNames ? DistinguishedNameParser.EscapeDistinguishedName(filterQuery) : filterQuery;
            string directoryPath = $"LDAP://{domainName}/{escapedFilter}";

            try
            {
                using (DirectoryEntry entry = new DirectoryEntry(directoryPath))
                {
                    // The tree walk runs first, so users found as OU children are stored before
                    // group members are visited; a later member visit with the same DN returns
                    // that stored DTO.
                    RecurseObjectStructure(entry);
                    // The group search starts from the root's own DN, read back from the bound
                    // entry.
                    RecurseGroupEntries(AdProperties.DN(entry));
                    entry.Close();
                }
            }
            catch (DirectoryServicesCOMException dsc)
            {
                // Any exception aborts the rest of this root only; COM errors such as an
                // unreachable path are logged as warnings, and everything else as errors.
                _logger.Warn($"Unable to scan root \"LDAP://{domainName}/{filterQuery}\". " + dsc.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Error scanning root \"LDAP://{domainName}/{filterQuery}\".");
            }
        }

        /// <summary>
        /// Builds a DTO through AdObjectDtoFactory and dispatches it, returning null when the
        /// factory cannot produce one for the entry.
        /// </summary>
        private AdObjectDto Visit(DirectoryEntry entry)
        {
            if (entry == null)
            {
                throw new ArgumentNullException("entry", "A directory entry must be supplied");
            }

            AdObjectDto adObject = AdObjectDtoFactory.CreateFrom(entry, _logger);
            if (adObject == null)
            {
                _logger.Trace($"Null AD Object for {entry.Name}  {entry.Guid}");
                return null;
            }

            return Visit(adObject);
        }

        /// <summary>
        /// Routes a DTO by its DtoType and returns the stored instance for its DN, which may be an
        /// earlier DTO rather than the argument. Unsupported types return null after a trace. The
        /// argument must not be null, because DtoType is read directly.
        /// </summary>
        public AdObjectDto Visit(AdObjectDto adObject)
        {
            AdObjectDto visitedObject;

            switch (adObject.DtoType)
            {
                case AdDtoType.adOU:

                    visitedObject = VisitOu(adObject as AdOuDto);
                    break;


                case AdDtoType.adGroup:

                    visitedObject = VisitSecurityGroup(adObject as AdGroupDto);
                    break;


                case AdDtoType.adUser:

                    visitedObject = VisitUser(adObject as AdUserDto);
                    break;

                default:

                    visitedObject = null;
                    _logger.Trace("Visitied unsupported object type " + adObject.DtoType.ToString() + " | " + adObject.DistinguishedName);
                    break;
            }

            return visitedObject;
        }

        /// <summary>
        /// Entries whose simple type is not OU are ignored, so callers may pass any entry.
        /// </summary>
        private void VisitOu(DirectoryEntry entry)
        {
            if (DesktopAdFuncs.GetSimpleObjectType(entry) != AdSimpleObjectType.OU)
            {
                return;
            }

            _logger.Trace("Visit OU: " + AdProperties.DN(entry));

            AdOuDto ouDto = AdObjectDtoFactory.CreateFrom(entry, _logger) as AdOuDto;
            VisitOu(ouDto);
        }

        /// <summary>
        /// The first DTO for a DN is stored. On a repeat, the stored one is reported with
        /// firstOccurance false and the new DTO is discarded.
        /// </summary>
        private AdOuDto VisitOu(AdOuDto ouDto)
        {
            AdOuDto visitedOu;

            bool firstOccurance = false;

            if (!_visitedOus.TryGetValue(ouDto.DistinguishedName, out visitedOu))
            {
                _visitedOus.Add(ouDto.DistinguishedName, ouDto);
                visitedOu = ouDto;
                firstOccurance = true;
            }

            OnVisitOu?.Invoke(this, new DirectoryVisitEventArgs(visitedOu, firstOccurance));
            return visitedOu;
        }

        /// <summary>
        /// Returns null for entries whose simple type is not SecurityGroup.
        /// </summary>
        private AdGroupDto VisitSecurityGroup(DirectoryEntry entry)
        {
            if (DesktopAdFuncs.GetSimpleObjectType(entry) != AdSimpleObjectType.SecurityGroup)
            {
                return null;
            }

            string currentDN = AdProperties.DN(entry);
            _logger.Trace("Visit Group: " + currentDN);
            AdGroupDto groupDto = AdObjectDtoFactory.CreateFrom(entry, _logger) as AdGroupDto;
            return VisitSecurityGroup(groupDto);

        }

        private AdGroupDto VisitSecurityGroup(AdGroupDto groupDto)
        {
            AdGroupDto visitedGroup;

            bool firstOccurance = false;

            if (!_visitedGroups.TryGetValue(groupDto.DistinguishedName, out visitedGroup))
            {
                _visitedGroups.Add(groupDto.DistinguishedName, groupDto);
                visitedGroup = groupDto;
                firstOccurance = true;
            }

            OnVisitGroup?.Invoke(this, new DirectoryVisitEventArgs(visitedGroup, firstOccurance));
            return visitedGroup;
        }

        /// <summary>
        /// Non-user entries are skipped, and any exception while reading or converting the entry is
        /// only traced, so one bad member does not stop the calling loop.
        /// </summary>
        private void VisitUser(DirectoryEntry entry)
        {
            try
            {
                _logger.Trace("VisitUser (DE): " + entry?.Name);
                if (DesktopAdFuncs.GetSimpleObjectType(entry) != AdSimpleObjectType.User)
                {
                    _logger.Trace($"VisitUser (DE): Entry is not a user");
                    return;
                }

                string currentDN = AdProperties.DN(entry);
                _logger.Trace("Visit User: " + currentDN);
                AdUserDto userDto = AdObjectDtoFactory.CreateFrom(entry, _logger) as AdUserDto;
                VisitUser(userDto);
            }
            catch(Exception ex)
            {
                _logger.Trace("VisitUser (DE): EXCEPTION - " + ex.Message + " for " + entry?.Name);
            }


        }

        /// <summary>
        /// Users with a null DTO or a blank UPN are rejected with null and never stored. Unlike OUs
        /// and groups, no event is raised, and the result is the stored DTO for the DN.
        /// </summary>
        private AdUserDto VisitUser(AdUserDto userDto)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(userDto?.UPN))
                {
                    _logger.Trace("VisitUser (DTO): " + (userDto == null ? "Null user" : "No UPN where DN is " + userDto.DistinguishedName));
                    return null;
                }

                AdUserDto visitedUser;

                if (!VisitedUsers.TryGetValue(userDto.DistinguishedName, out visitedUser))
                {
                    VisitedUsers.Add(userDto.DistinguishedName, userDto);
                    visitedUser = userDto;
                }

                _logger.Trace("VisitUser (DTO): " + visitedUser.DistinguishedName);
                return visitedUser;
            }
            catch (Exception ex)
            {
                _logger.Trace("VisitUser (DTO): EXCEPTION - " + ex.Message + " for " + userDto?.DistinguishedName);
            }
            return null;
        }

        /// <summary>
        /// Depth-first walk over Children in which the OU check wins over the user check. Only OUs
        /// and users are visited, but the recursion descends through every child, including
        /// containers of other types.
        /// </summary>
        private void RecurseObjectStructure(DirectoryEntry currentEntry)
        {
            if (DesktopAdFuncs.IsOu(currentEntry))
            {
                VisitOu(currentEntry);
            }
            else if (DesktopAdFuncs.IsUser(currentEntry))
            {
                VisitUser(currentEntry);
            }

            // Each child is closed and disposed in finally, so handles are released even when the
            // recursion below throws; the exception still propagates to ScanFilteredTree.
            foreach (DirectoryEntry subEntry in currentEntry.Children)
            {
                try
                {
                    RecurseObjectStructure(subEntry);
                }
                finally
                {
                    subEntry.Close();
                    subEntry.Dispose();
                }
            }
        }

        private void RecurseGroupEntries(string currentDn)
        {
            string escapedDistinguishedName = _escapeDistinguishedNames ? DistinguishedNameParser.EscapeDistinguishedName(currentDn) : currentDn;

            using (DirectoryEntry currentEntry = new DirectoryEntry($"LDAP://{escapedDistinguishedName}"))
            using (DirectorySearcher ds = new DirectorySearcher(currentEntry))
            {
                // A non-zero PageSize makes the searcher use paged results, so groups beyond the
                // server's per-query limit are still returned; CacheResults false keeps results
                // from being held client-side.
                ds.PageSize = 1000;
                ds.CacheResults = false;
                ds.Filter = "(objectCategory=group)";

                using (SearchResultCollection searchResults = ds.FindAll())
                {
                    foreach (SearchResult searchResult in searchResults)
                    {
                        using (DirectoryEntry groupEntry = searchResult.GetDirectoryEntry())
                        {
                            groupEntry.Options.PageSize = 1000;
                            // Visit goes through the factory and the DtoType switch, so the group
                            // is stored and OnVisitGroup is raised. A null result skips member
                            // processing.
                            AdGroupDto groupDto = Visit(groupEntry) as AdGroupDto;
                            if (groupDto != null)
                            {
                                // Domain Users membership comes from
                                // DesktopAdFuncs.DomainUsersMembers rather than the group's member
                                // attribute.
                                if (groupDto.IsDomainUsersGroup)
                                {
                                    _logger.Trace("Hit Domain Users: CurrentDN is " + currentDn);
                                    ProcessDomainUsersGroup(groupDto);
                                }
                                else
                                {
                                    _logger.Trace("GROUP TO SCAN: " + groupDto.DistinguishedName);

                                    ProcessGroupMembers(groupEntry);
                                }
                            }
                            groupEntry.Close();
                        }
                    }
                    currentEntry.Close();
                    searchResults.GetEnumerator().MoveNext();
                }
            }
        }

        /// <summary>
        /// Reads member DNs through AdProperties.GroupMemberDns and visits each one as a user;
        /// VisitUser ignores non-user members, so nested groups are not expanded here.
        /// </summary>
        private void ProcessGroupMembers(DirectoryEntry groupEntry)
        {
            groupEntry.Options.PageSize = 1000;

            var memberDns = AdProperties.GroupMemberDns(groupEntry, _logger);
            foreach (string memberdn in memberDns)
            {
                using (DirectoryEntry memberEntity = new DirectoryEntry("LDAP://" + memberdn.Replace("/", "\\/")))
                {
                    VisitUser(memberEntity);
                    memberEntity.Close();
                }
            }


        }

        /// <summary>
        /// Visits every member of a GroupPrincipal, then runs the group search beneath each
        /// member's DN. Member DNs are collected first, so every principal is disposed before any
        /// search starts. The argument is cast to GroupPrincipal, so it is expected to be a group.
        /// </summary>
        private void ProcessRegularSecurityGroup(Principal searchResult)
        {

            var memberDtos = new List<string>();

            var groudp = (searchResult as GroupPrincipal);
            foreach (Principal prn in groudp.Members)
            {
                try
                {
                    using (DirectoryEntry directoryEntryResult = (DirectoryEntry)prn.GetUnderlyingObject())
                    {
                        AdObjectDto ado = Visit(directoryEntryResult);
                        if (ado != null)
                        {
                            memberDtos.Add(ado.DistinguishedName);
                        }
                        directoryEntryResult.Close();
                    }
                }
                finally
                {
                    prn.Dispose();
                }

            }

            foreach (string directoryEntryResult in memberDtos)
            {
                RecurseGroupEntries(directoryEntryResult);
            }
        }

        /// <summary>
        /// During a full scan this expands the group at most once; called outside a scan, it
        /// expands the group on every call. Each user with a UPN is stored or matched by DN and
        /// then given the group's membership.
        /// </summary>
        public void ProcessDomainUsersGroup(AdGroupDto domainUsersGroup)
        {
            _logger.Trace("Handling Domain Users group");

            if (_fullScanInProgress)
            {
                if (_domainUsersProcessed)
                {
                    _logger.Trace("- Already processed, not doing so again");
                    return;
                }
                _domainUsersProcessed = true;
            }

            List<AdUserDto> users = DesktopAdFuncs.DomainUsersMembers(_logger);
            foreach (AdUserDto userDto in users)
            {
                AdUserDto visitedUserDto = VisitUser(userDto);
                if (visitedUserDto != null)
                {
                    MakeUserMemberOfDomainUsersGroup(domainUsersGroup, visitedUserDto);
                }
            }
        }

        /// <summary>
        /// Adds the group's Guid and DN to the user only when absent, so repeated Domain Users
        /// processing leaves one entry of each.
        /// </summary>
        private void MakeUserMemberOfDomainUsersGroup(AdGroupDto domainUsersGroup, AdUserDto adUser)
        {
            if (!adUser.MemberOfGuids.Contains(domainUsersGroup.Guid))
            {
                adUser.MemberOfGuids.Add(domainUsersGroup.Guid);
            }

            if (!adUser.MemberOf.Contains(domainUsersGroup.DistinguishedName))
            {
                adUser.MemberOf.Add(domainUsersGroup.DistinguishedName);
            }
        }
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the managed collections are released, and they are left null, so the visitor cannot
        /// scan again after disposal; repeat calls do nothing because of disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    VisitedUsers.Clear();
                    VisitedUsers = null;
                    _visitedGroups.Clear();
                    _visitedGroups = null;
                    _visitedOus.Clear();
                    _visitedOus = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
