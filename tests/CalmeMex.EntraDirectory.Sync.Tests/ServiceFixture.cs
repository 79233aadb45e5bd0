using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Tests.Shared;
using GraphStandIn;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// What every test of the service runs against: the cloud stand-in, the Graph stand-in (stubs/Graph) answering from its sample tenant,
    /// the service's settings pointing at both, and the account's settings written by EdsSettingsHelper into the service's exe config
    /// </summary>
    [SetUpFixture]
    public class ServiceFixture
    {
        public const int CloudDirectoryId = 11;
        public const string TenantId = "7f3c2b1a-9e8d-4c6b-a5f4-e3d2c1b0a987";
        public const string AccountName = "Contoso";
        public const string QueryFilter = "(AU=Sales)(Group=Engineering)";
        public static readonly string SecurityToken = Convert.ToBase64String(Enumerable.Range(1, 48).Select(i => (byte)i).ToArray());

        private DatabaseFolder _database;
        private byte[] _savedConfig;

        public static CloudStandIn Cloud { get; private set; }

        /// <summary>The Graph stand-in's tenant (stubs/Graph/tenant.json)</summary>
        public static JObject Tenant { get; private set; }

        public static string TenantFile => Path.Combine(TestContext.CurrentContext.TestDirectory, "tenant.json");

        /// <summary>The id of the tenant's user, group or administrative unit of that display name</summary>
        public static string IdOf(string displayName) =>
            (string)new[] { "users", "groups", "administrativeUnits" }.SelectMany(list => Tenant[list]).Single(o => (string)o["displayName"] == displayName)["id"];

        public static string UserId(string givenName) => (string)Tenant["users"].Single(u => (string)u["givenName"] == givenName)["id"];

        [OneTimeSetUp]
        public void Start()
        {
            Tenant = JObject.Parse(File.ReadAllText(TenantFile));
            _database = new DatabaseFolder(); // the local cache of the service's tests

            Cloud = new CloudStandIn();
            Cloud.EdsMetadata = new JObject
            {
                ["CloudDirectoryId"] = CloudDirectoryId,
                ["UploadUserAttributeChanges"] = true,
                ["QueryFilter"] = QueryFilter
            };
            Settings.Default["ApiServer"] = Cloud.Url;
            Settings.Default["MessagingHub"] = Cloud.Url;
            Settings.Default["ScanBatchSize"] = 4;
            Settings.Default["BatchSubmissionFrequencySeconds"] = 1;
            Settings.Default["GraphHttpHandler"] = typeof(GraphStandInHandler).AssemblyQualifiedName;

            // the account's settings, as the EDS interface leaves them; the API's metadata gives the rest
            string config = EdsSettingsHelper.ConfigFileExeLocation + ".config";
            _savedConfig = File.Exists(config) ? File.ReadAllBytes(config) : null;
            Assert.IsTrue(EdsSettingsHelper.UpdateEdsSettings(new EdsSettings
            {
                ApiKey = "test-api-key",
                AccountIdentifier = "test-account",
                AccountName = AccountName,
                TenantId = TenantId,
                ClientId = "test-client-id",
                ClientSecret = "test-client-secret",
                SecurityToken = SecurityToken
            }));
            Assert.IsNotNull(ServiceContext.Current.EdsSettings); // reads them
            Assert.IsTrue(ConfigurationMetadataHelper.ValidateApiConnectionAndFetchMetadataAsync(new Uri(Cloud.Url)).Result);
            Assert.AreEqual(QueryFilter, ServiceContext.Current.EdsSettings.QueryFilter);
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
            string config = EdsSettingsHelper.ConfigFileExeLocation + ".config";
            if (_savedConfig != null)
                File.WriteAllBytes(config, _savedConfig);
            else
                File.Delete(config);
            _database?.Dispose();
        }
    }
}
