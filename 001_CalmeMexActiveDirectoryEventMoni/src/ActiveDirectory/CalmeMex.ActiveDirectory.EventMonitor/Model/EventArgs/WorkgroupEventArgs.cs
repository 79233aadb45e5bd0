/*
 * Event data for workgroups: one class carries a changed workgroup and the other a deleted one.
 * Each takes its workgroup in the constructor and keeps it settable.
 */
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class WorkgroupEventArgs : System.EventArgs
    {
        public WorkgroupEventArgs(Workgroup workgroup)
        {
            Workgroup = workgroup;
        }
        public Workgroup Workgroup { get; set; }
    }

    public class WorkgroupDeletedEventArgs : System.EventArgs
    {
        public WorkgroupDeletedEventArgs(Workgroup workgroupThatWasDeleted)
        {
            WorkgroupThatWasDeleted = workgroupThatWasDeleted;
        }
        public Workgroup WorkgroupThatWasDeleted { get; set; }
    }
}
