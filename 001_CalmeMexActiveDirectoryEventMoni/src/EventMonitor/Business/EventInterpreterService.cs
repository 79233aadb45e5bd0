/*
 * Turns directory change entries into domain events. InterpretEvent reads sAMAccountType: when
 * present, groups and users are rebuilt from the entry through the AD service and raised only if
 * DoWeCare finds a matching inclusive filter. When absent, objectClass decides whether a user or
 * group is checked for deletion, or an organizational unit for creation or deletion. DoWeCare
 * reloads the filters on every call. Subscribers learn results only through the events declared
 * near the end of the class, which are raised synchronously on the calling thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs;
using CalmeMex.ActiveDirectory.EventMonitor.Model.Enums;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    public class EventInterpreterService : IEventInterpreter
    {
        private readonly IUserService _userService;
        private readonly IActiveDirectoryService _adService;
        private readonly IWorkgroupService _workgroupService;
        private readonly IOrganizationalUnitService _organizationalUnitService;
        private readonly IFilterService _filterService;


        /// <summary>
        /// Static, so one logger serves every instance and the static ProcessEvents setter.
        /// </summary>
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        private readonly DomainConnectionSettings _domainSettings;

        /// <summary>
        /// Static, so turning it off through any caller pauses interpretation in every instance at
        /// once.
        /// </summary>
        private static bool _processEvents = true;

        public static bool ProcessEvents
        {
            get { return _processEvents; }
            // Logs only on an actual change, so repeated sets with the same value stay quiet.
            set
            {
                if (_processEvents != value)
                {
                    _processEvents = value;
                    _logger.Trace($"ProcessEvents set to {value}");
                }
            }
        }


        public EventInterpreterService(IUserService userService, IActiveDirectoryService adService, IWorkgroupService workgroupService, IOrganizationalUnitService organizationalUnitService, IFilterService filterService, DomainConnectionSettings domainConnectionSettings)
        {
            _userService = userService;
            _adService = adService;
            _workgroupService = workgroupService;
            _organizationalUnitService = organizationalUnitService;
            _filterService = filterService;
            _domainSettings = domainConnectionSettings;
        }

        /// <summary>
        /// When AD sync events are processed and a change is detected, this routine is called to check and handle the 
        /// specific scenario and raise appropriate events
        /// </summary>
        public EventInterpretationResult InterpretEvent(SearchResultEntryFacade searchResultEntryFacade)
        {
            // Results reach subscribers through the events, not through this object, which is
            // returned as created.
            var result = new EventInterpretationResult();
            if (!ProcessEvents) return result;

            var samAccountType = searchResultEntryFacade.DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == "sAMAccountType");

            _logger.Trace($"AD EVENT- DN: {searchResultEntryFacade.DistinguishedName} AccountType: {samAccountType?.DecodedValue} ");

            if (samAccountType != null)
            {
                // Only the first decoded value is parsed, here and outside the try in
                // InterpretKnownSamAccountTypeEvent, so a non-numeric value throws FormatException
                // to the caller.
                InterpretKnownSamAccountTypeEvent(searchResultEntryFacade, int.Parse(samAccountType.DecodedValue[0]));
            }
            else
            {
                // objectClass holds several values, so Contains checks the whole list; user is
                // tested first, so an entry listing both user and group takes the user path.
                var objectClass = searchResultEntryFacade["objectClass"].DecodedValue;

                if (objectClass.Contains("user"))
                {
                    var user = _userService.GetUserBySID(searchResultEntryFacade["objectSid"].DecodedValue[0]);

                    _logger.Trace("Checking whether user was deleted");
                    HasUserBeenDeleted(searchResultEntryFacade, user);
                }
                else if (objectClass.Contains("group"))
                {
                    // The first objectGUID value is parsed with new Guid, so it must be a string
                    // form Guid accepts.
                    var workgroup = _workgroupService.GetWorkgroupByGuid(new Guid(searchResultEntryFacade["objectGUID"].DecodedValue[0]));
                    _logger.Trace("Checking whether group has been deleted");
                    HasGroupBeenDeleted(searchResultEntryFacade, workgroup);
                }
                else if (objectClass.Contains("organizationalUnit"))
                {
                    _logger.Trace("Operation on OU");
                    OrganizationalUnitCreatedOrDeleted(searchResultEntryFacade);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps the number to AdSamAccountType; types other than Group and User fall through the
        /// switch and are ignored. Any exception, from building the model or from an event handler,
        /// is logged and not rethrown, so one bad entry does not stop the caller.
        /// </summary>
        private void InterpretKnownSamAccountTypeEvent(SearchResultEntryFacade searchResultEntryFacade, int samAccountType)
        {
            try
            {
                AdSamAccountType accountType = DesktopAdFuncs.IdentifyObjectType(samAccountType);
                switch (accountType)
                {
                    case AdSamAccountType.Group:
                        _logger.Trace("Operation on group");
                        Workgroup workgroup = _adService.BuildWorkgroupFromActiveDirectory(searchResultEntryFacade);
                        _logger.Trace($"Passing group {workgroup.DistinguishedName} to CalmeMex for processing");
                        WorkgroupModified(workgroup);
                        break;

                    case AdSamAccountType.User:
                        _logger.Trace("Operation on user");
                        // Filters are handed to the builder here and loaded again inside DoWeCare,
                        // so a user event reads them twice.
                        var filters = _filterService.GetAllFilters();
                        var adUser = _adService.BuildUserFromActiveDirectory(searchResultEntryFacade,filters);
                        UserCreatedOrUpdated(adUser);
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error in InterpretKnownSamAccountTypeEvent");
            }
        }

        /// <summary>
        /// Equal uSNCreated and uSNChanged sequences mean the object has not changed since it was
        /// created, so it is raised as a new OU. Otherwise a deleted OU is recognised when its ou
        /// value contains both DEL and its own objectGUID text; anything else raises no event.
        /// </summary>
        private void OrganizationalUnitCreatedOrDeleted(SearchResultEntryFacade searchResultEntryFacade)
        {
            // Created?
            if (searchResultEntryFacade["uSNCreated"].DecodedValue.SequenceEqual(searchResultEntryFacade["uSNChanged"].DecodedValue))
            {
                var organizationalUnit = _adService.BuildOrganizationalUnit(searchResultEntryFacade,_organizationalUnitService.GetAllOrganizationalUnits());
                _logger.Trace($"OU Created {organizationalUnit.DistinguishedName}");
                OnOrganizationalUnitAddedEvent(new OrganizationalUnitAddedEventArgs(organizationalUnit));
            }
            else if (searchResultEntryFacade["ou"].DecodedValue[0].Contains("DEL") && searchResultEntryFacade["ou"].DecodedValue[0].Contains(searchResultEntryFacade["objectGUID"].DecodedValue[0]))
            {
                var organizationalUnit = _organizationalUnitService.GetOrganizationalUnitByGuid(new Guid(searchResultEntryFacade["objectGUID"].DecodedValue[0]));
                _logger.Trace($"OU Deleted {organizationalUnit.DistinguishedName}");
                OnOrganizationalUnitDeletedEvent(new OrganizationalUnitDeletedEventArgs(organizationalUnit));
            }
        }


        /// <summary>
        /// DoWeCare uses the operation type only in its trace message, so every group change that
        /// passes the filters is raised as modified.
        /// </summary>
        private Workgroup WorkgroupModified(Workgroup workgroup)
        {
            if (DoWeCare(AdSamAccountType.Group, ActiveDirectoryOperationType.New, workgroup))
                OnWorkgroupModifiedEvent(new WorkgroupEventArgs(workgroup));
            return workgroup;
        }
        /// <summary>
        /// Both Contains checks are case-sensitive, so the cn must hold the stored Guid in the
        /// lowercase hyphenated form Guid.ToString() gives. Once cn contains DEL, the workgroup
        /// from the lookup must not be null.
        /// </summary>
        private void HasGroupBeenDeleted(SearchResultEntryFacade searchResultEntryFacade, Workgroup workgroup)
        {
            var newCommonName = searchResultEntryFacade["cn"].DecodedValue[0];
            if (newCommonName.Contains("DEL"))
            {
                if (newCommonName.Contains(workgroup.Guid.ToString()))
                {
                    _logger.Trace($"Group {workgroup.DistinguishedName} has been deleted");
                    OnWorkgroupDeletedEvent(new WorkgroupDeletedEventArgs(workgroup));
                }
            }
        }
        /// <summary>
        /// Same test as for groups, but neither deletion path consults DoWeCare, so a deletion is
        /// raised whatever the filters say.
        /// </summary>
        private void HasUserBeenDeleted(SearchResultEntryFacade searchResultEntryFacade, User user)
        {
            var newCommonName = searchResultEntryFacade["cn"].DecodedValue[0];
            if (newCommonName.Contains("DEL"))
            {
                if (newCommonName.Contains(user.Guid.ToString()))
                    OnUserDeletedEvent(new UserDeletedEventArgs(user));
            }



        }

        /// <summary>
        /// Raised only when an inclusive filter matches; with no filters at all nothing is raised.
        /// </summary>
        private void UserCreatedOrUpdated(User newAdUser)
        {
            if (DoWeCare(AdSamAccountType.User, ActiveDirectoryOperationType.New, newAdUser))
                OnUserCreatedOrUpdatedEvent(new UserAddedEventArgs(newAdUser));
        }

        /// <summary>
        /// Do any of our current filters say we're interested in the supplied AD object, based on its type and identifying information?
        /// </summary>
        private bool DoWeCare(AdSamAccountType adObjectType, ActiveDirectoryOperationType activeDirectoryOperationType,
            ActiveDirectoryObjectModel adObjectModel)
        {
            _logger.Trace($"In DoWeCare for {adObjectModel.DistinguishedName}");
            var doWeCare = false;

            // Read fresh on each call, so filter edits take effect on the next event without a
            // restart.
            var filters = _filterService.GetAllFilters();

            // An empty filter table is logged as an error on every event while it stays empty.
            if (!filters.Any())
            {
                _logger.Error("No AD filters found, nothing to do");
                return false;
            }

            var user = adObjectModel as User;

            // Only inclusive filters are tried, in order, and the first match ends the loop. For a
            // user each filter tests an exact case-insensitive DN match, then any of the user's
            // workgroups lying under the expression, then the user's own DN; groups get only the
            // last test.
            foreach (var filter in filters.Where(x => x.IsInclusive))
            {
                if (user != null)
                {
                    if (user.DistinguishedName.Equals(filter.FilterExpression, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _logger.Trace("Included because user is explicitly filtered");
                        doWeCare = true;
                        break;
                    }

                    // A null Workgroups collection gives null here, so the loop goes on to the
                    // containment test.
                    var workgroup = user.Workgroups?.FirstOrDefault(x => _adService.DoesParentContainChild(filter.FilterExpression, x.DistinguishedName));
                    if (workgroup != null)
                    {
                        _logger.Trace($"Included via group membership of {workgroup.DistinguishedName}");
                        doWeCare = true;
                        break;
                    }
                }

                if (_adService.DoesParentContainChild(filter.FilterExpression, adObjectModel.DistinguishedName))
                {
                    _logger.Trace($"Included via owner {filter.FilterExpression}");
                    doWeCare = true;
                    break;
                }
            }

            _logger.Trace($"DoWeCare about event {activeDirectoryOperationType} on {Enum.GetName(typeof(AdSamAccountType), adObjectType)} with DN {adObjectModel.DistinguishedName} : {doWeCare} ");

            return doWeCare;
        }

        /// <summary>
        /// Compares the member list in the entry with the stored membership. Stored user DNs plus
        /// nested workgroup DNs form the previous set. Each DN that differs is resolved as a user
        /// first and then as a workgroup; DNs matching neither are dropped.
        /// </summary>
        private void HasWorkgroupMembershipChanged(Workgroup workgroup, SearchResultEntryFacade searchResultEntryFacade)
        {
            try
            {
                _logger.Trace("In HasWorkgroupmembershipChanged");

                var memberAttribute = searchResultEntryFacade.DecodedDirectoryAttributes.FirstOrDefault(x => x.Name == "member");
                // A missing member attribute counts as an empty list, so every stored member then
                // counts as removed.
                String memberlist = memberAttribute == null ? String.Empty : memberAttribute.DecodedValue[0];

                _logger.Trace($"memberlist is {memberlist}");

                // The first value is split on ';' and empty pieces are dropped. HashSet comparison
                // is case-sensitive, so "CN=A,OU=X" and "cn=A,OU=X" count as different members.
                var adMembers = new HashSet<string>(memberlist.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList());

                var workgroupMembers = new HashSet<string>(workgroup.Users.Select(x => x.DistinguishedName).ToList());

                _logger.Trace($"Previous member list {string.Join(", ", workgroupMembers)}");

                foreach (var stringdn in workgroup.Workgroups.Select(x => x.DistinguishedName).ToList())
                {
                    workgroupMembers.Add(stringdn);
                }

                // Stored DNs missing from the entry; below these are resolved into removedUsers
                // and removedWorkgroups.
                var addedMembers = new HashSet<string>(workgroupMembers);
                addedMembers.ExceptWith(adMembers);

                // DNs in the entry but not stored; below these are resolved into addedUsers and
                // addedWorkgroups.
                var removedMembers = new HashSet<string>(adMembers);
                removedMembers.ExceptWith(workgroupMembers);

                _logger.Trace($"{removedMembers.Count} have been added to the group");

                var removedUsers = new HashSet<User>();
                var addedUsers = new HashSet<User>();

                var addedWorkgroups = new HashSet<Workgroup>();
                var removedWorkgroups = new HashSet<Workgroup>();

                // One context serves all lookups and is disposed before the membership update
                // runs.
                using (var ctx = new EventMonitorContext())
                {
                    foreach (var dn in removedMembers)
                    {
                        var m = _userService.GetUserByDistinguishedName(dn,ctx);
                        if (m != null)
                            addedUsers.Add(m);
                        else
                        {
                            var w = _workgroupService.GetWorkgroupByDistinguishedName(dn, ctx);
                            if (w != null)
                                addedWorkgroups.Add(w);
                        }
                    }

                    foreach (var dn in addedMembers)
                    {
                        var u = _userService.GetUserByDistinguishedName(dn, ctx);
                        if (u != null)
                            removedUsers.Add(u);
                        else
                        {
                            var w = _workgroupService.GetWorkgroupByDistinguishedName(dn, ctx);
                            if (w != null)
                                removedWorkgroups.Add(w);
                        }
                    }
                }

                _logger.Trace($"Routine has fetched {addedUsers.Count} from supplied Dns");

                // The stored membership is updated with users only, before and regardless of the
                // filter check; workgroup changes go only into the event.
                _workgroupService.UpdateWorkgroupMembership(workgroup, addedUsers, removedUsers);

                if (DoWeCare(AdSamAccountType.Group, ActiveDirectoryOperationType.Updated, workgroup))
                    OnWorkgroupMembershipChangedEvent(
                        new WorkgroupMembershipChangedEventArgs(workgroup, addedUsers, removedUsers, addedWorkgroups, removedWorkgroups));
            }
            catch (Exception ex)
            {
                // After logging the error and dumping every decoded attribute for diagnosis, the
                // exception is rethrown, unlike the other handlers, which swallow it.
                _logger.Error(ex, LoggerMessageCode.ApplicationError);
                _logger.Trace($"Directory attributes: {string.Join(Environment.NewLine, searchResultEntryFacade.DecodedDirectoryAttributes.Select(x => x.DecodedValue))}");
                throw;
            }
        }

        private void HasUserEnabledStatusChanged(User user, SearchResultEntryFacade searchResultEntryFacade)
        {
            _logger.Trace("In HasUserEnabledStatusChanged");

            // First throws InvalidOperationException when the entry has no userAccountControl
            // attribute.
            var enabledStatus = _adService.IsAccountEnabled(searchResultEntryFacade.DecodedDirectoryAttributes.First(x => x.Name == "userAccountControl").DecodedValue);

            // The user object and the stored status are updated before the event, so an identical
            // later entry finds no change and raises nothing.
            if (user.Enabled != enabledStatus)
            {
                _logger.Trace("User enabled has changed");

                user.Enabled = enabledStatus;
                _userService.SetUserEnabledStatus(user.Guid, enabledStatus);

                _logger.Trace("Firing OnUserEnabledStatusChangedEvent");

                OnUserEnabledStatusChangedEvent(new UserEnabledStatusChangedEventArgs { UserGuid = user.Guid, Enabled = enabledStatus, UserSid = user.SID });
            }
            else
            {
                _logger.Trace("User status has not changed, not raising event");
            }
        }

        /// <summary>
        /// Any difference in the listed fields between the directory copy and the stored copy
        /// writes the directory values through UpdateUserDetails, marks the result ModifyOnly and
        /// raises the created-or-updated event. Errors are logged and swallowed.
        /// </summary>
        private void HandleUserAttributesChanged(User adUser, User dbUser)
        {
            _logger.Trace("In HandleUserAttributesChanged");
            try
            {
                if (adUser.DistinguishedName != dbUser.DistinguishedName
                    ||
                    adUser.Email != dbUser.Email
                    ||
                    adUser.FirstName != dbUser.FirstName
                    ||
                    adUser.LastName != dbUser.LastName
                    ||
                    adUser.Owner != dbUser.Owner
                    ||
                    adUser.UPN != dbUser.UPN
                    ||
                    adUser.UserName != dbUser.UserName
                    ||
                    adUser.BaseDn != dbUser.BaseDn
                )
                {
                    var updatedUser = _userService.UpdateUserDetails(adUser);
                    updatedUser.ModifyOnly = true;
                    OnUserCreatedOrUpdatedEvent(new UserAddedEventArgs(updatedUser));
                }
                else
                {
                    _logger.Trace("No changes of interest found");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "HandleUserAttributeChanged");
            }
        }
        /// <summary>
        /// Handlers run synchronously inside the method that raises them, so a handler exception
        /// surfaces there and is caught only where that method has a try block.
        /// </summary>
        public event EventHandler<UserEnabledStatusChangedEventArgs> UserEnabledStatusChangedEvent;

        public event EventHandler<WorkgroupMembershipChangedEventArgs> WorkgroupMembershipChangedEvent;

        public event EventHandler<UserAddedEventArgs> UserCreatedOrUpdatedEvent;

        public event EventHandler<UserAddedEventArgs> UserModifiedEvent;

        public event EventHandler<UserDeletedEventArgs> UserDeletedEvent;

        public event EventHandler<WorkgroupEventArgs> WorkgroupModifiedEvent;

        public event EventHandler<WorkgroupDeletedEventArgs> WorkgroupDeletedEvent;

        public event EventHandler<OrganizationalUnitAddedEventArgs> OrganizationalUnitAddedEvent;

        public event EventHandler<OrganizationalUnitDeletedEventArgs> OrganizationalUnitDeletedEvent;

        /// <summary>
        /// Each raiser invokes its event only when a handler is attached; being protected virtual,
        /// a subclass can override one to intercept or suppress that event.
        /// </summary>
        protected virtual void OnUserModifiedEvent(UserAddedEventArgs e)
        {
            UserModifiedEvent?.Invoke(this, e);
        }

        protected virtual void OnUserEnabledStatusChangedEvent(UserEnabledStatusChangedEventArgs e)
        {
            UserEnabledStatusChangedEvent?.Invoke(this, e);
        }

        protected virtual void OnWorkgroupMembershipChangedEvent(WorkgroupMembershipChangedEventArgs e)
        {
            WorkgroupMembershipChangedEvent?.Invoke(this, e);
        }

        protected virtual void OnUserCreatedOrUpdatedEvent(UserAddedEventArgs e)
        {
            UserCreatedOrUpdatedEvent?.Invoke(this, e);
        }

        protected virtual void OnUserDeletedEvent(UserDeletedEventArgs e)
        {
            UserDeletedEvent?.Invoke(this, e);
        }

        protected virtual void OnWorkgroupDeletedEvent(WorkgroupDeletedEventArgs e)
        {
            WorkgroupDeletedEvent?.Invoke(this, e);
        }

        protected virtual void OnWorkgroupModifiedEvent(WorkgroupEventArgs e)
        {
            WorkgroupModifiedEvent?.Invoke(this, e);
        }

        protected virtual void OnOrganizationalUnitAddedEvent(OrganizationalUnitAddedEventArgs e)
        {
            OrganizationalUnitAddedEvent?.Invoke(this, e);
        }
        protected virtual void OnOrganizationalUnitDeletedEvent(OrganizationalUnitDeletedEventArgs e)
        {
            OrganizationalUnitDeletedEvent?.Invoke(this, e);
        }
    }
}
