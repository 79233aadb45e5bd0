/*
 * Event data describing a membership change on one workgroup as four sets: added users, removed
 * users, added nested workgroups and removed nested workgroups. The workgroup and the sets are
 * fixed by the constructor and are read-only. RemoveUnlistedUsers is a settable flag that stays
 * false unless a caller sets it.
 */
using System.Collections.Generic;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class WorkgroupMembershipChangedEventArgs : System.EventArgs
    {
        public WorkgroupMembershipChangedEventArgs(Workgroup workgroup,
            HashSet<User> addedUsers, HashSet<User> removedUsers,
            HashSet<Workgroup> addedWorkgroups, HashSet<Workgroup> removedWorkgroups)
        {
            AddedUsers = addedUsers;
            RemovedUsers = removedUsers;
            AddedWorkgroups = addedWorkgroups;
            RemovedWorkgroups = removedWorkgroups;
            Workgroup = workgroup;
        }
        public Workgroup Workgroup { get; }
        public HashSet<User> AddedUsers { get; }
        public HashSet<User> RemovedUsers { get; }
        public HashSet<Workgroup> AddedWorkgroups { get; }
        public HashSet<Workgroup> RemovedWorkgroups { get; }
        public bool RemoveUnlistedUsers { get; set; }
    }
}
