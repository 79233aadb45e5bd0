using System;
using System.ServiceProcess;
using System.Threading;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Logging;
using Quartz;
using Quartz.Impl;

namespace CalmeMex.ActiveDirectoryService
{
    /// <summary>
    /// The AD connector service: loads and validates its settings, then runs its four jobs on a Quartz scheduler
    /// </summary>
    public class ActiveDirectoryConnectorService : ServiceBase
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        private IScheduler _scheduler;

        public ActiveDirectoryConnectorService()
        {
            ServiceName = Settings.Default.WindowsServiceName;
        }

        protected override void OnStart(string[] args)
        {
            var context = ServiceContext.Current; // reads the settings
            EnhancedDesktopLogger.FileLoggerLevel = context.AdcSettings.LogLevel; // the account settings' LogLevel
            context.AdcVersion = GetType().Assembly.GetName().Version.ToString();
            try
            {
                context.AdcIdentifier = ServiceLocalCache.GetAdcIdentitifer(_logger);
            }
            catch (PlatformNotSupportedException e) // the local cache's SQL Server LocalDB, which Mono lacks
            {
                _logger.Warn($"No local cache, so no ADC identifier: {e.Message}");
            }

            if (!ConfigurationMetadataHelper.ValidateCalmeMexSettings() | !ConfigurationMetadataHelper.ValidateDomainSettings())
            {
                throw new AdcStartupException("The AD connector's settings are incomplete; see the log.");
            }
            context.WebAppReached = ConfigurationMetadataHelper.ValidateApiConnectionAndFetchMetadataAsync(new Uri(Settings.Default.ApiServer)).Result;
            context.ConfigurationValid = context.WebAppReached;
            _logger.Info($"AD connector {context.AdcVersion} ({context.AdcIdentifier}) starting; the API was {(context.WebAppReached ? "" : "not ")}reached.");

            _scheduler = new StdSchedulerFactory().GetScheduler().Result;
            Schedule<OwinWebServicesKeepAliveJob>(TimeSpan.FromMinutes(1));
            Schedule<ThreadManagementJob>(TimeSpan.FromMinutes(1));
            Schedule<BatchFullSyncJob>(TimeSpan.FromDays(1));
            var localCacheUpdateInterval = context.AdcSettings.LocalCacheUpdateInterval > 0
                ? context.AdcSettings.LocalCacheUpdateInterval
                : LocalCacheUpdateJob.DefaultLocalCacheUpdateIntervalMinutes;
            Schedule<LocalCacheUpdateJob>(TimeSpan.FromMinutes(localCacheUpdateInterval),
                LocalCacheUpdateJob.IdentityLocalCacheUpdateJob, LocalCacheUpdateJob.IdentityTriggerLocalCacheUpdateJob);
            _scheduler.Start().Wait();
        }

        protected override void OnStop()
        {
            _logger.Info("AD connector stopping.");
            _scheduler.Interrupt(new JobKey(LocalCacheUpdateJob.IdentityLocalCacheUpdateJob)).Wait();
            _scheduler.Shutdown(true).Wait();
            ServiceContext.Current.StopMessageQueueListenerThread();
            ServiceContext.Current.StopDomainListenerThread();
            OwinWebServicesKeepAliveJob.KillWebServicesHost(); // the web host and the faceplate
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
