/*
 * A Quartz job, never run in parallel with itself, that starts the SignalR faceplate connection to
 * the management app once the web app has been reached, and restarts it when it has gone quiet.
 * The faceplate and the web services host are static, so they are shared across job instances and
 * runs, and KillWebServicesHost can shut both down. Endpoints, credentials and syslog values are
 * read from ServiceContext.Current.EdsSettings and Settings.Default at the moment the faceplate is
 * built.
 */
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.EntraDirectory.Comet.AgentEnd;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Newtonsoft.Json;
using Quartz;
using System;
using System.Threading.Tasks;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Jobs
{
    [DisallowConcurrentExecution]
    public class OwinWebServicesKeepAliveJob : IJob
    {
        /// <summary>
        /// Within this job it is only disposed and cleared, never assigned.
        /// </summary>
        public static IDisposable WebServicesServer { get; set; }
        public const string MessagingHubRelativeUrl = "/WebAppHub";

        public string ClientId => ServiceContext.Current.EdsSettings.ClientId;

        public string ClientSecret => ServiceContext.Current.EdsSettings.ClientSecret;

        public string TenantId => ServiceContext.Current.EdsSettings.TenantId;

        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        public static AgentFaceplate FacePlate { get; set; }

        /// <summary>
        /// Stops the web services host and then the faceplate, clearing each static so a later
        /// Execute can build a new faceplate. Returns false if any step throws, and an exception
        /// while disposing the host leaves the faceplate running.
        /// </summary>
        public static bool KillWebServicesHost()
        {
            try
            {
                if (WebServicesServer != null)
                {
                    WebServicesServer.Dispose();
                    WebServicesServer = null;
                    _logger.Info("Stopped EDS Web Services host.");
                }
                else
                {
                    _logger.Trace("WebServicesKeepAliveJob not running, so can't kill it!");
                }

                if (FacePlate != null)
                {
                    FacePlate.StopListening();
                    FacePlate.Dispose();
                    FacePlate = null;
                    _logger.Info("Stopped SignalR Faceplate.");
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Trying to kill web services host.");
                return false;
            }
        }

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
                // Initialise Faceplate..
                if (ServiceContext.Current.WebAppReached && FacePlate == null)
                {
                    _logger.Info("Starting SignalR Faceplate.");

                    // MessagingHubRelativeUrl starts with '/', so combining it with this base
                    // replaces any path in the MessagingHub setting. For example, a base whose
                    // path is /app resolves to /WebAppHub on the same host.
                    var managementAppEndpoint = new Uri(Settings.Default.MessagingHub);
                    // The responders capture the settings values as they are now, and later
                    // changes reach the faceplate only after it is disposed and rebuilt.
                    // StartListening is not awaited, so its failures never reach the catch below.
                    FacePlate = new AgentFaceplate(
                        ServiceContext.Current.EdsSettings.AccountIdentifier,
                        ServiceContext.Current.EdsSettings.ApiKey,
                        ServiceContext.Current.AdcIdentifier,
                        ServiceContext.Current.AdcVersion,
                        new Uri(managementAppEndpoint, MessagingHubRelativeUrl),
                        new EncryptionResponder(
                            ServiceContext.Current.EdsSettings.SecurityToken,
                            ServiceContext.Current.EdsSettings
                                .EncryptedAccountPrivateKeyPem,
                            ServiceContext.Current.EdsSettings.AccountIdentifier,
                            ServiceContext.Current.EdsSettings.ApiKey,
                            new Uri(Settings.Default.ApiServer), _logger),
                        new EdsServiceResponder(
                            ServiceContext.Current.EdsSettings.CloudDirectoryId,
                            Settings.Default.WindowsServiceName),
                        new SyslogResponder(   
                            ServiceContext.Current.EdsSettings.EnableSyslogLogging,
                            ServiceContext.Current.EdsSettings.SyslogHost,
                            ServiceContext.Current.EdsSettings.SyslogPort,
                            ServiceContext.Current.EdsSettings.SyslogTransportType,
                            ServiceContext.Current.EdsSettings.SyslogFacility,
                            Severity.Info,
                            _logger),
                        _logger,
                        ServiceContext.Current.SupportedFeatures);

                    // FIRE AND FORGET!
                    FacePlate.StartListening().ConfigureAwait(false);
                }
                else if (FacePlate != null)
                {
                    // Restarts when the last activity plus the timeout is earlier than the current
                    // UTC time. The restart task is also not awaited, so the catch below sees only
                    // synchronous errors.
                    if (FacePlate.LastCalledAt.Add(AgentFaceplate.LastCalledTimeout) < DateTime.UtcNow)
                    {
                        _logger.Info(
                            "The SignalR Faceplate has not seen any activity recently, so will be restarted.");

                        // FIRE AND FORGET!
                        EdsServiceResponder.RestartFaceplate().ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, LoggerMessageCode.General);
            }
        }
    }
}
