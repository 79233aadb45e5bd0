using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using NLog;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    /// <summary>
    /// A repository service that gets user data from the user's LocalDB
    /// </summary>
    public class UserLocalDbService : IUserService
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Add a single user
        /// </summary>
        /// <param name="upn">The users UPN</param>
        public void AddUser(string upn)
        {
            using (var context = new EventMonitorContext())
            {
                var user = new Model.User { UPN = upn };
                context.Users.Add(user);

                context.SaveChanges();
            }
        }


        /// <summary>
        /// Add a list of users
        /// </summary>
        /// <param name="upns">List of UPNs of users to add</param>
        public void AddUsers(params string[] upns)
        {
            using (var context = new EventMonitorContext())
            {
                // An empty array adds nothing, and SaveChanges then writes no rows. Only the UPN
                // is set on each new user.
                context.Users.AddRange(from upn in upns
                    select new Model.User
                    {
                        UPN = upn
                    });

                context.SaveChanges();
            }
        }


        /// <summary>
        /// Add a user in an async manner
        /// </summary>
        /// <param name="upn">The UPN of the user to add</param>
        /// <returns></returns>
        public async Task AddUserAsync(string upn)
        {
            try
            {
                using (var context = new EventMonitorContext())
                {
                    var user = new Model.User { UPN = upn };
                    context.Users.Add(user);

                    await context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                // The exception is logged here and then rethrown unchanged, so callers still see
                // the failure.
                throw;
            }
        }


        /// <summary>
        /// Add a list of users in an async manner
        /// </summary>
        /// <param name="upns">List of users to be added</param>
        /// <returns></returns>
        public async Task AddUsersAsync(params string[] upns)
        {
            using (var context = new EventMonitorContext())
            {
                context.Users.AddRange(from upn in upns
                    select new Model.User
                    {
                        UPN = upn
                    });

                await context.SaveChangesAsync();
            }
        }


        /// <summary>
        /// Update details for a user who's exists in the database cache
        /// </summary>
        /// <param name="adUser">The user object from AD</param>
        /// <returns>The user object as saved to the local DB</returns>
        public Model.User UpdateUserDetails(Model.User adUser)
        {
            using (var ctx = new EventMonitorContext())
            {

                // Workgroups and Owner are loaded now because the returned user is used after the
                // context is disposed.
                var dbUser =
                    ctx.Users.Include(user => user.Workgroups)
                        .Include(user => user.Owner)
                        .FirstOrDefault(x => x.SID == adUser.SID);

                // A SID with no stored row is not inserted; the caller gets null and decides what
                // to do.
                if (dbUser == null)
                {
                    return null;
                }

                dbUser.DistinguishedName = adUser.DistinguishedName;
                dbUser.Email = adUser.Email;
                dbUser.FirstName = adUser.FirstName;
                dbUser.LastName = adUser.LastName;
                dbUser.Owner = adUser.Owner == null
                    ? null
                    : ctx.OrganizationalUnits.FirstOrDefault(x => x.Guid == adUser.Owner.Guid) ?? adUser.Owner;
                dbUser.UPN = adUser.UPN;
                ctx.SaveChanges();
                return dbUser;
            }
        }


        /// <summary>
        /// Gets all users in the local DB
        /// </summary>
        /// <returns>List of users</returns>
        public List<Model.User> GetAllUsers()
        {
            using (var ctx = new EventMonitorContext())
            {
                // Eager loading is needed because the list is read after the context is disposed.
                // Ordering by UPN gives callers a stable order.
                return ctx.Users.Include(user => user.Workgroups).Include(user => user.Owner).OrderBy(x => x.UPN).ToList();
            }
        }


        /// <summary>
        /// Gets a list of user who are enabled
        /// </summary>
        /// <returns>List of users</returns>
        public List<Model.User> GetEnabledUsers()
        {
            using (var ctx = new EventMonitorContext())
            {
                return
                    ctx.Users.Include(user => user.Workgroups).Include(user => user.Owner).Where(x => x.Enabled).ToList();
            }
        }


        /// <summary>
        /// Gets a user by their SID
        /// </summary>
        /// <param name="sid">The users SID to lookup</param>
        /// <returns>Their user object</returns>
        public Model.User GetUserBySID(string sid)
        {
            using (var ctx = new EventMonitorContext())
            {
                return
                    ctx.Users.Include(user => user.Workgroups)
                        .Include(user => user.Owner)
                        .FirstOrDefault(x => x.SID == sid);

            }
        }


        /// <summary>
        /// Sets the user's enabled status so that they can or cannot access CalmeMex
        /// </summary>
        /// <param name="userGuid">User's GUID</param>
        /// <param name="enabled">true is enabled</param>
        public void SetUserEnabledStatus(Guid userGuid, bool enabled)
        {
            using (var context = new EventMonitorContext())
            {
                // First throws if no user has this GUID, so only call this for a user already
                // stored.
                var dbUser = context.Users.First(x => x.Guid == userGuid);

                dbUser.Enabled = enabled;

                context.SaveChanges();
            }

        }


        /// <summary>
        /// Gets user by their distinguished name
        /// </summary>
        /// <param name="distinguishedName">DN</param>
        /// <param name="ctx">Pass in existing DB context</param>
        /// <returns>User object of the requested DN</returns>
        public Model.User GetUserByDistinguishedName(string distinguishedName, EventMonitorContext ctx)
        {
            // The caller owns the context and disposes it; it is not disposed here.
            return
                    ctx.Users.Include(user => user.Workgroups)
                        .Include(user => user.Owner)
                        .FirstOrDefault(x => x.DistinguishedName == distinguishedName);
        }


        public void AddUser(Model.User user)
        {
            try
            {
                using (var ctx = new EventMonitorContext())
                {
                    if (user.UPN == null)
                    {
                        // No UPN - skip so that we don't try to add duplicate null UPNs
                        _logger.Trace(string.Format("User has no UPN so skipping - DN: {0}", user.DistinguishedName));
                        return;
                    }

                    if (user.Owner != null)
                    {
                        // Swap in the tracked unit, because Add marks the whole object graph as
                        // Added and would otherwise insert the owner as a second copy. First
                        // throws when the unit is not stored; the outer catch logs that and
                        // rethrows it.
                        user.Owner =
                            ctx.OrganizationalUnits.First(x => x.Guid == user.Owner.Guid);
                    }

                    ctx.Users.Add(user);

                    try
                    {
                        ctx.SaveChanges();
                        // This is only logged after SaveChanges succeeds.
                        _logger.Trace(string.Format("Added user via AD event monitor {0}", user.DistinguishedName));
                    }
                    catch (DbUpdateException) // We are probably adding a user record from the event manager that already exists
                    {
                        _logger.Trace(
                            string.Format("DB Update exception writing event added user {0} to local DB",
                                user.DistinguishedName));
                    }
                }
            }
            catch (Exception ex)
            {
                // Log each exception in the inner chain. Only DbEntityValidationException carries
                // per-property messages, so those are written out separately.
                do
                {
                    _logger.Error(ex);

                    var exception = ex as DbEntityValidationException;
                    if (exception != null)
                    {
                        foreach (var ve in from eve in exception.EntityValidationErrors
                            from ve in eve.ValidationErrors
                            select ve)
                        {
                            _logger.Error(string.Format("{0}: {1}", ve.PropertyName, ve.ErrorMessage));
                        }
                    }
                    ex = ex.InnerException;
                } while (ex != null);
                // A bare throw rethrows the exception first caught, with its stack trace, even
                // though ex was moved down the inner chain above.
                throw;
            }
        }


        /// <summary>
        /// Gets a list of users by their "name" as in their name in AD
        /// Search so that it returns near approximations (part matches)
        /// </summary>
        /// <param name="name">Name of user or part user name</param>
        /// <returns>List of user objects in the logical search order presented</returns>
        public List<Model.User> GetUsersByName(string name)
        {
            var finalList = new List<Model.User>();

            using (var ctx = new EventMonitorContext())
            {
                // Contains becomes a SQL LIKE, so any part of a name, email, UPN or user name
                // matches. The null checks keep rows with empty columns out.
                finalList.AddRange(ctx.Users.Include(user => user.Workgroups).Include(user => user.Owner).Where(x =>
                    (x.FirstName != null && x.FirstName.Contains(name)) ||
                    (x.LastName != null && x.LastName.Contains(name)) ||
                    (x.Email != null && x.Email.Contains(name)) ||
                    (x.UPN != null && x.UPN.Contains(name)) ||
                    (x.UserName != null && x.UserName.Contains(name))));
            }

            return finalList;
        }


        /// <summary>
        /// Maintains the user in the DB but marks it as deleted so that we can audit who has access to log in in the past
        /// </summary>
        /// <param name="user">user to mark as deleted</param>
        public void UserDeleted(Model.User user)
        {
            using (var context = new EventMonitorContext())
            {
                // Only UserId is used for the lookup, and First throws when no row matches. The
                // row is kept and only flagged as deleted.
                var dbUser = context.Users.First(x => x.UserId == user.UserId);
                dbUser.Deleted = true;

                context.SaveChanges();
            }
        }


        /// <summary>
        /// Updates the user included in filter value
        /// </summary>
        /// <param name="user">The user to update</param>
        /// <param name="ctx">The existing DB context - or an exception is thrown with more than one saving the same users within the same ctx</param>
        public void UpdateUserFilterInclusion(Model.User user, EventMonitorContext ctx)
        {
            // This works on the caller's context and never saves. The change stays tracked until
            // the caller calls SaveChanges, so several users can be updated in one save.
            var dbUser =
                    ctx.Users.FirstOrDefault(x => x.Guid == user.Guid);

            if (dbUser != null)
            {
                dbUser.IncludedInFilter = user.IncludedInFilter;
                // Leave it for the calling method to update DB as this is called from multiple locations.
            }
        }


        /// <summary>
        /// Gets a list of users where the IncludedInFilter status is true
        /// </summary>
        /// <returns>The list of users included in the filter currently</returns>
        public List<Model.User> GetUsersIncludedInFilter()
        {
            var finalList = new List<Model.User>();

            using (var ctx = new EventMonitorContext())
            {
                // The query runs inside the using block so the results are loaded before the
                // context is disposed.
                finalList.AddRange(ctx.Users.Include(user => user.Workgroups).Include(user => user.Owner).Where(x => x.IncludedInFilter));                
            }

            return finalList;
        }
    }
}
