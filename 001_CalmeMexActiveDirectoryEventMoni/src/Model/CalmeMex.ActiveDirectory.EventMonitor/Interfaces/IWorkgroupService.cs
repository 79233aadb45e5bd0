/*
 * Declares workgroup storage operations: lookups by SID, Guid or distinguished name, and
 * membership updates from sets of added and removed users. It also covers adding, listing and
 * updating. The distinguished-name lookup and the update each have an overload that takes an
 * EventMonitorContext from the caller.
 */
using System;
using System.Collections.Generic;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IWorkgroupService
    {
        Workgroup GetWorkgroupBySID(string SID);
        Workgroup GetWorkgroupByGuid(Guid guid);
        Workgroup GetWorkgroupByDistinguishedName(string distinguishedName);

        Workgroup GetWorkgroupByDistinguishedName(string distinguishedName, EventMonitorContext ctx);

        void UpdateWorkgroupMembership(Workgroup workgroup, HashSet<User> addedUsers, HashSet<User> removedUsers);

        void AddWorkgroup(Workgroup workgroup);
        List<Workgroup> GetAllWorkgroups();

        void UpdateWorkgroup(Workgroup workgroup, EventMonitorContext ctx);

        void UpdateWorkgroup(Workgroup workgroup);
    }
}
