/*
 * Declares storage operations for directory filters: adding, listing, add-or-update and deletion.
 * Add-or-update and deletion run against an EventMonitorContext supplied by the caller.
 */
using System.Collections.Generic;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface IFilterService
    {
        ActiveDirectoryFilter Add(ActiveDirectoryFilter activeDirectoryFilter);
        List<ActiveDirectoryFilter> GetAllFilters();

        ActiveDirectoryFilter AddOrUpdateFilter(ActiveDirectoryFilter adf, EventMonitorContext ctx);

        void Delete(ActiveDirectoryFilter adf, EventMonitorContext ctx);
    }
}
