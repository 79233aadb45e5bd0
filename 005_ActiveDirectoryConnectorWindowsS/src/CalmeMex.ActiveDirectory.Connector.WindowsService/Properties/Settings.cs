using System.Configuration;
using System.Net;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Properties
{
    /// <summary>
    /// The service's settings, read from the applicationSettings section of CalmeMex.ActiveDirectory.Connector.WindowsService.exe.config
    /// (the account's settings are in the Management App's config, see AdcSettingsHelper)
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>The CalmeMex web API</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://app.vendor.example")]
        public string ApiServer => (string)this[nameof(ApiServer)];

        /// <summary>Where the cloud's WebAppHub (SignalR) is</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://msg.vendor.example")]
        public string MessagingHub => (string)this[nameof(MessagingHub)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("CalmeMex Active Directory Connector")]
        public string WindowsServiceName => (string)this[nameof(WindowsServiceName)];

        /// <summary>How often the batch queue is looked at; a failed batch is tried again after ten times this</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int BatchSubmissionFrequencySeconds => (int)this[nameof(BatchSubmissionFrequencySeconds)];

        /// <summary>How many directory objects one uploaded batch holds</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("500")]
        public int ScanBatchSize => (int)this[nameof(ScanBatchSize)];

        /// <summary>How the web host authenticates the wallets' calls (anonymous is always allowed too)</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("IntegratedWindowsAuthentication")]
        public AuthenticationSchemes AuthenticationSchemes => (AuthenticationSchemes)this[nameof(AuthenticationSchemes)];
    }
}
