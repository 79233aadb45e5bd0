using CalmeMex.Logging;

namespace CalmeMex.DesktopAgent.SystrayApp.Properties
{
    /// <summary>
    /// The agent's settings, read from its configuration file (CalmeMex.DesktopAgent.SystrayApp.exe.config, applicationSettings section)
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The file log's level; Unknown leaves it to appsettings.json (Logging:NLog:FileLogLevel)</summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("Unknown")]
        public LogLevel FileLogLevel
        {
            get { return (LogLevel)this["FileLogLevel"]; }
        }

        /// <summary>The CalmeMex web app's API, where script audit entries go</summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("https://app.vendor.example")]
        public string CalmeMexApiUrl
        {
            get { return (string)this["CalmeMexApiUrl"]; }
        }
    }
}
