using System;
using System.IO;
using System.Linq;
using CalmeMex.EntraDirectory.Sync.Host.PersistentData;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CalmeMex.EntraDirectory.Sync.Tests.ServiceFixture;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// LocalCacheUpdateJob fills the Entra sync's local cache (EF6 over the SQLite stand-in) from the cloud
    /// </summary>
    [NonParallelizable]
    public class LocalCacheTests
    {
        private DatabaseFolder _database;

        [SetUp]
        public void UseOwnDatabaseFolder() => _database = new DatabaseFolder();

        [TearDown]
        public void DeleteDatabaseFolder() => _database.Dispose();

        [Test]
        public void JobFillsTheCacheFromTheCloudsOwnData()
        {
            // the stand-in's own cloud.json: its user alice with her data set instances and roles, no LocalCache lists
            var data = JObject.Parse(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "cloud.json")));
            string apiServer = Settings.Default.ApiServer;
            using (var cloud = new global::CloudStandIn.CloudApi($"http://127.0.0.1:{CloudStandIn.FreePort()}/", data, null))
            {
                Settings.Default["ApiServer"] = cloud.Url;
                using (var cache = new EdsLocalCache()) // the service's identifier, as its start keeps it
                {
                    cache.EdsSettings.Add(new EdsSetting { EdsConfigurationId = 100, Description = "Unique Identifier for EDS Installation", Value = Guid.NewGuid().ToString() });
                    cache.SaveChanges();
                }
                try
                {
                    for (int run = 1; run <= 2; run++) // a fill, then an update of the filled cache
                        LocalCacheJob.RunOnce<LocalCacheUpdateJob>(cloud, run);
                }
                finally
                {
                    Settings.Default["ApiServer"] = apiServer;
                }
            }

            using (var cache = new EdsLocalCache())
            {
                Assert.AreEqual(1, cache.EdsSettings.Count(s => s.EdsConfigurationId == 100), "the cache was deleted");
                Assert.AreEqual(7, cache.Accounts.Single().AccountId);
                var alice = cache.Parties.Single(p => p.PartyId == cache.SystemUsers.FirstOrDefault().PartyId);
                Assert.AreEqual("Alice Archer", alice.Name);
                Assert.AreEqual(500, cache.Parties.Single(p => p.PartyTypeId == 101).PartyId);
                Assert.AreEqual("Example", cache.DataElementInstances.Single(e => e.DataSetInstanceId == 1001 && e.DataElementId == 100).Value);
                int personKey = (int)data["Users"][0]["PersonKeyDataSetInstanceId"];
                Assert.AreEqual(2, cache.DataSetInstanceRoles.Count(r => r.DataSetInstanceId == personKey), "the owner's and the organisation's roles on the person key");
                Assert.IsNotNull(cache.LastUpdate);
            }
        }
    }
}
