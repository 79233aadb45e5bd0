/*
 * A Quartz job that starts a full directory sync on each scheduled run, unless real-time domain
 * monitoring is enabled in the settings; in that case it logs a trace and returns without syncing.
 */
using Quartz;
using CalmeMex.Logging;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Windows.Native;
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    public class BatchFullSyncJob : IJob
    {
        static readonly ILogger _logger = new EnhancedDesktopLogger();

        public async Task Execute(IJobExecutionContext context)
        {
            if (ServiceContext.Current.AdcSettings.EnableDomainMonitor)
            {
                _logger.Trace("Full Sync batch triggered but not running due to real time Group monitoring");
                return;
            }

            _logger.Info("Scheduled Full Sync job starting...");

            // The sync is started through the shared service context rather than by the job
            // itself.
            ServiceContext.Current.DoFullSyncNow();
        }
    }
}
