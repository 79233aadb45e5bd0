using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using CalmeMex.EntraDirectory.Sync.Host.PersistentData;
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;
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
        public void JobFillsTheCache()
        {
            Cloud.Clear();
            Cloud.Data["Account"] = new JObject { ["AgentCertificate"] = new JObject { ["AccountId"] = 3 } };
            Cloud.Data["LocalCache"] = JObject.Parse(@"{
                FetchSeedingSince: { AccountSettingTypes: [], PartySettingTypes: [], SettingTypeAreas: [], DataElements: [],
                    DataSets: [ { DataSetId: 99, DataSetTypeId: 1, Name: 'Web bookmark' } ] },
                FetchPartiesSince: [ { PartyId: 1, PartyTypeId: 101, Name: 'Contoso' }, { PartyId: 2, PartyTypeId: 100, Name: 'Adele', ExternalGUID: 'a1b2' } ],
                FetchSystemUsersSince: [ { SystemUserId: 5, PartyId: 2, Username: 'adele@contoso.test', Identifier: '" + Guid.NewGuid() + @"' } ]
            }");

            var scheduler = new StdSchedulerFactory(new NameValueCollection { ["quartz.scheduler.instanceName"] = "LocalCacheTests" }).GetScheduler().Result;
            scheduler.ScheduleJob(JobBuilder.Create<LocalCacheUpdateJob>().Build(), TriggerBuilder.Create().StartNow().Build()).Wait();
            scheduler.Start().Wait();
            Cloud.WaitFor("/api/v3/AdcSeeding/CreateBookmarkCacheAudit");
            scheduler.Shutdown(true).Wait();
            var audit = Cloud.CallsTo("/api/v3/AdcSeeding/CreateBookmarkCacheAudit").Single().Body["Payload"];
            Assert.AreEqual(true, (bool)audit["Successful"], string.Join("\n", Cloud.Calls.Select(c => c.Route + " " + c.Result)));

            using (var cache = new EdsLocalCache())
            {
                Assert.AreEqual(3, cache.Accounts.Single().AccountId);
                Assert.AreEqual("Web bookmark", cache.DataSets.Single().Name);
                Assert.AreEqual("Adele", cache.Parties.Single(p => p.PartyId == cache.SystemUsers.FirstOrDefault().PartyId).Name);
                Assert.IsNotNull(cache.LastUpdate);
            }
        }
    }
}
