using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Polly.Utilities;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// ServiceContext.DoFullSyncNow (what BatchFullSyncJob and the cloud's StartFullSync call): FullAdSyncControl, DirectoryTreeWalker,
    /// BatchManager and BatchQueueProcessor against the AD stand-in and the cloud stand-in
    /// </summary>
    [NonParallelizable]
    public class FullSyncTests
    {
        private const string Start = "/api/v3/ad/FullSyncStart";
        private const string Upload = "/api/v3/ad/CUD_AdObjectsWithoutCacheTable";
        private const string End = "/api/v3/ad/FullSyncEnd";

        [SetUp]
        public void ResetCloud()
        {
            Cloud.Clear();
            Cloud.RefuseBatches = false;
            Settings.Default["ScanBatchSize"] = 4;
            ServiceContext.Current.AdcSettings.EnableDomainMonitor = false;
        }

        [Test]
        public void FullSyncPostsTheSeededOusGroupsAndUsersInBatchesOfTheConfiguredSizeThenEndsTheSync()
        {
            StartBatchProcessor(1);

            ServiceContext.Current.DoFullSyncNow();
            Cloud.WaitFor(End);
            CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullAdSync, 10, "the sync to release its lock");

            List<CloudStandIn.Call> calls = Cloud.Calls;
            Assert.AreEqual(Start, calls.First().Route);
            Assert.AreEqual(End, calls.Last().Route);
            List<JObject> batches = calls.Skip(1).Take(calls.Count - 2).Select(c => { Assert.AreEqual(Upload, c.Route); return (JObject)c.Body["Payload"]; }).ToList();
            foreach (CloudStandIn.Call call in calls)
            {
                Assert.AreEqual("POST", call.Method);
                Assert.AreEqual("test-account", (string)call.Body["AccountIdentifier"]);
                Assert.AreEqual("test-api-key", (string)call.Body["AccountApiKey"]);
                Assert.AreEqual(AccountDirectoryId, (int)call.Body["Payload"]["AccountDirectoryId"]);
            }

            var ous = batches.SelectMany(b => b["AdOuObjects"]).ToList();
            var groups = batches.SelectMany(b => b["AdGroupObjects"]).ToList();
            var users = batches.SelectMany(b => b["AdUserObjects"]).ToList();
            CollectionAssert.AreEquivalent(Seeded("organizationalUnit").Select(o => o["dn"]), ous.Select(o => (string)o["DistinguishedName"]));
            CollectionAssert.AreEquivalent(Seeded("group").Where(g => g["groupType"].StartsWith("-")).Select(g => g["dn"]), groups.Select(g => (string)g["DistinguishedName"]));
            CollectionAssert.AreEquivalent(Seeded("user").Select(u => u["dn"]), users.Select(u => (string)u["DistinguishedName"]));
            foreach (JToken found in ous.Concat(groups).Concat(users))
                Assert.AreEqual(Seed.Single(o => o["dn"] == (string)found["DistinguishedName"])["objectGUID"], (string)found["Guid"]);
            Assert.AreEqual("alice@corp.calmemex.test", (string)users.Single(u => ((string)u["DistinguishedName"]).StartsWith("CN=Alice"))["UPN"]);

            // batches of ScanBatchSize, the last one holding the rest
            int total = ous.Count + groups.Count + users.Count;
            var sizes = batches.Select(b => b["AdOuObjects"].Count() + b["AdGroupObjects"].Count() + b["AdUserObjects"].Count()).ToList();
            var expected = Enumerable.Repeat(4, total / 4).Concat(total % 4 == 0 ? new int[0] : new[] { total % 4 });
            CollectionAssert.AreEqual(expected, sizes);
            CollectionAssert.IsEmpty(calls.Last().Body["Payload"]["AdDeletedObjects"]);
            Assert.IsFalse(ServiceContext.Current.HasSyncBeenAbandoned);
        }

        [Test]
        public void SyncWhoseBatchesTheApiRefusesIsRetriedThreeTimesThenAbandonedWithoutDeleting()
        {
            var waits = new List<TimeSpan>();
            Cloud.RefuseBatches = true;
            Settings.Default["ScanBatchSize"] = 100; // one batch a try
            StartBatchProcessor(0); // a refused batch is tried again at once, not after ten times the frequency
            SystemClock.SleepAsync = (wait, cancellationToken) =>
            {
                lock (waits)
                    waits.Add(wait);
                return Task.CompletedTask;
            };
            try
            {
                ServiceContext.Current.DoFullSyncNow();
                Cloud.WaitFor(End);
                CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullAdSync, 10, "the abandoned sync to release its lock");
            }
            finally
            {
                SystemClock.Reset();
                StartBatchProcessor(1);
            }

            // the first try and three retries, after the policy's back-offs: none (Polly does not sleep), 5 minutes, 15 minutes
            Assert.AreEqual(4, Cloud.CallsTo(Start).Count);
            Assert.AreEqual(8, Cloud.CallsTo(Upload).Count, "BatchQueueProcessor sends each refused batch twice");
            CollectionAssert.AreEqual(new[] { TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(15) }, waits);

            // then the fallback: the sync is abandoned and ended, deleting nothing
            Assert.AreEqual(1, Cloud.CallsTo(End).Count);
            Assert.AreEqual(End, Cloud.Calls.Last().Route);
            CollectionAssert.IsEmpty(Cloud.CallsTo(End)[0].Body["Payload"]["AdDeletedObjects"]);
            Assert.IsTrue(ServiceContext.Current.HasSyncBeenAbandoned);
        }
    }
}
