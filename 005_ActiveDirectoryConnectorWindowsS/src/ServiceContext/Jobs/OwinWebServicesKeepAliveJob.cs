using CalmeMex.ActiveDirectory.Comet.AgentEnd;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.ActiveDirectory.Connector.Host.Controllers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Quartz;
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    /// <summary>
    /// Prevents overlapping runs from both finding a static field null and each starting a host or
    /// faceplate.
    /// </summary>
    [DisallowConcurrentExecution]
    public class OwinWebServicesKeepAliveJob : IJob
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        public const string MessagingHubRelativeUrl = "/WebAppHub";
        public string Protocol
        {
            get
            {
                return ServiceContext.Current.AdcSettings.AgentProtocol;
            }
        }

        public int Port
        {
            get
            {
                return ServiceContext.Current.AdcSettings.AgentPort;
            }
        }

        public string Hostname
        {
            get
            {
                return ServiceContext.Current.AdcSettings.Hostname;
            }
        }

        /// <summary>
        /// Static because Quartz creates a new job instance per run, while the host and faceplate
        /// must persist between runs.
        /// </summary>
        public static IDisposable WebServicesServer { get; set; }
        public static AgentFaceplate FacePlate { get; set; }

        /// <summary>
        /// Stops the host, then the faceplate. If the host's Dispose throws, the faceplate is not
        /// stopped and false is returned. After success both fields are null, so the next Execute
        /// starts them again.
        /// </summary>
        public static bool KillWebServicesHost()
        {
            try
            {
                if (WebServicesServer != null)
                {
                    WebServicesServer.Dispose();
                    WebServicesServer = null;
                    _logger.Info("Stopped ADC Web Services host.");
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
                return (true);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Trying to kill web services host.");
                return (false);
            }
        }

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {   //use the "web services keep alive" to check the health of our web services host
                //at the moment, all it does is ensure it's running or restarts it if it isn't.
                //if the start fails, we take no action (apart from log the failure) but just
                //try again when the job runs the next time
                if (WebServicesServer == null)
                {
                    //start the web services host. this will throw if it cannot listen at the
                    //prefix (usually because there isn't a route for the prefix) so we ignore
                    //the exception and try again when the job starts the next time
                    _logger.Info($"Starting ADC Web Services host on prefix {ServiceContext.Current.AdcSettings.AgentURL}.");

                    //hack - as I cannot think of a better way currently, I will set up the controller
                    //class before we start the host so it is ready to respond to the api calls
                    AbstractConfiguredController.SetUp(ServiceContext.Current.AdcSettings.AccountIdentifier,
                                                       ServiceContext.Current.AdcSettings.ApiKey,
                                                       ServiceContext.Current.AdcSettings.FilterBaseDn,
                                                       ServiceContext.Current.AdcSettings.DomainName,
                                                       ServiceContext.Current.AdcSettings.FilterQuery,
                                                       ServiceContext.Current.AdcSettings.SecurityToken,
                                                       ServiceContext.Current.AdcSettings.AccountDirectoryId,
                                                       null,
                                                       new Uri(Settings.Default.ApiServer),
                                                       ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem,
                                                       ServiceContext.Current.AdcSettings.EnableLocalCache,
                                                       string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.CustomDomain)? new Uri(Settings.Default.ApiServer) : new Uri(ServiceContext.Current.AdcSettings.CustomDomain),
                                                       _logger);

                    // Anonymous is always added on top of the configured schemes.
                    StartupWebServicesHost.AuthenticationSchemes = Settings.Default.AuthenticationSchemes | AuthenticationSchemes.Anonymous;
                    _logger.Debug($"Using authentication schemes of {StartupWebServicesHost.AuthenticationSchemes}.");
                    // Falls back to ApiServer when CustomDomain is blank, the same choice made for
                    // the base URI passed to SetUp above.
                    StartupWebServicesHost.RedirectStatus.RedirectUrl = string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.CustomDomain) ? Settings.Default.ApiServer : ServiceContext.Current.AdcSettings.CustomDomain; 

                    // The field is assigned only if Start succeeds. If Start throws, or a URI
                    // above fails to parse, the field stays null and the next run retries.
                    WebServicesServer = WebApp.Start<StartupWebServicesHost>(ServiceContext.Current.AdcSettings.AgentURL);
                }

                //also ensure SignalR Faceplate is active (if the web app has been reached)
                if (ServiceContext.Current.WebAppReached && FacePlate == null)
                {
                    // Reached only when the host start above did not throw. The faceplate also
                    // waits for WebAppReached.
                    _logger.Info("Starting SignalR Faceplate.");
                    var messagingHub = new Uri(Settings.Default.MessagingHub);

                    //start up the SignalR listener (faceplate)
                    FacePlate = new AgentFaceplate(
                        ServiceContext.Current.AdcSettings.AccountIdentifier,
                        ServiceContext.Current.AdcSettings.ApiKey,
                        ServiceContext.Current.AdcIdentifier,
                        ServiceContext.Current.AdcVersion,
                        new Uri(messagingHub, MessagingHubRelativeUrl),
                        new ActiveDirectoryResponder(ServiceContext.Current.AdcSettings.DomainName, ServiceContext.Current.AdcSettings.FilterBaseDn, ServiceContext.Current.AdcSettings.SecurityToken, ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem, _logger),
                        new EncryptionResponder(ServiceContext.Current.AdcSettings.SecurityToken, ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem, ServiceContext.Current.AdcSettings.AccountIdentifier, ServiceContext.Current.AdcSettings.ApiKey, new Uri(Settings.Default.ApiServer), _logger),
                        new AdcServiceResponder(ServiceContext.Current.AdcSettings.AccountDirectoryId, Settings.Default.WindowsServiceName),
                        new SyslogResponder(
                            ServiceContext.Current.AdcSettings.EnableSyslogLogging,
                            ServiceContext.Current.AdcSettings.SyslogHost,
                            ServiceContext.Current.AdcSettings.SyslogPort,
                            ServiceContext.Current.AdcSettings.SyslogTransportType,
                            ServiceContext.Current.AdcSettings.SyslogFacility,
                            Severity.Info,
                            _logger),
                         _logger,
                        SupportedFeatures.FullSync | SupportedFeatures.Encryption);

                    // Redirect follows the connection state on every property change, not just
                    // once at start.
                    FacePlate.PropertyChanged += (s, e) =>
                    {
                        // MyO-1037 - set the base redirect URL to https only if connected to SignalR
                        StartupWebServicesHost.RedirectStatus.Redirect = FacePlate.Connected;
                        
                    };
                    FacePlate.StartListening();   //not interested in the result, for now.
                }
                else if (FacePlate != null)
                {
                    // Staleness is checked only on runs after the one that created the faceplate.
                    // LastCalledAt is compared against UTC now.
                    if (FacePlate.LastCalledAt.Add(AgentFaceplate.LastCalledTimeout) < DateTime.UtcNow)
                    {
                        _logger.Info($"The SignalR Faceplate has not seen any activity recently, so will be restarted.");
                        // FacePlate stays set, so this run does not create a second faceplate.
                        AdcServiceResponder.RestartFaceplate();   //decide not to wait for this to complete
                    } 
                }
            }
            //log error exceptions
            catch (Exception ex)
            {
                // Every failure is logged here and the next scheduled run tries again.
                _logger.Error(ex, LoggerMessageCode.ADC_RESTART_ERROR);
            }
        }
    }
}
