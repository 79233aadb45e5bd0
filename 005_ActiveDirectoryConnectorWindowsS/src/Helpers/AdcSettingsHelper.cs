/*
 * Loads and saves the connector's settings in the appSettings section of the management app's
 * .config file, and from them builds the settings used to reach the domain. GetAdcSettings reads
 * every key, falls back to defaults for values that are missing or will not parse, removes the
 * DPAPI layer from the three secret values and looks up the service's logon account through WMI.
 * UpdateAdcSettings writes the same keys back, encrypting the secrets with the same entropy, one
 * key at a time through AddOrUpdateAppSettings. GetDomainConnectionSettingsAsync reads the
 * settings, asks the server API for the account's directories and pairs the one matching the
 * configured domain with the local settings.
 */
namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    using System;
    using System.Configuration;
    using System.Linq;
    using System.Management;
    using System.Reflection;
    using System.Threading.Tasks;
    using CalmeMex.ActiveDirectory.Connector.WindowsService.AD;
    using Model;
    using CalmeMex.Crypto;
    using CalmeMex.Logging;
    using CalmeMex.Model.Common.V2Api;
    using CalmeMex.Model.Common.WebClient;

    /// <summary>
    /// Stateless apart from the shared logger and the fixed config path and entropy, so every call
    /// goes back to the file on disk.
    /// </summary>
    public static class AdcSettingsHelper
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Path of the management app's executable in the same folder as this assembly;
        /// OpenExeConfiguration is given this path, so the service and the management app read and
        /// write one shared "&lt;exe&gt;.config" file.
        /// </summary>
        public static readonly string ConfigFileExeLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(AdcSettingsHelper).Assembly.Location),
                                                      "CalmeMex.ActiveDirectory.Connector.Management.App.exe");

        /// <summary>
        /// Entropy passed to every DPAPI encrypt and decrypt call here; values can only be
        /// decrypted with the same entropy they were encrypted with, so changing this string makes
        /// existing stored secrets unreadable.
        /// </summary>
        private static readonly string DpApiEntropy = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("DPAPI_ENTROPY_PLACEHOLDER"));

        #region Configuration keys

        /// <summary>
        /// appSettings key names shared by the read and write paths; renaming one orphans the value
        /// already stored in existing config files.
        /// </summary>
        private const string SettingApiServer = "ApiServer";
        private const string SettingApiKey = "ApiKey";
        private const string SettingAccountIdentifier = "AccountIdentifier";
        private const string SettingDomain = "Domain";
        private const string SettingSecurityTokey = "SecurityToken";
        private const string SettingLogLevel = "LogLevel";
        private const string SettingAgentUrl = "AgentUrl";
        private const string SettingDomainHostIp = "DomainServerHostIp";
        private const string SettingBaseDn = "BaseDn";
        private const string SettingQuery = "Query";
        private const string SettingPrivateRsaKey = "PrivateRsaKey";
        private const string SettingServiceName = "WindowsServiceName";
        private const string SettingEnableUdpDiscovery = "EnableUdpDiscovery";
        private const string SettingUdpDiscoveryPort = "UdpDiscoveryPort";
        private const string SettingAccountDirectoryId = "AccountDirectoryId";
        private const string SettingUploadUserAttributeChanges = "UploadUserAttributeChanges";

        private const string SettingEnableWmiGroupMonitoring = "EnableWmiGroupMonitoring";
        private const string SettingEnableLocalCache = "EnableLocalCache";
        private const string SettingLocalCacheMaxAge = "LocalCacheMaxAge";
        private const string SettingLocalCacheUpdateInterval = "LocalCacheUpdateInterval";
        private const string SettingEnableDomainMonitor = "EnableDomainMonitor";
        private const string SettingEnableSyslogLogging = "EnableSyslogLogging";
        private const string SettingSyslogHost = "SyslogHost";
        private const string SettingSyslogPort = "SyslogPort";
        private const string SettingSyslogFacility = "SyslogFacility";
        private const string SettingSyslogTransportType = "SyslogTransportType";

        #endregion        

        /// <summary>
        /// Any exception while reading, parsing the log level or decrypting is logged, and a
        /// default AdcSettings is returned instead of the exception reaching the caller.
        /// </summary>
        public static AdcSettings GetAdcSettings()
        {
            try
            {
                var configurationFile = ConfigurationManager.OpenExeConfiguration(ConfigFileExeLocation);

                var serviceName = configurationFile.AppSettings.Settings[SettingServiceName]?.Value;

                var apiServer = configurationFile.AppSettings.Settings[SettingApiServer]?.Value;
                var apiKey = configurationFile.AppSettings.Settings[SettingApiKey]?.Value;
                var acctId = configurationFile.AppSettings.Settings[SettingAccountIdentifier]?.Value;
                var domainName = configurationFile.AppSettings.Settings[SettingDomain]?.Value;
                var securityToken = configurationFile.AppSettings.Settings[SettingSecurityTokey]?.Value;
                var agentUrl = configurationFile.AppSettings.Settings[SettingAgentUrl]?.Value;
                var domainHostIp = configurationFile.AppSettings.Settings[SettingDomainHostIp]?.Value;
                var baseDn = configurationFile.AppSettings.Settings[SettingBaseDn]?.Value;
                var query = configurationFile.AppSettings.Settings[SettingQuery]?.Value;
                var privateRsaKey = configurationFile.AppSettings.Settings[SettingPrivateRsaKey]?.Value;
                var logLevel = configurationFile.AppSettings.Settings[SettingLogLevel]?.Value;
                // Missing keys get default strings here, which the TryParse blocks below turn into
                // typed values; for example, an absent UploadUserAttributeChanges becomes "true"
                // and so true, and a value like "yes" also fails to parse and ends up true.
                var enableUdpDiscovery = configurationFile.AppSettings.Settings[SettingEnableUdpDiscovery]?.Value ?? "false";
                var udpDiscoveryPort = configurationFile.AppSettings.Settings[SettingUdpDiscoveryPort]?.Value ?? "0";
                var accountDirectoryId = configurationFile.AppSettings.Settings[SettingAccountDirectoryId]?.Value ?? "0";
                var uploadUserAttributeChanges = configurationFile.AppSettings.Settings[SettingUploadUserAttributeChanges]?.Value ?? "true";
                var enableWmiGroupMonitoring = configurationFile.AppSettings.Settings[SettingEnableWmiGroupMonitoring]?.Value ?? "false";
                // absent or unreadable: false, 0, the first facility and transport
                bool.TryParse(configurationFile.AppSettings.Settings[SettingEnableLocalCache]?.Value, out var enableLocalCache);
                int.TryParse(configurationFile.AppSettings.Settings[SettingLocalCacheMaxAge]?.Value, out var localCacheMaxAge);
                int.TryParse(configurationFile.AppSettings.Settings[SettingLocalCacheUpdateInterval]?.Value, out var localCacheUpdateInterval);
                bool.TryParse(configurationFile.AppSettings.Settings[SettingEnableDomainMonitor]?.Value, out var enableDomainMonitor);
                bool.TryParse(configurationFile.AppSettings.Settings[SettingEnableSyslogLogging]?.Value, out var enableSyslogLogging);
                var syslogHost = configurationFile.AppSettings.Settings[SettingSyslogHost]?.Value;
                int.TryParse(configurationFile.AppSettings.Settings[SettingSyslogPort]?.Value, out var syslogPort);
                // Enum.TryParse is case-sensitive here, so a name differing only in case fails and
                // leaves the default; a numeric string parses even if it matches no named member.
                Enum.TryParse(configurationFile.AppSettings.Settings[SettingSyslogFacility]?.Value, out Facility syslogFacility);
                Enum.TryParse(configurationFile.AppSettings.Settings[SettingSyslogTransportType]?.Value, out TransportType syslogTransportType);

                // bool.TryParse ignores case and surrounding whitespace, so it reads back the
                // "True"/"False" text that UpdateAdcSettings writes with ToString.
                if (!bool.TryParse(enableUdpDiscovery, out var enableUdp))
                {
                    enableUdp = false;
                }

                if (!int.TryParse(udpDiscoveryPort, out var udpPort))
                {
                    udpPort = 0;
                }

                if (!int.TryParse(accountDirectoryId, out var directoryId))
                {
                    directoryId = 0;
                }

                if (!bool.TryParse(uploadUserAttributeChanges, out var bUploadUserAttributeChanges))
                {
                    bUploadUserAttributeChanges = true;
                }

                if (!bool.TryParse(enableWmiGroupMonitoring, out var bEnableWmiGroupMonitoring))
                {
                    bEnableWmiGroupMonitoring = false;
                }

                // Get the service account and check what groups the user is in
                var serviceUpn = "Service not found";

                // The service name is placed inside the WMI object path; building the object does
                // not contact WMI, only the Get call below does, so a missing service fails inside
                // the inner try.
                var wmiService = new ManagementObject($"Win32_Service.Name='{serviceName}'");
                if (wmiService != null)
                {
                    try
                    {
                        wmiService.Get();
                        // "startname" is the account the service is configured to log on as; its
                        // group list is only written to the trace log and does not change the
                        // returned settings.
                        serviceUpn = wmiService["startname"].ToString();
                        _logger.Trace($"Service user {serviceUpn} is in groups:");
                        var userGroups =
                            DesktopAdFuncs.GetAdGroupsForUserFromUpn(serviceUpn);
                        foreach (var grp in userGroups)
                        {
                            _logger.Trace($"- {grp}");
                        }
                    }
                    catch
                    {
                        // This will happen if there were errors looking up information
                        serviceUpn = $"Service {serviceName} not found";
                    }
                }

                // The three DPAPI values are decrypted with the machine scope and the shared
                // entropy, so a config copied from another machine will not decrypt here and drops
                // into the outer catch.
                var result = new AdcSettings
                {
                    AccountIdentifier = acctId,
                    ApiKey = DpApiHelper.DecryptLocalMachine(apiKey, DpApiEntropy),
                    ApiServer = apiServer,
                    AccountDirectoryId = directoryId,
                    EnableUdpDiscovery = enableUdp,
                    UdpDiscoveryPort = udpPort,
                    DomainName = domainName,
                    DomainServerHostnameIp = domainHostIp,
                    EnableWmiGroupMonitoring = bEnableWmiGroupMonitoring,
                    AdUserName = serviceUpn,
                    SecurityToken = DpApiHelper.DecryptLocalMachine(securityToken, DpApiEntropy),
                    AgentURL = agentUrl,
                    FilterBaseDn = baseDn,
                    FilterQuery = query,
                    UploadUserAttributeChanges = bUploadUserAttributeChanges,
                    EncryptedAccountPrivateKeyPem = DpApiHelper.DecryptLocalMachine(
                        privateRsaKey, DpApiEntropy),
                    LogLevel = (LogLevel) Enum.Parse(typeof(LogLevel), logLevel ?? "Info"),
                    EnableLocalCache = enableLocalCache,
                    LocalCacheMaxAge = localCacheMaxAge,
                    LocalCacheUpdateInterval = localCacheUpdateInterval,
                    EnableDomainMonitor = enableDomainMonitor,
                    EnableSyslogLogging = enableSyslogLogging,
                    SyslogHost = syslogHost,
                    SyslogPort = syslogPort,
                    SyslogFacility = syslogFacility,
                    SyslogTransportType = syslogTransportType,
                    ServiceName = serviceName
                };

                // When the WMI lookup failed, AdUserName holds the "not found" message text rather
                // than an account name.
                return result;
            }
            catch (Exception e)
            {
                // The returned object has only its constructor defaults, so for example ApiServer
                // is not filled from the file.
                _logger.Error(e, $"Error reading local configuration settings from {ConfigFileExeLocation}");
                return new AdcSettings();
            }
        }

        /// <summary>
        /// Writes keys one by one; &amp;&amp; stops at the first call that returns false, and since
        /// each earlier key has already been saved to disk, a failure leaves the file partly
        /// updated. Secrets are encrypted before storage and enums are written by name so
        /// GetAdcSettings can parse them back. Returns false for a null argument.
        /// </summary>
        public static bool UpdateAdcSettings(AdcSettings settings)
        {
            if (settings == null)
            {
                return false;
            }
            // Update application settings
            return AddOrUpdateAppSettings(SettingApiServer, settings.ApiServer) &&
                   AddOrUpdateAppSettings(SettingApiKey, DpApiHelper.EncryptLocalMachine(settings.ApiKey, DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingAccountIdentifier, settings.AccountIdentifier) &&
                   AddOrUpdateAppSettings(SettingAccountDirectoryId, settings.AccountDirectoryId.ToString()) &&
                   AddOrUpdateAppSettings(SettingDomain, settings.DomainName) &&
                   AddOrUpdateAppSettings(SettingAgentUrl, settings.AgentURL) &&
                   AddOrUpdateAppSettings(SettingDomainHostIp, settings.DomainServerHostnameIp) &&
                   AddOrUpdateAppSettings(SettingBaseDn, settings.FilterBaseDn) &&
                   AddOrUpdateAppSettings(SettingQuery, settings.FilterQuery) &&
                   AddOrUpdateAppSettings(SettingSecurityTokey, DpApiHelper.EncryptLocalMachine(settings.SecurityToken, DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingPrivateRsaKey,
                       DpApiHelper.EncryptLocalMachine(settings.EncryptedAccountPrivateKeyPem,
                           DpApiEntropy)) &&
                    AddOrUpdateAppSettings(SettingLogLevel, settings.LogLevel.ToString()) &&
                    AddOrUpdateAppSettings(SettingEnableUdpDiscovery, settings.EnableUdpDiscovery.ToString()) &&
                    AddOrUpdateAppSettings(SettingUdpDiscoveryPort, settings.UdpDiscoveryPort.ToString()) &&
                    AddOrUpdateAppSettings(SettingUploadUserAttributeChanges, settings.UploadUserAttributeChanges.ToString()) &&
                    AddOrUpdateAppSettings(SettingEnableWmiGroupMonitoring, settings.EnableWmiGroupMonitoring.ToString()) &&
                    AddOrUpdateAppSettings(SettingEnableLocalCache, settings.EnableLocalCache.ToString()) &&
                    AddOrUpdateAppSettings(SettingLocalCacheMaxAge, settings.LocalCacheMaxAge.ToString()) &&
                    AddOrUpdateAppSettings(SettingLocalCacheUpdateInterval, settings.LocalCacheUpdateInterval.ToString()) &&
                    AddOrUpdateAppSettings(SettingEnableDomainMonitor, settings.EnableDomainMonitor.ToString()) &&
                    AddOrUpdateAppSettings(SettingEnableSyslogLogging, settings.EnableSyslogLogging.ToString()) &&
                    AddOrUpdateAppSettings(SettingSyslogHost, settings.SyslogHost) &&
                    AddOrUpdateAppSettings(SettingSyslogPort, settings.SyslogPort.ToString()) &&
                    AddOrUpdateAppSettings(SettingSyslogFacility, settings.SyslogFacility.ToString()) &&
                    AddOrUpdateAppSettings(SettingSyslogTransportType, settings.SyslogTransportType.ToString()) &&
                    AddOrUpdateAppSettings(SettingServiceName, settings.ServiceName);
        }

        /// <summary>
        /// Each call reopens and saves the file, so the 26 calls made by UpdateAdcSettings mean 26
        /// separate writes. Only ConfigurationErrorsException is caught and turned into false; any
        /// other exception reaches the caller.
        /// </summary>
        private static bool AddOrUpdateAppSettings(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                _logger.Error($"Empty key name provided in AddOrUpdateAppSettings");
                return false;
            }
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigFileExeLocation);

                var settings = configFile.AppSettings.Settings;

                if (settings[key] == null)
                {
                    // A key that is not yet in the file is appended; an existing one is changed in
                    // place so its position and the other entries stay as they are.
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }

                // Modified mode writes only the properties that changed since the file was opened.
                configFile.Save(ConfigurationSaveMode.Modified);
                // Makes ConfigurationManager.AppSettings in this process reread the section
                // instead of serving its cached copy.
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                _logger.Error(e, $"Error updating configuration file {ConfigFileExeLocation} for key '{key}' value '{value}'");
                return false;
            }
        }
        /// <summary>
        /// Returns null when the API call fails, when ApiServer is not a valid absolute URI (new
        /// Uri throws and is caught) or when no directory matches the configured domain.
        /// </summary>
        public static async Task<DomainConnectionSettings> GetDomainConnectionSettingsAsync()
        {
            var adcSettings = GetAdcSettings();

            if (adcSettings == null)
            {
                return null;
            }

            // Use the API client to connect to the API defined in the local settings
            // and find a matching directory entry for the DomainName
            try
            {
                // The API key sent here is the decrypted value from GetAdcSettings.
                var apiCall = new ADRequestParameters
                {
                    AccountId = adcSettings.AccountIdentifier,
                    ApiKey = adcSettings.ApiKey
                };

                var client = new ApiClient<System.Collections.Generic.List<CalmeMex.ActiveDirectory.Dto.AdDirectoryModel>>(new Uri(adcSettings.ApiServer));
                
                // ConfigureAwait(false) lets the rest of the method run on a pool thread instead
                // of a captured context.
                var matchedDirectory = await client.FetchAsync("/api/v2/ad/directories", apiCall)
                    .ConfigureAwait(false);

                // The domain comparison ignores case, so "CORP.LOCAL" from the server matches
                // "corp.local" in the config; if several entries match, the first in the server's
                // order is used.
                var directory = matchedDirectory.FirstOrDefault(p => string.Equals(p.Domain,
                    adcSettings.DomainName,
                    StringComparison.InvariantCultureIgnoreCase));
                if (directory == null)
                {
                    _logger.Error($"Did not find an AccountDirectory entry for domain {adcSettings.DomainName}");
                    return null;
                }

                _logger.Trace($"Obtained match on AccountDirectoryId {directory.AccountDirectoryId}");

                // The server's directory entry and the local settings are combined into one
                // object.
                return new DomainConnectionSettings(directory, adcSettings);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Error fetching domain details from CalmeMex server");
                return null;
            }
        }

    }
}
