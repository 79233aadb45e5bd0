using System;
using System.Configuration;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using CalmeMex.EntraDirectory.Sync.Host.PersistentData;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Logging;
using Quartz;
using Quartz.Impl;

namespace CalmeMex.EntraDirectory.Sync.WindowsService
{
    /// <summary>
    /// The Entra directory sync (EDS) service, twin of 005's ActiveDirectoryConnectorService: loads and validates its settings, fetches
    /// the rest from the API, then runs its four jobs on a Quartz scheduler
    /// </summary>
    public class EntraDirectorySyncService : ServiceBase
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        private IScheduler _scheduler;

        public EntraDirectorySyncService()
        {
            ServiceName = Settings.Default.WindowsServiceName;
        }

        protected override void OnStart(string[] args)
        {
            var context = ServiceContext.Current; // reads the settings
            EnhancedDesktopLogger.FileLoggerLevel = context.EdsSettings.LogLevel; // the account settings' LogLevel
            context.AdcVersion = GetType().Assembly.GetName().Version.ToString();
            try
            {
                context.AdcIdentifier = GetAdcIdentifier();
            }
            catch (PlatformNotSupportedException e) // the local cache's SQL Server LocalDB, which Mono lacks
            {
                _logger.Warn($"No local cache, so no EDS identifier: {e.Message}");
            }

            if (!ConfigurationMetadataHelper.ValidateCalmeMexSettings())
            {
                throw new ConfigurationErrorsException("The Entra directory sync's account settings are incomplete; see the log.");
            }
            context.WebAppReached = ConfigurationMetadataHelper.ValidateApiConnectionAndFetchMetadataAsync(new Uri(Settings.Default.ApiServer)).Result;
            if (!ConfigurationMetadataHelper.ValidateEntraDirectorySettings()) // the query filter comes with the API's metadata
            {
                throw new ConfigurationErrorsException("The Entra directory sync's Entra settings are incomplete; see the log.");
            }
            context.ConfigurationValid = context.WebAppReached;
            _logger.Info($"Entra directory sync {context.AdcVersion} ({context.AdcIdentifier}) starting; the API was {(context.WebAppReached ? "" : "not ")}reached.");

            _scheduler = new StdSchedulerFactory().GetScheduler().Result;
            Schedule<OwinWebServicesKeepAliveJob>(TimeSpan.FromMinutes(1));
            Schedule<ThreadManagementJob>(TimeSpan.FromMinutes(1));
            Schedule<BatchFullSyncJob>(TimeSpan.FromDays(1));
            Schedule<LocalCacheUpdateJob>(TimeSpan.FromMinutes(LocalCacheUpdateJob.DefaultLocalCacheUpdateIntervalMinutes),
                LocalCacheUpdateJob.IdentityLocalCacheUpdateJob, LocalCacheUpdateJob.IdentityTriggerLocalCacheUpdateJob);
            _scheduler.Start().Wait();
        }

        protected override void OnStop()
        {
            _logger.Info("Entra directory sync stopping.");
            _scheduler.Interrupt(new JobKey(LocalCacheUpdateJob.IdentityLocalCacheUpdateJob)).Wait();
            _scheduler.Shutdown(true).Wait();
            ServiceContext.Current.StopMessageQueueListenerThread();
            OwinWebServicesKeepAliveJob.KillWebServicesHost(); // the faceplate
        }

        /// <summary>
        /// Runs the service in the console until Ctrl+C
        /// </summary>
        public void RunInConsole(string[] args)
        {
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                OnStart(args);
                Console.WriteLine($"{ServiceName} is running; Ctrl+C stops it.");
                stop.Wait();
                OnStop();
            }
        }

        /// <summary>
        /// This installation's identifier, kept in the local cache's EdsSettings (id 100); made on first use
        /// </summary>
        private static Guid GetAdcIdentifier()
        {
            using (var localCache = new EdsLocalCache())
            {
                var setting = localCache.EdsSettings.FirstOrDefault(x => x.EdsConfigurationId == 100);
                if (setting == null)
                {
                    setting = new EdsSetting { EdsConfigurationId = 100, Description = "Unique Identifier for EDS Installation", Value = Guid.NewGuid().ToString() };
                    localCache.EdsSettings.Add(setting);
                    localCache.SaveChanges();
                }

                _logger.Info("EDS Identifier: " + setting.Value);
                return new Guid(setting.Value);
            }
        }

        /// <summary>
        /// Runs the job now and then every interval
        /// </summary>
        private void Schedule<TJob>(TimeSpan interval, string jobName = null, string triggerName = null) where TJob : IJob
        {
            var job = JobBuilder.Create<TJob>().WithIdentity(jobName ?? typeof(TJob).Name).Build();
            var trigger = TriggerBuilder.Create()
                .WithIdentity(triggerName ?? typeof(TJob).Name + "Trigger")
                .StartNow()
                .WithSimpleSchedule(schedule => schedule.WithInterval(interval).RepeatForever())
                .Build();
            _scheduler.ScheduleJob(job, trigger).Wait();
        }
    }
}
