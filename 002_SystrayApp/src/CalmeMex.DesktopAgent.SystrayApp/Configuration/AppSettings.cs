/*
 * Serves string settings with defaults from configuration that is built once, on first access. It
 * reads appsettings.json and an optional environment-specific file from the application base
 * directory, and both files are watched for changes.
 */
using Microsoft.Extensions.Configuration;
using System;

namespace CalmeMex.DesktopAgent.SystrayApp.Configuration
{
    public static class AppSettings
    {
        private static IConfiguration _configuration;
        private static readonly object _lock = new object();

        private static IConfiguration Configuration
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once built, and the inner
                // one stops two threads from both building.
                if (_configuration == null)
                {
                    lock (_lock)
                    {
                        if (_configuration == null)
                        {
                            _configuration = BuildConfiguration();
                        }
                    }
                }
                return _configuration;
            }
        }

        private static IConfiguration BuildConfiguration()
        {
            var basePath = AppDomain.CurrentDomain.BaseDirectory;
            // If DOTNET_ENVIRONMENT is unset, appsettings.Production.json is read if present. Keys
            // in the later file override the base file.
            var environmentName = Environment.GetEnvironmentVariable("DOTNET_ENVIRONMENT") ?? "Production";



            return new ConfigurationBuilder()
                .SetBasePath(basePath)
                .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
                .AddJsonFile($"appsettings.{environmentName}.json", optional: true, reloadOnChange: true)
                .Build();
        }

        public static string GetValue(string key, string defaultValue = "")
        {
            try
            {
                // The colon separates nested sections; for example, "Settings:Config" reads Config
                // inside the Settings object.
                return Configuration[key] ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public static string CalmeMexApiUrl => GetValue("Settings:CalmeMexApiUrl", "https://app.vendor.example");
        public static string Config => GetValue("Settings:Config", "Default");
        public static string ApplicationIdentifier => GetValue("Settings:ApplicationIdentifier", "CalmeMex.DesktopAgent.SystrayApp");
        public static string SentryDsn => GetValue("Settings:SentryDsn", "");
        public static string MessagingHubUrl => GetValue("Settings:MessagingHubUrl", "https://msg.vendor.example");
        public static string FileLogLevel => GetValue("Logging:NLog:FileLogLevel", "Info");
    }
}
