namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Data;
    using Interfaces;
    using Model;
    using NLog;

    /// <summary>
    /// The workgroups (AD groups) in the monitor's database
    /// </summary>
    public class WorkgroupService : IWorkgroupService
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public Workgroup GetWorkgroupBySID(string SID)
        {
            using (var ctx = new EventMonitorContext())
            {
                return WithMembers(ctx).FirstOrDefault(x => x.SID == SID);
            }
        }

        public Workgroup GetWorkgroupByGuid(Guid guid)
        {
            using (var ctx = new EventMonitorContext())
            {
                return WithMembers(ctx).FirstOrDefault(x => x.Guid == guid);
            }
        }

        public Workgroup GetWorkgroupByDistinguishedName(string distinguishedName)
        {
            using (var ctx = new EventMonitorContext())
            {
                return GetWorkgroupByDistinguishedName(distinguishedName, ctx);
            }
        }

        public Workgroup GetWorkgroupByDistinguishedName(string distinguishedName, EventMonitorContext ctx)
        {
            return WithMembers(ctx).FirstOrDefault(x => x.DistinguishedName == distinguishedName);
        }

        /// <summary>
        /// Adds the users to the workgroup's members and takes the removed ones out
        /// </summary>
        public void UpdateWorkgroupMembership(Workgroup workgroup, HashSet<User> addedUsers, HashSet<User> removedUsers)
        {
            try
            {
                using (var ctx = new EventMonitorContext())
                {
                    var dbWorkgroup = ctx.Workgroups.Include(x => x.Users).FirstOrDefault(x => x.Guid == workgroup.Guid);
                    if (dbWorkgroup == null)
                        return;

                    var addedGuids = addedUsers.Select(x => x.Guid).ToList();
                    foreach (var user in ctx.Users.Where(x => addedGuids.Contains(x.Guid)).ToList())
                        dbWorkgroup.Users.Add(user);

                    var removedGuids = removedUsers.Select(x => x.Guid).ToList();
                    dbWorkgroup.Users.RemoveWhere(x => removedGuids.Contains(x.Guid));

                    ctx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        public void AddWorkgroup(Workgroup workgroup)
        {
            try
            {
                using (var ctx = new EventMonitorContext())
                {
                    if (workgroup.Owner != null)
                    {
                        workgroup.Owner = ctx.OrganizationalUnits.First(x => x.Guid == workgroup.Owner.Guid);
                    }
                    ctx.Workgroups.Add(workgroup);
                    ctx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        public List<Workgroup> GetAllWorkgroups()
        {
            using (var ctx = new EventMonitorContext())
            {
                return WithMembers(ctx).OrderBy(x => x.WorkgroupName).ToList();
            }
        }

        /// <summary>
        /// Takes the workgroup's filter inclusion into the context; the caller saves it
        /// </summary>
        public void UpdateWorkgroup(Workgroup workgroup, EventMonitorContext ctx)
        {
            var dbWorkgroup = ctx.Workgroups.FirstOrDefault(x => x.Guid == workgroup.Guid);
            if (dbWorkgroup != null)
            {
                dbWorkgroup.IncludedInFilter = workgroup.IncludedInFilter;
            }
        }

        public void UpdateWorkgroup(Workgroup workgroup)
        {
            using (var ctx = new EventMonitorContext())
            {
                UpdateWorkgroup(workgroup, ctx);
                ctx.SaveChanges();
            }
        }

        private static IQueryable<Workgroup> WithMembers(EventMonitorContext ctx) =>
            ctx.Workgroups.Include(x => x.Users).Include(x => x.Workgroups).Include(x => x.Owner);
    }
}
