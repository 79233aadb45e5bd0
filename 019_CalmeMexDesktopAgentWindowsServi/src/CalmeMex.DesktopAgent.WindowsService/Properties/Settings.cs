using CalmeMex.Logging;

namespace CalmeMex.DesktopAgent.WindowsService.Properties
{
    /// <summary>
    /// The service's settings, read from its configuration file (CalmeMex.DesktopAgent.WindowsService.exe.config); the file log's level
    /// is a user setting, which the manager app changes and the service saves
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>The manager app's pipe, to which "_&lt;user name&gt;" is appended</summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("CalmeMexDesktopAgent")]
        public string PipeName
        {
            get { return (string)this["PipeName"]; }
        }

        /// <summary>The file log's level</summary>
        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("Info")]
        public LogLevel FileLogLevel
        {
            get { return (LogLevel)this["FileLogLevel"]; }
            set { this["FileLogLevel"] = value; }
        }

        /// <summary>The CalmeMex web app's API, which the user's bookmark vault reads</summary>
        [global::System.Configuration.ApplicationScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("https://app.vendor.example")]
        public string CalmeMexApiUrl
        {
            get { return (string)this["CalmeMexApiUrl"]; }
        }
    }
}
