/*
 * Carries a Workgroup, set by the constructor, to handlers of a workgroup-added event; the
 * property stays settable afterwards.
 */
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using System;

namespace CalmeMex.ActiveDirectory.EventMonitor.Model.EventArgs
{
    public class WorkgroupAddedEventArgs : System.EventArgs
    {
        public Workgroup Workgroup { get; set; }
        public WorkgroupAddedEventArgs(Workgroup workgroup)
        {
            Workgroup = workgroup;
        }
    }
}
