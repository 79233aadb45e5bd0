/*
 * Stores and reads organizational-unit records through Entity Framework. Each public method opens
 * its own short-lived EventMonitorContext, runs its query or change, and saves before the context
 * is disposed. Units are matched by Guid for lookup, delete and update, while an added unit's
 * Owner is matched by OrganizationalUnitId. Reads eagerly load Owner and Children, so those
 * properties are filled before the context closes.
 */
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

    public class OrganizationalUnitService : IOrganizationalUnitService
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public void AddOrganizationalUnit(OrganizationalUnit organizationalUnit)
        {
            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {
                    if(organizationalUnit.Owner != null)
                    {
                        // Swaps the caller's Owner for the tracked entity with the same
                        // OrganizationalUnitId, so Add links to the existing row instead of adding
                        // the owner as a new one. First throws if no such owner exists, and that
                        // exception is logged and rethrown.
                        organizationalUnit.Owner = ctx.OrganizationalUnits.First(x => x.OrganizationalUnitId == organizationalUnit.Owner.OrganizationalUnitId);
                    }
                    ctx.OrganizationalUnits.Add(organizationalUnit);
                    ctx.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        public void DeleteOrganizationalUnit(OrganizationalUnit organizationalUnit)
        {
               
            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {
                    // A Guid with no matching row makes this method a silent no-op.
                    OrganizationalUnit ou = ctx.OrganizationalUnits.FirstOrDefault(x => x.Guid == organizationalUnit.Guid);
                    
                        if (ou != null)
                        {
                            ctx.OrganizationalUnits.Remove(ou);
                            ctx.SaveChanges();
                        }
                    
                    
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        public OrganizationalUnit GetOrganizationalUnitByGuid(Guid guid)
        {
            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {

                    // Returns null when no unit has this Guid.
                    return ctx.OrganizationalUnits.Include(x => x.Owner).Include(x => x.Children)
                                    .FirstOrDefault(x => x.Guid == guid);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
            
        }

        public HashSet<OrganizationalUnit> GetAllOrganizationalUnits()
        {
            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {
                    // The query runs while the set is built here, so all rows are read before the
                    // context is disposed on return.
                    return new HashSet<OrganizationalUnit>(ctx.OrganizationalUnits.Include(x => x.Owner)
                        .Include(x => x.Children));
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Copies only IncludedInFilter onto the tracked entity found by Guid and does not save, so
        /// several updates can share one context and one SaveChanges call. An unknown Guid is
        /// ignored.
        /// </summary>
        public void UpdateOrganizationalUnitDb(OrganizationalUnit organizationalUnit, EventMonitorContext ctx)
        {
            OrganizationalUnit ou = ctx.OrganizationalUnits.FirstOrDefault(x => x.Guid == organizationalUnit.Guid);
            if (ou != null)
            {
                ou.IncludedInFilter = organizationalUnit.IncludedInFilter;
                
            }
        }

        public void UpdateOrganizationalUnit(OrganizationalUnit organizationalUnit)
        {
            // This method has no try/catch, so failures here reach the caller without being
            // logged.
            using (EventMonitorContext ctx = new EventMonitorContext())
            {
                UpdateOrganizationalUnitDb(organizationalUnit, ctx);
                ctx.SaveChanges();
            }
        }

        public void DeleteOrganizationalUnit(string guidString)
        {

            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {
                    // The Guid constructor throws on a null or malformed string, and that
                    // exception is logged and rethrown below.
                    Guid guid = new Guid(guidString);
                    OrganizationalUnit ou =
                        ctx.OrganizationalUnits.FirstOrDefault(x => x.Guid == guid);

                    if (ou != null)
                    {
                        ctx.OrganizationalUnits.Remove(ou);
                        ctx.SaveChanges();
                    }


                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                throw;
            }
        }

        
    }
}
