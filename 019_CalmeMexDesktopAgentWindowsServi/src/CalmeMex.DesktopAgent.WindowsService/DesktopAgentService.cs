using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using CalmeMex.DesktopAgent.WindowsService.Context;
using CalmeMex.DesktopAgent.WindowsService.Properties;
using CalmeMex.Logging;

namespace CalmeMex.DesktopAgent.WindowsService
{
    /// <summary>
    /// The desktop agent service: ServiceContext.Current serves the manager app on the pipe "&lt;PipeName&gt;_&lt;user name&gt;"
    /// </summary>
    public class DesktopAgentService : ServiceBase
    {
        private readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger("CalmeMex Desktop Agent Service");

        public DesktopAgentService()
        {
            ServiceName = "CalmeMex Desktop Agent";
        }

        protected override void OnStart(string[] args)
        {
            EnhancedDesktopLogger.FileLoggerLevel = Settings.Default.FileLogLevel; // as the manager app last set it
            ServiceContext.Current.Initialise();
            _logger.Info($"{ServiceName} started on pipe {Settings.Default.PipeName}_{Environment.UserName}.");
        }

        protected override void OnStop()
        {
            ServiceContext.Current.Dispose();
        }

        /// <summary>
        /// Runs as a service (the service control manager, or mono-service), or in the console until Ctrl+C when started by hand
        /// (interactively on Windows, or with --console)
        /// </summary>
        private static void Main(string[] args)
        {
            var service = new DesktopAgentService();
            if (!Environment.UserInteractive && !args.Contains("--console"))
            {
                Run(service);
                return;
            }

            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                service.OnStart(args);
                Console.WriteLine($"{service.ServiceName} is running on pipe {Settings.Default.PipeName}_{Environment.UserName}; Ctrl+C stops it.");
                stop.Wait();
                service.OnStop();
            }
        }
    }
}
