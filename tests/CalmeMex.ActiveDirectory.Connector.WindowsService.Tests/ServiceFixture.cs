using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.ActiveDirectoryService;
using CalmeMex.Tests.Shared;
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

        private readonly AdStandIn _adStandIn = new AdStandIn("calmemex-adc-");
        private DatabaseFolder _database;

        public static CloudStandIn Cloud { get; private set; }
        public static int AdPort { get; private set; }
        public static int AgentPort { get; private set; }
        public static List<Dictionary<string, string>> Seed { get; private set; }

        /// <summary>The service, started and stopped as the service control manager does it</summary>
        public class Service : ActiveDirectoryConnectorService
        {
            public void Start() => OnStart(new string[0]);

            public new void Stop() => OnStop();
        }

        public static IEnumerable<Dictionary<string, string>> Seeded(string objectClass) =>
            Seed.Where(o => o["objectClass"].Split(',').Contains(objectClass));

        [OneTimeSetUp]
        public void Start()
        {
            Seed = ReadSeed(Path.Combine(AdStandIn.Folder, "seed.ldif"));
            _database = new DatabaseFolder(); // the local cache of the service's tests
            AdPort = _adStandIn.Start();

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
            _adStandIn.Stop();
            File.Delete(AdcSettingsHelper.ConfigFileExeLocation);
            File.Delete(AdcSettingsHelper.ConfigFileExeLocation + ".config");
            _database?.Dispose();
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
