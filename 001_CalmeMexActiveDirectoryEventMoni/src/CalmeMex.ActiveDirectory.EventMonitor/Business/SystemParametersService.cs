/*
 * Reads and writes system configuration parameters, opening a new EventMonitorContext for each
 * call so no context or tracked entity is shared between calls. Reads return the whole table, and
 * writes insert or update one parameter by name, reporting failure as false rather than throwing.
 */
using System.Collections.Generic;
using System.Linq;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Interfaces;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using NLog;

namespace CalmeMex.ActiveDirectory.EventMonitor.Business
{
    /// <summary>
    ///     The system parameters service.
    /// </summary>
    public class SystemParametersService : ISystemParametersService
    {
        /// <summary>
        ///     The _logger.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The get all system parameters.
        /// </summary>
        /// <returns>
        /// </returns>
        public List<SystemConfig> GetAllSystemParameters()
        {
            using (EventMonitorContext ctx = new EventMonitorContext())
            {
                // ToList runs the query before the context is disposed at the end of the using
                // block.
                return ctx.SystemParameters.ToList();
            }
        }

        public bool AddOrUpdateSystemParameter(SystemConfig systemConfig)
        {
            bool result = false;
            try
            {
                using (EventMonitorContext ctx = new EventMonitorContext())
                {
                    // Parameters are matched by ParameterName alone, and only the first match is
                    // updated.
                    SystemConfig config =
                        ctx.SystemParameters.FirstOrDefault(x => x.ParameterName == systemConfig.ParameterName);
                    if (config == null)
                    {
                        ctx.SystemParameters.Add(systemConfig);
                    }
                    else
                    {
                        // Only the value is copied onto the tracked row, so other fields of the
                        // incoming object are ignored when a row already exists.
                        config.ParameterValue = systemConfig.ParameterValue;
                    }

                    ctx.SaveChanges();
                    // Set only after SaveChanges succeeds, so any exception from the lookup or the
                    // save is logged and the method returns false.
                    result = true;
                }
            }
            catch (System.Exception ex)
            {
                _logger.Error(ex);
            }

            return result;
        }
    }
}
