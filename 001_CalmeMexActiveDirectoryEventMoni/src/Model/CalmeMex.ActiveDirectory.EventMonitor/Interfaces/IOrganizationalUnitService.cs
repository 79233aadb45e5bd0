/*
 * Declares storage operations for organizational units: add, delete, lookup by Guid and retrieval
 * of all units as a set. It has two update methods: one runs against an EventMonitorContext
 * supplied by the caller, the other takes no context.
 */
using System;
using System.Collections.Generic;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IOrganizationalUnitService
    {
        void AddOrganizationalUnit(OrganizationalUnit organizationalUnit);
        void DeleteOrganizationalUnit(OrganizationalUnit organizationalUnit);
        OrganizationalUnit GetOrganizationalUnitByGuid(Guid guid);
        HashSet<OrganizationalUnit> GetAllOrganizationalUnits();

        void UpdateOrganizationalUnitDb(OrganizationalUnit organizationalUnit, EventMonitorContext ctx);

        void UpdateOrganizationalUnit(OrganizationalUnit organizationalUnit);
    }
}
