using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Tests
{
    /// <summary>
    /// The filters the monitor's database holds
    /// </summary>
    internal class FilterServiceDouble : IFilterService
    {
        private readonly List<ActiveDirectoryFilter> _filters;

        public FilterServiceDouble(params ActiveDirectoryFilter[] filters)
        {
            _filters = new List<ActiveDirectoryFilter>(filters);
        }

        public List<ActiveDirectoryFilter> GetAllFilters() => new List<ActiveDirectoryFilter>(_filters);

        public ActiveDirectoryFilter Add(ActiveDirectoryFilter activeDirectoryFilter) => throw new NotSupportedException();
        public ActiveDirectoryFilter AddOrUpdateFilter(ActiveDirectoryFilter adf, EventMonitorContext ctx) => throw new NotSupportedException();
        public void Delete(ActiveDirectoryFilter adf, EventMonitorContext ctx) => throw new NotSupportedException();
    }

    /// <summary>
    /// The organizational units the monitor's database holds
    /// </summary>
    internal class OrganizationalUnitServiceDouble : IOrganizationalUnitService
    {
        private readonly HashSet<OrganizationalUnit> _organizationalUnits;

        public OrganizationalUnitServiceDouble(params OrganizationalUnit[] organizationalUnits)
        {
            _organizationalUnits = new HashSet<OrganizationalUnit>(organizationalUnits);
        }

        public HashSet<OrganizationalUnit> GetAllOrganizationalUnits() => _organizationalUnits;

        public void AddOrganizationalUnit(OrganizationalUnit organizationalUnit) => throw new NotSupportedException();
        public void DeleteOrganizationalUnit(OrganizationalUnit organizationalUnit) => throw new NotSupportedException();
        public OrganizationalUnit GetOrganizationalUnitByGuid(Guid guid) => throw new NotSupportedException();
        public void UpdateOrganizationalUnitDb(OrganizationalUnit organizationalUnit, EventMonitorContext ctx) => throw new NotSupportedException();
        public void UpdateOrganizationalUnit(OrganizationalUnit organizationalUnit) => throw new NotSupportedException();
    }

    /// <summary>
    /// The interpreter's workgroup and user stores, which the events these tests send do not reach
    /// </summary>
    internal class WorkgroupServiceDouble : IWorkgroupService
    {
        public Workgroup GetWorkgroupBySID(string SID) => throw new NotSupportedException();
        public Workgroup GetWorkgroupByGuid(Guid guid) => throw new NotSupportedException();
        public Workgroup GetWorkgroupByDistinguishedName(string distinguishedName) => throw new NotSupportedException();
        public Workgroup GetWorkgroupByDistinguishedName(string distinguishedName, EventMonitorContext ctx) => throw new NotSupportedException();
        public void UpdateWorkgroupMembership(Workgroup workgroup, HashSet<User> addedUsers, HashSet<User> removedUsers) => throw new NotSupportedException();
        public void AddWorkgroup(Workgroup workgroup) => throw new NotSupportedException();
        public List<Workgroup> GetAllWorkgroups() => throw new NotSupportedException();
        public void UpdateWorkgroup(Workgroup workgroup, EventMonitorContext ctx) => throw new NotSupportedException();
        public void UpdateWorkgroup(Workgroup workgroup) => throw new NotSupportedException();
    }

    internal class UserServiceDouble : IUserService
    {
        public void AddUser(string upn) => throw new NotSupportedException();
        public void AddUsers(params string[] upns) => throw new NotSupportedException();
        public Task AddUserAsync(string upn) => throw new NotSupportedException();
        public Task AddUsersAsync(params string[] upns) => throw new NotSupportedException();
        public List<User> GetAllUsers() => throw new NotSupportedException();
        public List<User> GetEnabledUsers() => throw new NotSupportedException();
        public User GetUserBySID(string sid) => throw new NotSupportedException();
        public void SetUserEnabledStatus(Guid userGuid, bool enabled) => throw new NotSupportedException();
        public User GetUserByDistinguishedName(string distinguishedName, EventMonitorContext ctx) => throw new NotSupportedException();
        public void AddUser(User user) => throw new NotSupportedException();
        public List<User> GetUsersByName(string name) => throw new NotSupportedException();
        public User UpdateUserDetails(User adUser) => throw new NotSupportedException();
        public void UserDeleted(User user) => throw new NotSupportedException();
        public void UpdateUserFilterInclusion(User user, EventMonitorContext ctx) => throw new NotSupportedException();
        public List<User> GetUsersIncludedInFilter() => throw new NotSupportedException();
    }
}
