/*
 * Takes a full snapshot of a domain directory into the local database and also serves LDAP queries
 * over stored filters. FetchDirectoryStructure pauses event handling and stops the connector
 * Windows service. It then reads organizational units through DirectorySearcher, and security
 * groups and users through PrincipalSearcher, and links each unit to its parent. It drops
 * duplicate UPNs, wipes the tables through ClearAllData and saves the new graph in two passes. The
 * domain, container and credential properties come from whichever settings object was last
 * assigned, so the lookups that use them depend on a constructor or a prior scan having set them.
 */
using GalaSoft.MvvmLight.Ioc;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Infrastructure;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using CalmeMex.ActiveDirectory.EventMonitor.Helpers;
using System.ServiceProcess;
using System.Text;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    public class ActiveDirectoryService : IActiveDirectoryService
    {
        /// <summary>
        /// Set by StopCalmeMexAdcService when stopping fails and consumed by
        /// StartCalmeMexAdcService, which then skips the restart and resets the flag. The two must
        /// run as a Stop-then-Start pair for this to work.
        /// </summary>
        private bool _errorStoppingService = false;
        private readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
        private DomainConnectionSettings _connectionSettings = null;
        /// <summary>
        /// Assigning a non-null value copies its domain, credentials and domain DN into the private
        /// properties used by the PrincipalContext lookups. Assigning null clears only the backing
        /// field and leaves the last copied values in place.
        /// </summary>
        private DomainConnectionSettings ActiveDirectoryConnectionSettings
        {
            get { return _connectionSettings; }
            set
            {
                _connectionSettings = value;
                if (_connectionSettings != null)
                {
                    Domain = _connectionSettings.Domain;
                    Username = _connectionSettings.Username;
                    Password = _connectionSettings.Password;
                    Container = _connectionSettings.GetDomainDn();
                }
            }
        }
        private string Domain { get; set; }
        private string Username { get; set; }
        private string Password { get; set; }
        private string Container { get; set; }

        /// <summary>
        /// SimpleIoc builds the service through this constructor, which leaves the connection
        /// properties null until FetchDirectoryStructure assigns settings.
        /// </summary>
        [PreferredConstructor]
        public ActiveDirectoryService() {}

        public ActiveDirectoryService(DomainConnectionSettings connectionSettings)
        {
            ActiveDirectoryConnectionSettings = connectionSettings;
        }

        /// <summary>
        /// The returned structure and the database both end up holding the organizational units,
        /// the security groups and the users with unique UPNs. Every later occurrence of an
        /// already-seen UPN is added to duplicateUPNs instead of being kept.
        /// </summary>
        public DirectoryStructure FetchDirectoryStructure(DomainConnectionSettings connectionSettings, out List<string> duplicateUPNs, string protocol = "LDAP")
        {
            _logger.Debug($"Started AD Fill at {DateTime.Now.ToShortTimeString()}");

            ActiveDirectoryConnectionSettings = connectionSettings;
            duplicateUPNs = new List<string>();

            var result = new DirectoryStructure();

            try
            {
                // Event interpretation and the connector service stay off for the whole scan. The
                // finally block turns both back on even when the scan throws.
                EventInterpreterService.ProcessEvents = false;
                StopCalmeMexAdcService();

                string connString = $"{protocol}://{Domain}/{Container}";

                _logger.Trace($"Starting to query directory path: {connString}");
                using (var directoryEntry = new DirectoryEntry(connString, Username, Password))
                using (var searcher = new DirectorySearcher(directoryEntry))
                {
                    searcher.Filter = "(objectCategory=organizationalUnit)";
                    var results = searcher.FindAll();

                    foreach (SearchResult y in results)
                    {
                        result.OrganizationalUnits.Add(BuildOrganizationalUnit(y));
                    }
                }

                // Parent links are resolved only after every unit has been read, so a child can
                // find a parent that appears later in the search results.
                BuildOrganizationalUnitStructure(result.OrganizationalUnits);
                _logger.Debug("Built organizational units");

                var groupResult = new ConcurrentDictionary<string, Workgroup>();
                using (var ctx = new PrincipalContext(ContextType.Domain, Domain, Container, Username, Password))
                {
                    PrincipalSearchResult<Principal> adPrincipalGroups;
                    using (var searcher = new PrincipalSearcher(new GroupPrincipal(ctx)))
                    {
                        adPrincipalGroups = searcher.FindAll();

                        foreach (var res in adPrincipalGroups)
                        {
                            if (res is GroupPrincipal)
                            {
                                var group = res as GroupPrincipal;
                                // An unknown security flag (null) counts as false, so such groups
                                // are skipped along with distribution groups.
                                if (group.IsSecurityGroup.GetValueOrDefault())
                                {
                                    var gr = BuildWorkgroupFromActiveDirectory(group);
                                    // Groups without a distinguished name cannot be keyed and are
                                    // dropped.
                                    if (!string.IsNullOrEmpty(gr.DistinguishedName))
                                        groupResult.TryAdd(gr.DistinguishedName, gr);
                                }
                            }
                        }
                    }

                    _logger.Debug("Built groups");
                    var userBag = new ConcurrentBag<User>();

                    using (var searcher = new PrincipalSearcher(new UserPrincipal(ctx)))
                    {
                        // Users are built concurrently, each needing its own group lookups. A user
                        // that throws is only traced and left out of the bag, so one bad account
                        // does not abort the scan.
                        Parallel.ForEach(searcher.FindAll(),
                            userPrincipal =>
                            {
                                var distinguishedName = new StringBuilder();
                                try
                                {
                                    if (userPrincipal.GetUnderlyingObject() is DirectoryEntry)
                                    {
                                        User userToAdd = BuildUserFromActiveDirectory((DirectoryEntry)userPrincipal.GetUnderlyingObject(), (UserPrincipal)userPrincipal, new List<ActiveDirectoryFilter>());
                                        // Accounts lacking either a UPN or a sAMAccountName are
                                        // not stored.
                                        if (userToAdd.UPN != null && userToAdd.UserName != null)
                                        {
                                            userBag.Add(userToAdd);
                                            // The count is read while other threads may be adding,
                                            // so progress lines appear roughly every 1000 users.
                                            if (userBag.Count%1000 == 0)
                                                _logger.Info($"Processed {userBag.Count} users");
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _logger.Trace(distinguishedName.ToString());
                                    _logger.Trace(ex);
                                }
                            });
                    }

                    _logger.Debug($"Finished user parse at {DateTime.Now.ToShortTimeString()}");

                    foreach (var pair in groupResult)
                    {
                        result.Workgroups.Add(pair.Value);
                    }

                    // The first user seen with a UPN is kept and later ones are recorded. For
                    // example, three accounts sharing "a@corp" yield one stored user and two
                    // "a@corp" entries in duplicateUPNs. The bag's enumeration order decides which
                    // one is kept.
                    var hsetUpn = new HashSet<string>();
                    foreach (var user in userBag)
                    {
                        if (hsetUpn.Contains(user.UPN))
                        {
                            duplicateUPNs.Add(user.UPN);
                            _logger.Error($"Found a duplicate UPN: {user.UPN}");
                        }
                        else
                        {
                            hsetUpn.Add(user.UPN);
                            result.Users.Add(user);
                        }
                    }

                    _logger.Debug($"Finished hashset build at {DateTime.Now.ToShortTimeString()}");
                    _logger.Trace("Clearing existing data...");
                    // Existing rows are deleted only after all directory reads have succeeded, so
                    // a failed read leaves the previous snapshot intact.
                    ClearAllData();

                    using (var db = new EventMonitorContext())
                    {
                        foreach (var user in result.Users)
                            user.Workgroups = new HashSet<Workgroup>(user.Workgroups.Select(w => groupResult.GetOrAdd(w.DistinguishedName, w)));
                        db.Workgroups.AddRange(result.Workgroups);
                        db.Users.AddRange(result.Users);
                        db.OrganizationalUnits.AddRange(result.OrganizationalUnits);
                        // This first save stores groups, users and units. The nesting links below
                        // are set on the same tracked objects and are written by the second
                        // SaveChanges.
                        db.SaveChanges();

                        // This second pass over the group search results records nesting. For each
                        // security group, its direct members that are groups and that were also
                        // captured become children, with the reverse parent link set too.
                        foreach (var res in adPrincipalGroups)
                        {

                            try
                            {
                                var foundGroup = res as GroupPrincipal;
                                if (foundGroup != null)
                                {
                                    if (foundGroup.IsSecurityGroup.GetValueOrDefault())
                                    {
                                        // First throws when the parent group was not kept, for
                                        // example because it had no distinguished name. The catch
                                        // logs this and moves on to the next group.
                                        var parentWorkgroup = result.Workgroups.First(x => x.Guid == foundGroup.Guid);
                                        foreach (Principal parentPrincipal in foundGroup.GetMembers(false))
                                        {
                                            GroupPrincipal childGroup = parentPrincipal as GroupPrincipal;
                                            if (childGroup != null)
                                            {
                                                if (!string.IsNullOrEmpty(childGroup.DistinguishedName))
                                                {
                                                    var childWorkgroup =
                                                        result.Workgroups.FirstOrDefault(x => x.Guid == parentPrincipal.Guid);
                                                    // Member groups that are outside the captured set,
                                                    // such as non-security groups, are skipped.
                                                    if (childWorkgroup == null)
                                                        continue;

                                                    parentWorkgroup.Workgroups.Add(childWorkgroup);
                                                    childWorkgroup.ParentWorkgroups.Add(parentWorkgroup);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);
                            }
                        }

                        // Records the scan time in invariant-culture format. ClearAllData removes
                        // this entry at the start of the next full scan.
                        db.SystemParameters.Add(new SystemConfig()
                        {
                            ParameterName = "Last Full Active Directory Scan",
                            ParameterType = typeof(DateTime).Name,
                            ParameterValue = DateTime.Now.ToString(CultureInfo.InvariantCulture)
                        });
                        db.SaveChanges();
                    }

                }
            }
            catch (Exception e)
            {
                // Walks the whole inner-exception chain. For Entity Framework validation failures
                // it also logs each property error, because the top-level message does not list
                // them. The original exception is then rethrown.
                Exception ex = e;
                do
                {
                    _logger.Error(ex);
                    var valEx = ex as System.Data.Entity.Validation.DbEntityValidationException;
                    if (valEx != null)
                    {
                        foreach (System.Data.Entity.Validation.DbEntityValidationResult valRes in valEx.EntityValidationErrors)
                        {
                            foreach (System.Data.Entity.Validation.DbValidationError valErr in valRes.ValidationErrors)
                            {
                                _logger.Error($"{valErr.PropertyName}: {valErr.ErrorMessage}");
                            }
                        }
                    }
                    ex = ex.InnerException;
                }
                while (ex != null);

                throw;
            }
            finally
            {
                EventInterpreterService.ProcessEvents = true;
                StartCalmeMexAdcService();
            }

            return result;
        }

        private void StartCalmeMexAdcService()
        {
            // A failed stop means the service was left in an unknown state, so no start is
            // attempted. The flag is reset for the next scan.
            if (_errorStoppingService)
            {
                _errorStoppingService = false;
                return;
            }

            var service = new ServiceController("CalmeMex Active Directory Connector");
            try
            {
                // Waits up to 60 seconds. A timeout or a start failure is logged at Info level and
                // not rethrown, so the scan result is still returned.
                TimeSpan timeoutMilliseconds = TimeSpan.FromMilliseconds(60000);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeoutMilliseconds);

                _logger.Trace("UI has started the ADC Service");
            }
            catch (Exception ex)
            {
                _logger.Info(ex, "Error starting the ADC Service");
            }
        }

        private void StopCalmeMexAdcService()
        {
            var service = new ServiceController("CalmeMex Active Directory Connector");
            try
            {
                TimeSpan timeoutMilliseconds = TimeSpan.FromMilliseconds(60000);
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, timeoutMilliseconds);

                _logger.Trace("UI has stopped the ADC Service");
            }
            catch (Exception ex)
            {
                // Tells the following StartCalmeMexAdcService call not to restart the service.
                _errorStoppingService = true;
                _logger.Info(ex, "Error stopping the ADC Service");
            }
        }

        /// <summary>
        /// Takes the first value of each attribute and builds the Guid from the raw objectGUID
        /// bytes.
        /// </summary>
        public OrganizationalUnit BuildOrganizationalUnit(SearchResult searchResult)
        {
            var outResult = new OrganizationalUnit()
            {
                Name = searchResult.Properties["name"][0].ToString(),
                Guid = new Guid((byte[])searchResult.Properties["objectGUID"][0]),
                DistinguishedName = searchResult.Properties["distinguishedName"][0].ToString()
            };

            return outResult;
        }

        /// <summary>
        /// Also attaches the new unit to a parent already in organizationalUnits and adds it to
        /// that parent's Children. Units added before their parent stay unlinked.
        /// </summary>
        public OrganizationalUnit BuildOrganizationalUnit(SearchResultEntryFacade searchResult, HashSet<OrganizationalUnit> organizationalUnits)
        {
            var result = new OrganizationalUnit();
            result.Name = searchResult["name"].DecodedValue[0];
            result.Guid = new Guid(searchResult["objectGUID"].DecodedValue[0]); ;
            result.DistinguishedName = searchResult["distinguishedName"]?.DecodedValue[0];
            result.Owner = ParseDistinguishedNameForParentOU(result, organizationalUnits);
            result.Owner?.Children.Add(result);

            return result;
        }

        /// <summary>
        /// Checks a DN suffix after removing spaces and lowercasing. For example, parent "OU=Sales,
        /// DC=corp" and child "CN=G1,OU=Sales,DC=corp" both reduce to a string ending
        /// "ou=sales,dc=corp", so the result is true.
        /// </summary>
        public bool DoesParentContainChild(string parentDn, string childDn)
        {
            var lowered = parentDn.Replace(" ", "").ToLowerInvariant();
            return childDn.Replace(" ", "").ToLowerInvariant().EndsWith(lowered);
        }

        /// <summary>
        /// Searches from the domain root of the given settings, not from the stored properties.
        /// Results are copied into a list while the root entry is still open.
        /// </summary>
        public List<SearchResult> PerformActiveDirectoryQuery(string query, DomainConnectionSettings connectionSettings)
        {
            _logger.Trace($"AD Query: {query}");
            var result = new List<SearchResult>();

            using (var searchRoot = new DirectoryEntry($"{connectionSettings.Protocol}://{connectionSettings.Domain}/{connectionSettings.GetDomainDn()}",
                connectionSettings.Username, connectionSettings.Password))
            {
                var search = new DirectorySearcher(searchRoot)
                {
                    Filter = query
                };

                result.AddRange(search.FindAll().Cast<SearchResult>());
            }
            return result;
        }

        /// <summary>
        /// Places baseDn in front of the domain DN. For example, "OU=Sales" gives a root of
        /// ".../OU=Sales,DC=corp,DC=local".
        /// </summary>
        public List<SearchResult> PerformActiveDirectoryQuery(string query, string baseDn, DomainConnectionSettings connectionSettings)
        {
            var result = new List<SearchResult>();
            using (var searchRoot = new DirectoryEntry($"{connectionSettings.Protocol}://{connectionSettings.Domain}/" + baseDn + "," + connectionSettings.GetDomainDn(),
                connectionSettings.Username, connectionSettings.Password))
            {
                var search = new DirectorySearcher(searchRoot)
                {
                    Filter = query
                };

                result.AddRange(search.FindAll().Cast<SearchResult>());
            }

            return result;
        }

        /// <summary>
        /// Reports through the filter object instead of throwing. IsValid and ValidationResult are
        /// set in every path.
        /// </summary>
        public void ValidateActiveDirectoryQuery(ActiveDirectoryFilter query, DomainConnectionSettings connectionSettings, int pageSize = 0)
        {
            try
            {
                using (var searchRoot = new DirectoryEntry(
                                string.Format("{0}://{1}/{2}", connectionSettings.Protocol, connectionSettings.Domain, connectionSettings.GetDomainDn()),
                                connectionSettings.Username,
                                connectionSettings.Password))
                {
                    var search = new DirectorySearcher(searchRoot);
                    search.Filter = query.FilterExpression;
                    // A pageSize of 0 leaves paging off.
                    search.PageSize = pageSize;

                    // Only objectGUID is requested, so the search stays cheap since just the count
                    // is needed.
                    search.PropertiesToLoad.Add("objectGUID");

                    // Set before the search so that any exception from building or running it
                    // flips the filter back to invalid in the catch.
                    query.IsValid = true;
                    using (var results = search.FindAll())
                    {
                        var count = results.Count;
                        // An unpaged search that returns exactly 1000 is treated as having reached
                        // a cap, so the result is worded as a lower bound.
                        if (count == 1000 && pageSize == 0)
                        {
                            query.ValidationResult = "Query will return at least 1000 results";
                        }
                        else
                        {
                            query.ValidationResult = $"Query will return {count} objects";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                query.IsValid = false;
                query.ValidationResult = ex.Message;
            }
        }

        /// <summary>
        /// Each raw SQL statement runs immediately. SaveChanges only commits removal of the
        /// last-scan parameter. Failures are logged and rethrown, which aborts
        /// FetchDirectoryStructure before the new data is added.
        /// </summary>
        public void ClearAllData()
        {
            try
            {
                using (var db = new EventMonitorContext())
                {
                    var objCtx = ((IObjectContextAdapter) db).ObjectContext;

                    // Users are deleted first, then the two join tables, then the workgroups. This
                    // order removes rows that are referenced from elsewhere only after the rows
                    // referring to them are gone.
                    objCtx.ExecuteStoreCommand("DELETE FROM Users");
                    objCtx.ExecuteStoreCommand("DELETE FROM WorkgroupWorkgroups");
                    objCtx.ExecuteStoreCommand("DELETE FROM WorkgroupUsers");
                    objCtx.ExecuteStoreCommand("DELETE FROM Workgroups");
                    // The unit-to-parent reference is cleared first, so the single DELETE below
                    // does not meet rows still pointing at other rows in the same table.
                    objCtx.ExecuteStoreCommand("Update OrganizationalUnits set Owner_OrganizationalUnitId = null");
                    objCtx.ExecuteStoreCommand("DELETE FROM OrganizationalUnits");

                    var setting = db.SystemParameters.FirstOrDefault(x => x.ParameterName == "Last Full Active Directory Scan");
                    if (setting != null)
                    {
                        db.SystemParameters.Remove(setting);
                    }

                    db.SaveChanges();

                    _logger.Trace("Existing data cleared.");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error while clearing data");
                throw;
            }
        }

        /// <summary>
        /// Combines four sources and then removes exclusions. The sources are users flagged
        /// IncludedInFilter, users in any in-scope workgroup, users whose owning unit is flagged,
        /// and users matched by valid inclusive LDAP filters. Users matched by valid exclusive
        /// filters are then removed. Deleted users are left out of the first three sources.
        /// </summary>
        public List<User> GetFilteredUsers(DomainConnectionSettings connectionSettings, List<Workgroup> workgroupsInScope)
        {
            try
            {
                using (var searchRoot = new DirectoryEntry(
                string.Format("{0}://{1}/{2}", connectionSettings.Protocol, connectionSettings.Domain, connectionSettings.GetDomainDn()),
                connectionSettings.Username,
                connectionSettings.Password))
                {
                    using (var db = new EventMonitorContext())
                    {
                        var includeFilterUsers =
                            db.Users.Include("Workgroups")
                                .Where(x => x.IncludedInFilter && !x.Deleted)
                                .ToList();
                        
                        // Only Guids are passed into the query, so membership is matched by Guid
                        // rather than by object identity.
                        var groupGuids = workgroupsInScope.Select(s => s.Guid).ToList();
                        var includedByWorkgroupUsers = db.Users
                                                          .Include("Workgroups")
                                                          .Where(p => !p.Deleted && p.Workgroups.Any(w => groupGuids.Contains(w.Guid)))
                                                          .ToList();

                        var includedByParentOU = db.Users.Include("Workgroups")
                                .Where(x => x.Owner.IncludedInFilter && !x.Deleted)
                                .ToList();

                        // Union and Except compare by reference. That works because one context
                        // returns a single tracked instance per user key, so a user reached
                        // through several sources is counted once.
                        var childUnion = includeFilterUsers.Union(includedByWorkgroupUsers).Union(includedByParentOU);

                        var filterQueryUsers = DeriveListOfFilteredUsers(db, searchRoot);
                        var filteredUsers = childUnion.Union(filterQueryUsers);

                        var filterOuExceptions = DeriveListOfExcludedUsers(db, searchRoot);

                        return filteredUsers.Except(filterOuExceptions).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// For each valid inclusive filter, runs a paged LDAP search restricted to one
        /// sAMAccountType value. Each hit is matched to a stored user by objectGUID. Hits with no
        /// stored user are ignored, and a user matched by two filters is listed twice, which the
        /// later Union collapses.
        /// </summary>
        private List<User> DeriveListOfFilteredUsers(EventMonitorContext ctx, DirectoryEntry directoryEntry)
        {
            var result = new List<User>();

            var inclusiveFilters = ctx.ActiveDirectoryFilters.Where(x => x.IsInclusive);
            foreach (var filter in inclusiveFilters)
            {
                if (filter.IsValid.GetValueOrDefault())
                {
                    using (var userSearcher = new DirectorySearcher(directoryEntry)
                    {
                        Filter = $"(&{filter.FilterExpression}(sAMAccountType=805306368))",
                        PageSize = 1000,
                    })

                    using (var results = userSearcher.FindAll())
                    {
                        foreach (SearchResult res in results)
                        {
                            // The GUID from the search result is compared with the Guid saved
                            // during the scan, which was built from the same objectGUID bytes.
                            var guid1 = new Guid((byte[])res.Properties["objectGUID"][0]);
                            var userFound =
                             ctx.Users.Include("Workgroups")
                                     .FirstOrDefault(
                                         x => x.Guid == guid1);
                            if (userFound != null)
                                result.Add(userFound);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirrors the inclusive lookup for filters whose IsInclusive is false. The resulting users
        /// are subtracted in GetFilteredUsers.
        /// </summary>
        private List<User> DeriveListOfExcludedUsers(EventMonitorContext ctx, DirectoryEntry directoryEntry)
        {
            var result = new List<User>();

            var exclusiveFilters = ctx.ActiveDirectoryFilters.Where(x => !x.IsInclusive);
            foreach (var filter in exclusiveFilters)
            {
                if (filter.IsValid.GetValueOrDefault())
                {
                    using (var searcher2 = new DirectorySearcher(directoryEntry)
                    {
                        Filter = "(&" + filter.FilterExpression + "(sAMAccountType=805306368))"
                    })
                    using (var results = searcher2.FindAll())
                    {
                        foreach (SearchResult res in results)
                        {
                            var guid1 = new Guid((byte[])res.Properties["objectGUID"][0]);
                            var userFound =
                                ctx.Users.Include("Workgroups")
                                    .FirstOrDefault(
                                        x => x.Guid == guid1);
                            if (userFound != null)
                                result.Add(userFound);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns workgroups flagged directly or through their owner, excluding deleted ones.
        /// </summary>
        public List<Workgroup> GetFilteredWorkgroups(DomainConnectionSettings connectionSettings)
        {
            var result = new List<Workgroup>();
            using (var db = new EventMonitorContext())
            {
                result.AddRange(db.Workgroups.Include("Workgroups").Where(x => x.IncludedInFilter && !x.Deleted));
                result.AddRange(db.Workgroups.Where(x => x.Owner.IncludedInFilter && !x.Deleted));
            }

            return result;
        }

        /// <summary>
        /// The HexGuid is the objectGUID bytes as hyphenated hex, for example bytes 0A and FF
        /// giving "0A-FF". A missing objectGUID makes the Guid constructor throw, which the scan's
        /// per-user catch absorbs.
        /// </summary>
        public User BuildUserFromActiveDirectory(DirectoryEntry entry, UserPrincipal userPrincipal, List<ActiveDirectoryFilter> activeDirectoryFilters)
        {
            var result = new User
            {
                FirstName = entry.Properties["givenName"]?.Value?.ToString(),
                LastName = entry.Properties["sn"]?.Value?.ToString(),
                UPN = entry.Properties["userPrincipalName"]?.Value?.ToString(),
                UserName = entry.Properties["sAMAccountName"]?.Value?.ToString(),
                Enabled = IsAccountEnabled(entry.Properties["userAccountControl"]?.Value),
                Email = entry.Properties["mail"]?.Value?.ToString(),
                DistinguishedName = entry.Properties["distinguishedName"]?.Value?.ToString(),
                SID = entry.Properties["objectSid"]?.Value?.ConvertSidByteArrayToString(),
                Guid = new Guid((byte[])entry.Properties["objectGUID"].Value),
                HexGuid = BitConverter.ToString((byte[])entry.Properties["objectGUID"].Value),
            };

            // The full scan passes an empty filter list, so no group is marked included here by
            // filter matching.
            PopulateUsersGroups(result, userPrincipal, activeDirectoryFilters);
            _logger.Trace($"Parsed User UPN: {result.UPN ?? "Null"}  Enabled: {result.Enabled}");
            return result;
        }

        /// <summary>
        /// Relies on Domain, Container and the credentials from earlier settings. With the
        /// parameterless constructor and no prior scan these are null.
        /// </summary>
        public User BuildUserFromActiveDirectory(SearchResultEntryFacade searchResultEntry, List<ActiveDirectoryFilter> activeDirectoryFilters)
        {
            var dn = searchResultEntry["distinguishedName"]?.DecodedValue[0];
            using (var ctx = new PrincipalContext(ContextType.Domain,
                                Domain,
                                Container, Username, Password))
            {
                // The user is found again by its distinguished name, because group lookup and the
                // DirectoryEntry both come from the principal.
                var user = UserPrincipal.FindByIdentity(ctx, IdentityType.DistinguishedName, dn);
                var entry = user.GetUnderlyingObject() as DirectoryEntry;

                return BuildUserFromActiveDirectory(entry, user, activeDirectoryFilters);
            }
        }

        private void PopulateUsersGroups(User userResult, UserPrincipal userPrincipal, List<ActiveDirectoryFilter> activeDirectoryFilters)
        {
            try
            {
                // The list is cleared first, so a failure part-way through leaves only the groups
                // added before it.
                userResult.Workgroups.Clear();

                var groups = userPrincipal.GetGroups();
                _logger.Trace($"Called User.GetGroups() for {userResult.DistinguishedName}.  Result count is {groups.Count()}");

                // Once any group has matched an inclusive filter, later groups of this user are
                // not tested and get IncludedInFilter false.
                var alreadyMatchedForInclusion = false;
                foreach (Principal group in groups)
                {
                    var gr = group as GroupPrincipal;
                    if (gr != null)
                    {
                        if (gr.IsSecurityGroup.GetValueOrDefault())
                        {
                            var includedInFilter = false;
                            if (!alreadyMatchedForInclusion)
                            {
                                var inclusiveFilters = activeDirectoryFilters.Where(x => x.IsInclusive);
                                foreach (var inclusiveFilter in inclusiveFilters)
                                {
                                    // The filter expression is treated as a parent DN here. For
                                    // example, filter "OU=Groups,DC=corp" matches group
                                    // "CN=Ops,OU=Groups,DC=corp".
                                    includedInFilter = DoesParentContainChild(inclusiveFilter.FilterExpression,group.DistinguishedName);
                                    if (includedInFilter)
                                    {
                                        _logger.Trace($"Group {gr.DistinguishedName} is in filter {inclusiveFilter.FilterExpression}");
                                        alreadyMatchedForInclusion = true;
                                        break;
                                    }
                                }
                            }
                            var workgroupFromActiveDirectory = BuildWorkgroupFromActiveDirectory(gr);
                            // This overwrites the flag that BuildWorkgroupFromActiveDirectory set
                            // from the group name.
                            workgroupFromActiveDirectory.IncludedInFilter = includedInFilter;
                            userResult.Workgroups.Add(workgroupFromActiveDirectory);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged at Warn and traced, and not rethrown, so the user is still stored.
                var message = $"Error trying to get groups for user {userResult.DistinguishedName}";
                _logger.Warn(message);
                _logger.Trace(message);
                _logger.Trace(ex);
            }
        }

        /// <summary>
        /// Resolves the group by distinguished name using the stored connection properties, which
        /// brings the same precondition as the user overload.
        /// </summary>
        public Workgroup BuildWorkgroupFromActiveDirectory(SearchResultEntryFacade searchResultEntryFacade)
        {
            var dn = searchResultEntryFacade["distinguishedName"]?.DecodedValue[0];
            using (var ctx = new PrincipalContext(ContextType.Domain, Domain, Container, Username, Password))
            {
                var group = GroupPrincipal.FindByIdentity(ctx, IdentityType.DistinguishedName, dn);
                return BuildWorkgroupFromActiveDirectory(group);
            }
        }

        /// <summary>
        /// A group without a Guid gets Guid.Empty. Only direct members are listed, with the Guid
        /// string of each user and each group member, or null when a member has no Guid.
        /// </summary>
        private Workgroup BuildWorkgroupFromActiveDirectory(GroupPrincipal groupPrincipal)
        {
            var workgroupResult = new Workgroup();

            workgroupResult.WorkgroupName = groupPrincipal.Name;
            workgroupResult.SID = groupPrincipal.Sid.Value;
            workgroupResult.DistinguishedName = groupPrincipal.DistinguishedName;
            workgroupResult.Guid = groupPrincipal.Guid.GetValueOrDefault();

            // Groups with this exact, case-sensitive name are marked as included from their name
            // alone.
            if (workgroupResult.WorkgroupName == "CalmeMexInclusive")
            {
                workgroupResult.IncludedInFilter = true;
            }

            foreach (Principal member in groupPrincipal.GetMembers(false))
            {
                var user = member as UserPrincipal;
                if (user != null)
                {
                    _logger.Trace($"USER {user.DistinguishedName} is a member of {workgroupResult.DistinguishedName}");
                    workgroupResult.UserMemberGuids.Add(user.Guid.HasValue ? user.Guid.GetValueOrDefault().ToString() : null);
                }

                var groupMember = member as GroupPrincipal;
                if (groupMember != null)
                {
                    _logger.Trace($"GROUP {groupMember.DistinguishedName} is a member of {workgroupResult.DistinguishedName}");
                    workgroupResult.GroupMemberGuids.Add(groupMember.Guid.HasValue ? groupMember.Guid.GetValueOrDefault().ToString() : null);
                }
            }

            return workgroupResult;
        }

        /// <summary>
        /// Returns false for null, for text that does not parse and for any type other than int or
        /// string. For example, the string "514" parses to 514 and the account counts as disabled.
        /// </summary>
        public bool IsAccountEnabled(object accountControlValue)
        {
            if (accountControlValue == null)
                return false;

            var result = false;
            if (accountControlValue is int)
            {
                result = IsAccountEnabled((int)accountControlValue);
            }
            else
            {
                var strVal = accountControlValue.ToString();
                int intVal;
                if (accountControlValue is string && int.TryParse(strVal, out intVal))
                {
                    result = IsAccountEnabled(intVal);
                }
            }

            return result;
        }

        private bool IsAccountEnabled(int accountControlValue)
        {
            // Bit value 2 marks the account disabled. For example, 512 & 2 = 0 gives enabled,
            // while 514 & 2 = 2 gives disabled.
            var accountDisabled = (accountControlValue & 2) == 2;

            return !accountDisabled;
        }

        /// <summary>
        /// Parents are looked up in the whole set, so the iteration order does not affect the
        /// result. Units with no matching parent keep a null Owner.
        /// </summary>
        public void BuildOrganizationalUnitStructure(HashSet<OrganizationalUnit> organisationalUnits)
        {
            foreach (OrganizationalUnit org in organisationalUnits)
            {
                var parent = ParseDistinguishedNameForParentOU(org, organisationalUnits);
                org.Owner = parent;

                if (parent != null)
                    parent.Children.Add(org);
            }
        }

        private OrganizationalUnit ParseDistinguishedNameForParentOU(OrganizationalUnit organisationalUnit, HashSet<OrganizationalUnit> organizationalUnits)
        {
            return ParseDistinguishedNameForParentOU(organisationalUnit.DistinguishedName, organizationalUnits);
        }

        /// <summary>
        /// Drops the first DN component and looks for a unit whose name is the next component
        /// without "OU=" and whose DN equals the rest, ignoring case. For example,
        /// "OU=Child,OU=Parent,DC=corp" gives name "Parent" and DN "OU=Parent,DC=corp".
        /// </summary>
        private OrganizationalUnit ParseDistinguishedNameForParentOU(string distinguishedName, HashSet<OrganizationalUnit> organizationalUnits)
        {
            OrganizationalUnit result = null;
            string[] parts = distinguishedName.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // The check only requires that some component begins with "OU". For a top-level unit
            // such as "OU=Top,DC=corp", the lookup name stays "DC=corp".
            if (parts.FirstOrDefault(x => x.StartsWith("OU")) != null)
            {
                var ouName = parts[1].Replace("OU=", "");
                var parentDn = string.Join(",", parts.Skip(1));
                result = organizationalUnits
                    .FirstOrDefault(x => x.Name == ouName && string.Equals(x.DistinguishedName, parentDn, StringComparison.OrdinalIgnoreCase));
            }

            return result;
        }
    }
}
