using System;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalmeMex.ActiveDirectory.Connector.Management.App.Properties;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;

namespace CalmeMex.ActiveDirectory.Connector.Management.App
{
    internal static class Program
    {
        private static readonly EnhancedDesktopLogger Logger = new EnhancedDesktopLogger("CalmeMex AD Connector",
            Assembly.GetExecutingAssembly().GetName().Version, Settings.Default.Config, Settings.Default.SentryDsn);

        private static Mutex _appMutex = new Mutex(false, Settings.Default.ApplicationIdentifier);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main(String[] args)
        {
            // Enabling TLS v1.2 alongside older versions, avoiding faulty SSL/TLS secure channel errors
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls 
                                                   | SecurityProtocolType.Tls11 
                                                   | SecurityProtocolType.Tls12;

            // Get log-level from Settings.
            EnhancedDesktopLogger.FileLoggerLevel = AdcSettingsHelper.GetAdcSettings().LogLevel;

            if (!_appMutex.WaitOne(0))
            {
                Logger.Trace("Application is already running, terminating this new process.");
                return;
            }

            // Sets up the exception handler for UI thread exceptions
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            // Set unhandled exception mode to force all Windows Forms
            // errors to go through the handler
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Sets up the exception handler for all other, non-UI threads exceptions...
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Start application as usual
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Main service management form
            Application.Run(new ServiceManagerForm());
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Trace("Application Thread Exception");
            LogException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Trace("Current Domain Unhandled Exception");
            LogException((Exception)e.ExceptionObject);
        }

        private static void LogException(Exception exception)
        {
            Logger.Error(exception, "Application level exception");
        }
    }
}
