/*
 * Declares user storage operations: adding users by UPN, either synchronously or asynchronously,
 * and adding full User objects. It also covers lookups by SID, distinguished name or name,
 * enabled-status and detail updates, deletion handling and filter-inclusion queries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IUserService
    {
        void AddUser(string upn);
        void AddUsers(params string[] upns);
        Task AddUserAsync(string upn);
        Task AddUsersAsync(params string[] upns);
        List<User> GetAllUsers();
        List<User> GetEnabledUsers();
        User GetUserBySID(string sid);
        void SetUserEnabledStatus(Guid userGuid, bool enabled);
        /// <summary>
        /// This lookup and UpdateUserFilterInclusion take an EventMonitorContext from the caller,
        /// so the caller controls which context tracks the result.
        /// </summary>
        User GetUserByDistinguishedName(string distinguishedName, EventMonitorContext ctx);
        void AddUser(User user);
        List<User> GetUsersByName(string name);
        User UpdateUserDetails(User adUser);
        void UserDeleted(User user);
        void UpdateUserFilterInclusion(User user, EventMonitorContext ctx);
        List<User> GetUsersIncludedInFilter();
    }
}
