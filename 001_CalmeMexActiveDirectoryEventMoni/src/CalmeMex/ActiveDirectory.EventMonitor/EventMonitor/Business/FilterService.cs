/*
 * Stores and reads Active Directory filter records through EventMonitorContext. Add and
 * GetAllFilters each open and dispose their own context, and Add saves at once. AddOrUpdateFilter
 * and Delete work on a context the caller passes in and never call SaveChanges, so the caller can
 * commit several changes together and must save them itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using NLog;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    public class FilterService : IFilterService
    {
        /// <summary>
        /// Used only by AddOrUpdateFilter, to record failures that are then swallowed.
        /// </summary>
        private readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        public ActiveDirectoryFilter Add(ActiveDirectoryFilter activeDirectoryFilter)
        {
            using (var ctx = new EventMonitorContext())
            {
                ctx.ActiveDirectoryFilters.Add(activeDirectoryFilter);
                ctx.SaveChanges();
                return activeDirectoryFilter;
            }
        }



        /// <summary>
        /// Filters whose expression is null or empty after trimming are left out, so later matching
        /// never sees a blank expression; an empty table yields an empty list.
        /// </summary>
        public List<ActiveDirectoryFilter> GetAllFilters()
        {
            using (var ctx = new EventMonitorContext())
            {
                return ctx.ActiveDirectoryFilters.Where(p => p.FilterExpression != null
                                                             && p.FilterExpression.Trim() != "")
                    .ToList();
            }
        }

        /// <summary>
        /// Matches on ActiveDirectoryFilterId. A found row gets the expression and validation
        /// fields copied from adf; otherwise adf itself is attached as new. Any exception is logged
        /// and not rethrown, and whatever was found so far is returned, which may be null.
        /// </summary>
        public ActiveDirectoryFilter AddOrUpdateFilter(ActiveDirectoryFilter adf, EventMonitorContext ctx)
        {
            ActiveDirectoryFilter existingFilter=null;
            try
            {
                existingFilter = ctx.ActiveDirectoryFilters.FirstOrDefault(x => x.ActiveDirectoryFilterId == adf.ActiveDirectoryFilterId);
                if (existingFilter != null)
                {
                    existingFilter.FilterExpression = adf.FilterExpression;
                    existingFilter.IsValid = adf.IsValid;
                    existingFilter.ValidationResult = adf.ValidationResult;
                }
                else
                {
                    existingFilter = ctx.ActiveDirectoryFilters.Add(adf);
                }
                
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return existingFilter;
        }

        /// <summary>
        /// Looks the row up by id instead of removing adf directly, so an instance the context does
        /// not track can still be deleted; an unknown id does nothing.
        /// </summary>
        public void Delete(ActiveDirectoryFilter adf, EventMonitorContext ctx)
        {
            var filter = ctx.ActiveDirectoryFilters.FirstOrDefault(x => x.ActiveDirectoryFilterId == adf.ActiveDirectoryFilterId);
            if (filter != null) ctx.ActiveDirectoryFilters.Remove(filter);
        }
    }
}
