/*
 * Handles service-control requests for one account directory that arrive over the agent messaging
 * channel. It can rebuild the SignalR faceplate, restart the OWIN web services host, reapply
 * controller settings, start a full sync and report sync status. All of these act on shared static
 * state held in OwinWebServicesKeepAliveJob and ServiceContext.Current, not on per-instance data.
 * ReloadConfiguration restarts anything only after API validation and metadata fetch succeed. It
 * then replaces the web host, then the faceplate, and last calls controller setup.
 */
using System;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.AgentEnd;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.ActiveDirectory.Connector.Host.Controllers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using Microsoft.Owin.Hosting;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    public class AdcServiceResponder : Comet.AgentEnd.IAdcServiceEndpoint, Comet.EitherEnd.IAdcServiceEndpoint
    {
        /// <summary>
        /// Static, so every instance shares one logger, and the same logger is handed to each
        /// responder that RestartFaceplate builds.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Static so that restarts started from any instance queue behind one another while the
        /// shared FacePlate is swapped.
        /// </summary>
        private static readonly object _faceplateLockObject = new object();
        /// <summary>
        /// The only directory this instance answers for, checked by ControlsAccountDirectory.
        /// </summary>
        private readonly int _accountDirectoryId;
        private readonly string _serviceName;

        public AdcServiceResponder(int accountDirectoryId, string serviceName)
        {
            _accountDirectoryId = accountDirectoryId;
            _serviceName = serviceName;
        }

        /// <summary>
        /// True only on an exact match with the constructor value, so a caller holding several
        /// endpoints can pick the one that owns a directory.
        /// </summary>
        public bool ControlsAccountDirectory(
            int accountDirectoryId)
        {
            return accountDirectoryId == _accountDirectoryId;
        }

        #region Restart Faceplate

        /// <summary>
        /// The old faceplate is stopped and disposed before its replacement is built, so two
        /// connections never listen at once. StartListening is awaited after the lock is released
        /// because C# does not allow await inside a lock block.
        /// </summary>
        public static async Task RestartFaceplate()
        {
            lock (_faceplateLockObject)
            {
                OwinWebServicesKeepAliveJob.FacePlate.StopListening();
                OwinWebServicesKeepAliveJob.FacePlate.Dispose();

                _logger.Info($"Restarting SignalR Faceplate.");
                var apiUri = new Uri(Settings.Default.MessagingHub);

                // Every responder is created fresh from the current settings, including a new
                // AdcServiceResponder. The feature flags advertise full sync and encryption only.
                OwinWebServicesKeepAliveJob.FacePlate = new AgentFaceplate(
                    ServiceContext.Current.AdcSettings.AccountIdentifier,
                    ServiceContext.Current.AdcSettings.ApiKey,
                    ServiceContext.Current.AdcIdentifier,
                    ServiceContext.Current.AdcVersion,
                    new Uri(apiUri, OwinWebServicesKeepAliveJob.MessagingHubRelativeUrl),
                    new ActiveDirectoryResponder(ServiceContext.Current.AdcSettings.DomainName,
                    ServiceContext.Current.AdcSettings.FilterBaseDn,
                    ServiceContext.Current.AdcSettings.SecurityToken,
                    ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem,
                    _logger),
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

                // The handler is attached before StartListening runs, so connection changes raised
                // during startup still update the redirect flag.
                OwinWebServicesKeepAliveJob.FacePlate.PropertyChanged += (s, e) =>
                {
                    // MyO-1037 - set the base redirect URL to https only if connected to SignalR
                    StartupWebServicesHost.RedirectStatus.Redirect = OwinWebServicesKeepAliveJob.FacePlate.Connected;
                };
            }
            await OwinWebServicesKeepAliveJob.FacePlate.StartListening();
        }

        #endregion

        public async Task ReloadConfiguration(int accountDirectoryId)
        {
            // If validation fails, nothing is torn down and the running host and faceplate stay as
            // they were. With ConfigureAwait(false), the rest of the method may continue on a
            // thread-pool thread.
            if (await ConfigurationMetadataHelper.ValidateApiConnectionAndFetchMetadataAsync(new Uri(Settings.Default.ApiServer)).ConfigureAwait(false))
            {
                // The old host is released first because the new one may listen on the same
                // protocol and port.
                OwinWebServicesKeepAliveJob.WebServicesServer.Dispose();
                var urlPrefix = $"{ServiceContext.Current.AdcSettings.AgentProtocol}://*:{ServiceContext.Current.AdcSettings.AgentPort}"; //URL prefix to start listening at
                _logger.Info($"Restarting ADC Web Services host on prefix {urlPrefix}.");
                OwinWebServicesKeepAliveJob.WebServicesServer = WebApp.Start<StartupWebServicesHost>(urlPrefix);

                await RestartFaceplate();

                // This runs after the faceplate restart, so controllers take the new settings
                // last. The final Uri is CustomDomain when it is non-blank and ApiServer
                // otherwise.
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
                                                   string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.CustomDomain) ? new Uri(Settings.Default.ApiServer) : new Uri(ServiceContext.Current.AdcSettings.CustomDomain),
                                                   _logger);

                _logger.Info($"Reloaded my configuration.");
            }
            else
            {
                _logger.Error($"Failed to reload my configuration.");
            }
        }

        /// <summary>
        /// The returned time is read in UTC after DoFullSyncNow returns and is wrapped in an
        /// already-completed task.
        /// </summary>
        public Task<DateTime> StartFullSync(int accountDirectoryId)
        {
            ServiceContext.Current.DoFullSyncNow();
            _logger.Info($"Started a full sync.");
            return Task.FromResult(DateTime.UtcNow);
        }

        public Task<ActiveDirectoryConnectorStatus> CanStartFullSync(int payload)
        {
            // A snapshot of two flags taken at call time; they can change as soon as the status is
            // returned.
            var status = new ActiveDirectoryConnectorStatus
            {
                IsSyncing = ServiceContext.Current.PerformingFullAdSync,
                IsDomainMonitoring = ServiceContext.Current.AdcSettings.EnableDomainMonitor
            };

            return Task.FromResult(status);
        }
    }
}
