using System.Configuration;

namespace CalmeMex.ActiveDirectory.Connector.Management.App.Properties
{
    /// <summary>
    /// The app's own settings, read from the applicationSettings section of CalmeMex.ActiveDirectory.Connector.Management.App.exe.config
    /// (the connector's settings are in its appSettings, see AdcSettingsHelper)
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>Tagged on the events sent to Sentry</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Default")]
        public string Config => (string)this[nameof(Config)];

        /// <summary>Where errors are sent; empty: nowhere</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string SentryDsn => (string)this[nameof(SentryDsn)];

        /// <summary>The name of the mutex that keeps the app to one instance</summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("CalmeMex.ActiveDirectory.Connector.Management.App")]
        public string ApplicationIdentifier => (string)this[nameof(ApplicationIdentifier)];
    }
}
