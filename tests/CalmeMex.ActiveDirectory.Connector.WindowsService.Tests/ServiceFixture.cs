using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// What every test of the service runs against: the AD stand-in (stubs/ad-slapd, started here on a free port, found by the
    /// System.DirectoryServices stand-in through DIRECTORYSERVICES_*), the cloud stand-in, the service's settings pointing at both,
    /// and the account's settings written by AdcSettingsHelper into the Management App's config beside the service
    /// </summary>
    [SetUpFixture]
    public class ServiceFixture
    {
        public const string Domain = "corp.calmemex.test";
        public const string Root = "DC=corp,DC=calmemex,DC=test";
        public const int AccountDirectoryId = 7;
        public static readonly string SecurityToken = Convert.ToBase64String(Enumerable.Range(1, 48).Select(i => (byte)i).ToArray());
        private static readonly string[] DirectorySettings = { "DIRECTORYSERVICES_SERVER", "DIRECTORYSERVICES_DOMAIN", "DIRECTORYSERVICES_USERNAME", "DIRECTORYSERVICES_PASSWORD" };

        private readonly Dictionary<string, string> _savedSettings = new Dictionary<string, string>();
        private string _standInDir;

        public static CloudStandIn Cloud { get; private set; }
        public static int AdPort { get; private set; }
        public static int AgentPort { get; private set; }
        public static List<Dictionary<string, string>> Seed { get; private set; }

        public static IEnumerable<Dictionary<string, string>> Seeded(string objectClass) =>
            Seed.Where(o => o["objectClass"].Split(',').Contains(objectClass));

        [OneTimeSetUp]
        public void Start()
        {
            StartAdStandIn();
            foreach (string setting in DirectorySettings)
                _savedSettings[setting] = Environment.GetEnvironmentVariable(setting);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_SERVER", "127.0.0.1:" + AdPort);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_DOMAIN", Domain);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_USERNAME", "svc-adc@" + Domain);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_PASSWORD", "Service-Pass1");

            Cloud = new CloudStandIn();
            AgentPort = CloudStandIn.FreePort();
            Cloud.Metadata = new JObject
            {
                ["AccountDirectoryId"] = AccountDirectoryId,
                ["AdcHostnameIp"] = $"http://127.0.0.1:{AgentPort}/",
                ["AdcBaseDn"] = Root,
                ["AdcQuery"] = Root,
                ["DomainServerHostnameIp"] = "127.0.0.1:" + AdPort,
                ["UploadUserAttributeChanges"] = true
            };
            Settings.Default["ApiServer"] = Cloud.Url;
            Settings.Default["MessagingHub"] = Cloud.Url;
            Settings.Default["ScanBatchSize"] = 4;
            Settings.Default["BatchSubmissionFrequencySeconds"] = 1;
            Settings.Default["AuthenticationSchemes"] = AuthenticationSchemes.Basic;

            // the Management App (015) writes the account's settings into its own config, which must sit beside an exe of its name
            File.WriteAllBytes(AdcSettingsHelper.ConfigFileExeLocation, new byte[0]);
            Assert.IsTrue(AdcSettingsHelper.UpdateAdcSettings(new AdcSettings
            {
                ApiServer = Cloud.Url,
                ApiKey = "test-api-key",
                AccountIdentifier = "test-account",
                AccountDirectoryId = AccountDirectoryId,
                DomainName = Domain,
                AgentURL = $"http://127.0.0.1:{AgentPort}/",
                DomainServerHostnameIp = "127.0.0.1:" + AdPort,
                FilterBaseDn = Root,
                FilterQuery = Root,
                SecurityToken = SecurityToken,
                ServiceName = Settings.Default.WindowsServiceName
            }));
            Assert.IsNotNull(ServiceContext.Current.AdcSettings); // reads them
        }

        /// <summary>
        /// (Re)starts BatchQueueProcessor's thread, as ThreadManagementJob does, looking at its queue every so many seconds
        /// </summary>
        public static void StartBatchProcessor(int frequencySeconds)
        {
            StopBatchProcessor();
            Settings.Default["BatchSubmissionFrequencySeconds"] = frequencySeconds;
            new ThreadManagementJob().Execute(null).Wait();
            Assert.IsTrue(ServiceContext.Current.MessageQueueListenerThread.IsAlive);
        }

        public static void StopBatchProcessor()
        {
            var thread = ServiceContext.Current.MessageQueueListenerThread;
            if (thread?.IsAlive ?? false)
            {
                ServiceContext.Current.StopMessageQueueListenerThread();
                Assert.IsTrue(thread.Join(TimeSpan.FromSeconds(15)), "the batch processor did not stop");
            }
        }

        [OneTimeTearDown]
        public void Stop()
        {
            StopBatchProcessor();
            Cloud?.Dispose();
            foreach (KeyValuePair<string, string> setting in _savedSettings)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
            StopSlapd();
            File.Delete(AdcSettingsHelper.ConfigFileExeLocation);
            File.Delete(AdcSettingsHelper.ConfigFileExeLocation + ".config");
        }

        private void StartAdStandIn()
        {
            string repository = TestContext.CurrentContext.TestDirectory;
            while (!File.Exists(Path.Combine(repository, "stubs", "ad-slapd", "start.sh")))
                repository = Path.GetDirectoryName(repository) ?? throw new InvalidOperationException("stubs/ad-slapd not found");
            string standIn = Path.Combine(repository, "stubs", "ad-slapd");
            Seed = ReadSeed(Path.Combine(standIn, "seed.ldif"));

            string output = "";
            for (int attempt = 0; attempt < 3 && AdPort == 0; attempt++) // another process may take the free port first
            {
                int port = CloudStandIn.FreePort();
                _standInDir = Path.Combine(Path.GetTempPath(), "calmemex-adc-" + Guid.NewGuid().ToString("N"));
                var start = new ProcessStartInfo("bash", Path.Combine(standIn, "start.sh"))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                start.EnvironmentVariables["AD_STANDIN_PORT"] = port.ToString();
                start.EnvironmentVariables["AD_STANDIN_DIR"] = _standInDir;
                start.EnvironmentVariables["PATH"] = Environment.GetEnvironmentVariable("PATH") + ":/usr/sbin:/sbin";
                using (Process process = Process.Start(start))
                {
                    output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    if (process.WaitForExit(60000) && process.ExitCode == 0)
                        AdPort = port;
                }
                if (AdPort == 0)
                    StopSlapd();
            }
            Assert.AreNotEqual(0, AdPort, "stubs/ad-slapd/start.sh: " + output);
        }

        private void StopSlapd()
        {
            string pidFile = Path.Combine(_standInDir ?? "", "slapd.pid");
            if (File.Exists(pidFile) && Process.GetProcesses().Any(p => p.Id == int.Parse(File.ReadAllText(pidFile).Trim())))
            {
                using (Process slapd = Process.GetProcessById(int.Parse(File.ReadAllText(pidFile).Trim())))
                {
                    slapd.Kill();
                    slapd.WaitForExit(10000);
                }
            }
            if (_standInDir != null && Directory.Exists(_standInDir))
                Directory.Delete(_standInDir, true);
        }

        /// <summary>
        /// The seed's entries: their first value of each attribute, objectClass as all values joined with ",", objectGUID decoded
        /// </summary>
        private static List<Dictionary<string, string>> ReadSeed(string path)
        {
            var entries = new List<Dictionary<string, string>>();
            Dictionary<string, string> entry = null;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.StartsWith("#"))
                    continue;
                if (line.Trim().Length == 0)
                {
                    entry = null;
                    continue;
                }
                if (entry == null)
                    entries.Add(entry = new Dictionary<string, string>());
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon);
                string value = line.Substring(colon + 1).TrimStart(':', ' ');
                if (name == "objectGUID")
                    value = new Guid(Convert.FromBase64String(value)).ToString();
                if (name == "objectClass" && entry.ContainsKey(name))
                    entry[name] += "," + value;
                else if (!entry.ContainsKey(name))
                    entry[name] = value;
            }
            return entries;
        }
    }
}
