/*
 * Answers requests from the management side for one cloud directory: status checks, starting a
 * full sync, reloading configuration and testing Entra credentials. Most methods read or act on
 * the shared ServiceContext.Current rather than on instance state. A reload first fetches metadata
 * from the API server and, only if that succeeds, disposes the web-services server and rebuilds
 * the static faceplate on OwinWebServicesKeepAliveJob from the current settings. The new faceplate
 * is handed a new responder of this same type.
 */
using System;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.EntraDirectory.Comet.AgentEnd;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common.AdcApi;
using CalmeMex.Windows.Native;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;

/// <summary>
/// Both interfaces share the name IEdsServiceEndpoint but come from different namespaces, so one
/// object can serve both ends.
/// </summary>
public class EdsServiceResponder : CalmeMex.EntraDirectory.Comet.AgentEnd.IEdsServiceEndpoint, CalmeMex.ActiveDirectory.Comet.EitherEnd.IEdsServiceEndpoint
{
    private static readonly ILogger _logger = new EnhancedDesktopLogger();
    /// <summary>
    /// Static so that every instance, including the ones created during a restart, serializes the
    /// faceplate swap on the same lock.
    /// </summary>
    private static readonly object _faceplateLockObject = new object();
    /// <summary>
    /// Only ControlsCloudDirectory reads this field.
    /// </summary>
    private readonly int _cloudDirectoryId;
    private readonly string _serviceName;

    public EdsServiceResponder(int cloudDirectoryId, string serviceName)
    {
        _cloudDirectoryId = cloudDirectoryId;
        _serviceName = serviceName;
    }

    /// <summary>
    /// A responder built with id 7 returns true for 7 and false for any other id.
    /// </summary>
    public bool ControlsCloudDirectory(int cloudDirectoryId)
    {
        return cloudDirectoryId == _cloudDirectoryId;
    }

    public static async Task RestartFaceplate()
    {
        // C# does not allow await inside a lock, so only the synchronous stop, dispose and replace
        // steps are guarded, and listening starts after the lock is released.
        lock (_faceplateLockObject)
        {
            // The old faceplate stops listening before it is disposed and replaced below.
            OwinWebServicesKeepAliveJob.FacePlate.StopListening();
            OwinWebServicesKeepAliveJob.FacePlate.Dispose();

            _logger.Info("Restarting SignalR Faceplate.");

            // The relative hub URL is resolved against this base through Uri(Uri, string).
            var managementAppEndpoint = new Uri(Settings.Default.MessagingHub);
            // Built from whatever the settings hold now, so values fetched by a reload take effect
            // on the new connection.
            OwinWebServicesKeepAliveJob.FacePlate = new AgentFaceplate(
                ServiceContext.Current.EdsSettings.AccountIdentifier,
                ServiceContext.Current.EdsSettings.ApiKey,
                ServiceContext.Current.AdcIdentifier,
                ServiceContext.Current.AdcVersion,
                new Uri(managementAppEndpoint, OwinWebServicesKeepAliveJob.MessagingHubRelativeUrl),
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
        }

        // Reads the static field again, so it starts whichever faceplate is current at this point.
        await OwinWebServicesKeepAliveJob.FacePlate.StartListening();
    }

    public async Task ReloadConfiguration(int cloudDirectoryId)
    {
        // ConfigureAwait(false) lets the rest of the method continue off the captured context.
        var isConfigRetrieved = await ConfigurationMetadataHelper
            .ValidateApiConnectionAndFetchMetadataAsync(new Uri(Settings.Default.ApiServer)).ConfigureAwait(false);

        // If the fetch fails, nothing is torn down and the existing servers keep running.
        if (isConfigRetrieved)
        {
            // Kill web-services server if running..
            if (OwinWebServicesKeepAliveJob.WebServicesServer != null)
            {
                OwinWebServicesKeepAliveJob.WebServicesServer.Dispose();
            }

            // Start web-services server..
            await RestartFaceplate();

            _logger.Info("Reloaded my configuration.");
        }
        else
        {
            _logger.Error("Failed to reload my configuration.");
        }
    }

    public Task<DateTime> StartFullSync(int cloudDirectoryId)
    {
        // Only asks the service context to sync now; the timestamp returned is the moment of the
        // request, not of completion.
        ServiceContext.Current.DoFullSyncNow();
        _logger.Info("Started a full sync.");

        return Task.FromResult(DateTime.UtcNow);
    }

    public Task<ActiveDirectoryConnectorStatus> CanStartFullSync(int payload)
    {
        // A snapshot of two flags taken at call time.
        var status = new ActiveDirectoryConnectorStatus
        {
            IsSyncing = ServiceContext.Current.PerformingFullCloudDirectorySync,
            IsDomainMonitoring = ServiceContext.Current.EdsSettings.EnableDomainMonitor
        };
        return Task.FromResult(status);
    }
    public async Task<EntraConfiguration> IsEntraConfigurationValid()
    {
        var entraConfig = new EntraConfiguration();
        // check config values exist
        var clientId = ServiceContext.Current.EdsSettings.ClientId;
        var clientSecret = ServiceContext.Current.EdsSettings.ClientSecret;

        _logger.Info("Testing if Entra config is valid");
        // If both values are missing, both messages are appended, each ending in a space so they
        // read as one text.
        if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret))
        {
            if (string.IsNullOrEmpty(clientId))
            {
                entraConfig.ErrorMessage += "ClientId is missing. Cannot connect without ClientId. Please enter ClientId using the EDS interface. ";
            }
            if (string.IsNullOrEmpty(clientSecret))
            {
                entraConfig.ErrorMessage += "Client Secret is missing. Cannot connect without Client Secret. Please enter Client Secret using the EDS interface. ";
            }
        }
        else
        {
            // call an actual item from the Graph API to test config values are correct            
            try
            {
                // Reached only when both values are present.
                var users = await GraphHelper.GetUserTestAsync(ServiceContext.Current.EdsSettings, _logger);

                // if we get a user back then that means the API was reachable and the config values are correct
                // if we get an empty list back then we couldn't connect to the API
                entraConfig.IsValid = users.Any();
            }
            catch (Exception ex)
            {
                // Replaces any earlier message and appends the exception text after an HTML line
                // break.
                entraConfig.ErrorMessage = "Configuration settings are present, but there was an issue connecting to Entra. Please ensure Directory (Tenant) ID, Application (Client) ID, and Client Secret are set correctly in the EDS. <br/><br/> " + ex.Message;
            }
        }
        if (entraConfig.IsValid)
        {
            _logger.Info("Entra config is valid.");
        }
        else
        {
            _logger.Error("Entra config is not valid. Error message: " + entraConfig.ErrorMessage);
        }

        return entraConfig;
    }
}
