using System.Configuration;
using CalmeMex.Logging;

namespace CalmeMex.IE.SsoBho.Background.Properties
{
    /// <summary>
    /// The background's settings, read from the applicationSettings section of CalmeMex.IE.SsoBho.Background.exe.config (which the
    /// plug-in's toolbar button reads too, see BackgroundConfiguration in 007)
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>The CalmeMex web app and its web API</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://app.vendor.example")]
        public string WebAppUrl => (string)this[nameof(WebAppUrl)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("https://app.vendor.example/Business")]
        public string VaultUrl => (string)this[nameof(VaultUrl)];

        /// <summary>Where the UserMessagingHub (SignalR) is</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://msg.vendor.example")]
        public string MessagingHubUrl => (string)this[nameof(MessagingHubUrl)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("Info")]
        public LogLevel LogLevel => (LogLevel)this[nameof(LogLevel)];
    }
}
