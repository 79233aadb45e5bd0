using System.Configuration;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Properties
{
    /// <summary>
    /// The service's settings, read from the applicationSettings section of CalmeMex.EntraDirectory.Sync.WindowsService.exe.config
    /// (the account's settings are in its appSettings, see EdsSettingsHelper)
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
        [DefaultSettingValue("CalmeMex Entra Directory Sync")]
        public string WindowsServiceName => (string)this[nameof(WindowsServiceName)];

        /// <summary>How often the batch queue is looked at; a failed batch is tried again after ten times this</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("1")]
        public int BatchSubmissionFrequencySeconds => (int)this[nameof(BatchSubmissionFrequencySeconds)];

        /// <summary>How many directory objects one uploaded batch holds</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("500")]
        public int ScanBatchSize => (int)this[nameof(ScanBatchSize)];

        /// <summary>
        /// Empty: Microsoft Graph is called with the app's client secret. Otherwise the assembly-qualified name of an HttpMessageHandler
        /// that stands in for the Graph service (stubs/Graph), through which Graph is called without authentication
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string GraphHttpHandler => (string)this[nameof(GraphHttpHandler)];
    }
}
