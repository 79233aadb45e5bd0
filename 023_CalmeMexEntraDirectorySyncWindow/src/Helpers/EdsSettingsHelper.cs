namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    using System;
    using System.Configuration;
    using CalmeMex.Logging;

    /// <summary>
    /// The Entra twin of 005's AdcSettingsHelper: the account's settings, kept in the appSettings of the service's own exe config
    /// (there is no Entra management app), the secrets encrypted with DPAPI for the machine
    /// </summary>
    public static class EdsSettingsHelper
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        public static readonly string ConfigFileExeLocation = typeof(EdsSettingsHelper).Assembly.Location;

        private static readonly string DpApiEntropy = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("DPAPI_ENTROPY_PLACEHOLDER"));

        #region Configuration keys

        private const string SettingApiKey = "ApiKey";
        private const string SettingAccountIdentifier = "AccountIdentifier";
        private const string SettingAccountName = "AccountName";
        private const string SettingSecurityTokey = "SecurityToken";
        private const string SettingLogLevel = "LogLevel";
        private const string SettingTenantId = "TenantId";
        private const string SettingClientId = "ClientId";
        private const string SettingClientSecret = "ClientSecret";
        private const string SettingQuery = "Query";
        private const string SettingPrivateRsaKey = "PrivateRsaKey";
        private const string SettingCloudDirectoryId = "CloudDirectoryId";
        private const string SettingUploadUserAttributeChanges = "UploadUserAttributeChanges";
        private const string SettingCustomDomain = "CustomDomain";
        private const string SettingEnableDomainMonitor = "EnableDomainMonitor";
        private const string SettingEnableSyslogLogging = "EnableSyslogLogging";

        #endregion

        public static EdsSettings GetEdsSettings()
        {
            try
            {
                var configurationFile = ConfigurationManager.OpenExeConfiguration(ConfigFileExeLocation);

                var apiKey = configurationFile.AppSettings.Settings[SettingApiKey]?.Value;
                var acctId = configurationFile.AppSettings.Settings[SettingAccountIdentifier]?.Value;
                var accountName = configurationFile.AppSettings.Settings[SettingAccountName]?.Value;
                var securityToken = configurationFile.AppSettings.Settings[SettingSecurityTokey]?.Value;
                var tenantId = configurationFile.AppSettings.Settings[SettingTenantId]?.Value;
                var clientId = configurationFile.AppSettings.Settings[SettingClientId]?.Value;
                var clientSecret = configurationFile.AppSettings.Settings[SettingClientSecret]?.Value;
                var query = configurationFile.AppSettings.Settings[SettingQuery]?.Value;
                var privateRsaKey = configurationFile.AppSettings.Settings[SettingPrivateRsaKey]?.Value;
                var logLevel = configurationFile.AppSettings.Settings[SettingLogLevel]?.Value;
                var cloudDirectoryId = configurationFile.AppSettings.Settings[SettingCloudDirectoryId]?.Value ?? "0";
                var uploadUserAttributeChanges = configurationFile.AppSettings.Settings[SettingUploadUserAttributeChanges]?.Value ?? "true";
                var customDomain = configurationFile.AppSettings.Settings[SettingCustomDomain]?.Value;
                // absent or unreadable: false
                bool.TryParse(configurationFile.AppSettings.Settings[SettingEnableDomainMonitor]?.Value, out var enableDomainMonitor);
                bool.TryParse(configurationFile.AppSettings.Settings[SettingEnableSyslogLogging]?.Value, out var enableSyslogLogging);

                if (!int.TryParse(cloudDirectoryId, out var directoryId))
                {
                    directoryId = 0;
                }

                if (!bool.TryParse(uploadUserAttributeChanges, out var bUploadUserAttributeChanges))
                {
                    bUploadUserAttributeChanges = true;
                }

                var result = new EdsSettings
                {
                    AccountIdentifier = acctId,
                    AccountName = accountName,
                    ApiKey = DpApiHelper.DecryptLocalMachine(apiKey, DpApiEntropy),
                    CloudDirectoryId = directoryId,
                    SecurityToken = DpApiHelper.DecryptLocalMachine(securityToken, DpApiEntropy),
                    TenantId = tenantId,
                    ClientId = clientId,
                    ClientSecret = DpApiHelper.DecryptLocalMachine(clientSecret, DpApiEntropy),
                    QueryFilter = query,
                    UploadUserAttributeChanges = bUploadUserAttributeChanges,
                    EncryptedAccountPrivateKeyPem = DpApiHelper.DecryptLocalMachine(privateRsaKey, DpApiEntropy),
                    CustomDomain = customDomain,
                    EnableDomainMonitor = enableDomainMonitor,
                    EnableSyslogLogging = enableSyslogLogging,
                    LogLevel = (LogLevel)Enum.Parse(typeof(LogLevel), logLevel ?? "Info")
                };

                return result;
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Error reading local configuration settings from {ConfigFileExeLocation}");
                return new EdsSettings();
            }
        }

        public static bool UpdateEdsSettings(EdsSettings settings)
        {
            if (settings == null)
            {
                return false;
            }
            // Update application settings
            return AddOrUpdateAppSettings(SettingApiKey, DpApiHelper.EncryptLocalMachine(settings.ApiKey, DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingAccountIdentifier, settings.AccountIdentifier) &&
                   AddOrUpdateAppSettings(SettingAccountName, settings.AccountName) &&
                   AddOrUpdateAppSettings(SettingCloudDirectoryId, settings.CloudDirectoryId.ToString()) &&
                   AddOrUpdateAppSettings(SettingTenantId, settings.TenantId) &&
                   AddOrUpdateAppSettings(SettingClientId, settings.ClientId) &&
                   AddOrUpdateAppSettings(SettingClientSecret, DpApiHelper.EncryptLocalMachine(settings.ClientSecret, DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingQuery, settings.QueryFilter) &&
                   AddOrUpdateAppSettings(SettingSecurityTokey, DpApiHelper.EncryptLocalMachine(settings.SecurityToken, DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingPrivateRsaKey,
                       DpApiHelper.EncryptLocalMachine(settings.EncryptedAccountPrivateKeyPem,
                           DpApiEntropy)) &&
                   AddOrUpdateAppSettings(SettingLogLevel, settings.LogLevel.ToString()) &&
                   AddOrUpdateAppSettings(SettingUploadUserAttributeChanges, settings.UploadUserAttributeChanges.ToString()) &&
                   AddOrUpdateAppSettings(SettingEnableDomainMonitor, settings.EnableDomainMonitor.ToString()) &&
                   AddOrUpdateAppSettings(SettingEnableSyslogLogging, settings.EnableSyslogLogging.ToString()) &&
                   AddOrUpdateAppSettings(SettingCustomDomain, settings.CustomDomain);
        }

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
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }

                configFile.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
                return true;
            }
            catch (ConfigurationErrorsException e)
            {
                _logger.Error(e, $"Error updating configuration file {ConfigFileExeLocation} for key '{key}' value '{value}'");
                return false;
            }
        }
    }
}
