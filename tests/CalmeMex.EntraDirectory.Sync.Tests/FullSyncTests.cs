using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Polly.Utilities;
using static CalmeMex.EntraDirectory.Sync.Tests.ServiceFixture;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// ServiceContext.DoFullSyncNow (what BatchFullSyncJob and the cloud's StartFullSync call): FullCloudDirectorySyncControl, EntraSync,
    /// GraphHelper through the real GraphServiceClient, BatchManager and BatchQueueProcessor against the Graph and cloud stand-ins
    /// </summary>
    [NonParallelizable]
    public class FullSyncTests
    {
        [SetUp]
        public void ResetCloud()
        {
            Cloud.Clear();
            Settings.Default["ScanBatchSize"] = 4;
            ServiceContext.Current.EdsSettings.QueryFilter = QueryFilter;
        }

        [Test]
        public void FullSyncPostsTheFilteredTenantsOusGroupsAndUsersInBatchesThenEndsTheSyncWithWhatEntraNoLongerHas()
        {
            Cloud.ExistingGuids = new List<string>
            {
                UserId("Alice"), UserId("Ursula"), UserId("Heidi"), IdOf("Sales Team"), IdOf("Contractors"), IdOf("Sales"), TenantId,
                "9a8b7c6d-0000-4000-8000-00000000dead" // a user deleted from Entra since the last sync
            };
            StartBatchProcessor(1);

            ServiceContext.Current.DoFullSyncNow();
            Cloud.WaitFor(CloudStandIn.End);
            CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullCloudDirectorySync, 10, "the sync to release its lock");

            List<CloudStandIn.Call> calls = Cloud.Calls;
            Assert.AreEqual(CloudStandIn.Start, calls.First().Route);
            Assert.AreEqual(CloudStandIn.End, calls.Last().Route);
            List<JObject> batches = calls.Skip(1).Take(calls.Count - 2).Select(c => { Assert.AreEqual(CloudStandIn.Upload, c.Route); return (JObject)c.Body["Payload"]; }).ToList();
            foreach (CloudStandIn.Call call in calls)
            {
                Assert.AreEqual("POST", call.Method);
                Assert.AreEqual("test-account", (string)call.Body["AccountIdentifier"]);
                Assert.AreEqual("test-api-key", (string)call.Body["AccountApiKey"]);
                Assert.AreEqual(CloudDirectoryId, (int)call.Body["Payload"]["CloudDirectoryId"]);
            }

            // the administrative unit of the first filter, and the tenant (the organisation) as the parent of the second's group
            var ous = batches.SelectMany(b => b["CloudOrgObjects"]).ToList();
            CollectionAssert.AreEquivalent(new[] { "Sales|" + IdOf("Sales"), AccountName + "|" + TenantId }, ous.Select(o => (string)o["Name"] + "|" + (string)o["Guid"]));

            // each group once, under the first parent met: the unit, a group, or the tenant
            var groups = batches.SelectMany(b => b["CloudGroupObjects"]).ToList();
            CollectionAssert.AreEquivalent(
                new[]
                {
                    $"Sales Team|{IdOf("Sales Team")}|{IdOf("Sales")}",
                    $"Sales Managers|{IdOf("Sales Managers")}|{IdOf("Sales Team")}",
                    $"Engineering|{IdOf("Engineering")}|{TenantId}",
                    $"Platform|{IdOf("Platform")}|{IdOf("Engineering")}"
                },
                groups.Select(g => (string)g["Name"] + "|" + (string)g["Guid"] + "|" + string.Join(",", g["MemberOfGuids"])));

            // the users of each group, as members of it (Alice is in two), none of the units' or groups' outside the filters
            var users = batches.SelectMany(b => b["CloudUserObjects"]).ToList();
            CollectionAssert.AreEquivalent(
                new[]
                {
                    $"alice@contoso.example|{IdOf("Sales Team")}", $"bob@contoso.example|{IdOf("Sales Team")}", $"carol@contoso.example|{IdOf("Sales Managers")}",
                    $"dave@contoso.example|{IdOf("Engineering")}", $"erin@contoso.example|{IdOf("Engineering")}", $"frank@contoso.example|{IdOf("Engineering")}",
                    $"grace@contoso.example|{IdOf("Platform")}", $"alice@contoso.example|{IdOf("Platform")}"
                },
                users.Select(u => (string)u["UPN"] + "|" + string.Join(",", u["MemberOfGuids"])));
            JToken alice = users.First(u => (string)u["UPN"] == "alice@contoso.example");
            Assert.AreEqual(UserId("Alice"), (string)alice["Guid"]);
            Assert.AreEqual("Alice Ng", (string)alice["DisplayName"]);
            Assert.AreEqual("Alice", (string)alice["FirstName"]);
            Assert.AreEqual("Ng", (string)alice["LastName"]);
            Assert.AreEqual("alice@contoso.example", (string)alice["Email"]);
            Assert.AreEqual("+44 20 7946 0001", (string)alice["TelephoneNumber"]);
            Assert.IsTrue((bool)alice["Enabled"]);
            Assert.AreEqual("+44 7700 900002", (string)users.Single(u => (string)u["UPN"] == "bob@contoso.example")["TelephoneNumber"]);
            Assert.IsFalse((bool)users.Single(u => (string)u["UPN"] == "frank@contoso.example")["Enabled"]);

            // batches of ScanBatchSize, the last one holding the rest
            var sizes = batches.Select(b => b["CloudOrgObjects"].Count() + b["CloudGroupObjects"].Count() + b["CloudUserObjects"].Count()).ToList();
            CollectionAssert.AreEqual(new[] { 4, 4, 4, 2 }, sizes);

            // the end: what the cloud holds that Entra no longer has under the filters (Ursula, in the unit itself, stays)
            JToken[] deleted = calls.Last().Body["Payload"]["CloudDeletedObjects"].ToArray();
            CollectionAssert.AreEquivalent(new[] { UserId("Heidi"), IdOf("Contractors"), "9a8b7c6d-0000-4000-8000-00000000dead" }, deleted.Select(d => (string)d["Guid"]));
            Assert.IsTrue(deleted.All(d => (bool)d["IsDeleted"]));
        }

        [Test]
        public void SyncWhoseFilterNamesAUnitEntraLacksIsRetriedThreeTimesThenAbandonedWithoutDeleting()
        {
            Cloud.ExistingGuids = new List<string> { UserId("Alice"), IdOf("Sales Team") };
            ServiceContext.Current.EdsSettings.QueryFilter = "AU=Nowhere";
            StartBatchProcessor(1);
            var waits = new List<TimeSpan>();
            SystemClock.SleepAsync = (wait, cancellationToken) =>
            {
                lock (waits)
                    waits.Add(wait);
                return Task.CompletedTask;
            };
            try
            {
                ServiceContext.Current.DoFullSyncNow();
                Cloud.WaitFor(CloudStandIn.End);
                CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullCloudDirectorySync, 10, "the abandoned sync to release its lock");
            }
            finally
            {
                SystemClock.Reset();
            }

            // the first try and three retries, five seconds apart, then the fallback ends the sync, deleting nothing
            Assert.AreEqual(4, Cloud.CallsTo(CloudStandIn.Start).Count);
            CollectionAssert.AreEqual(Enumerable.Repeat(TimeSpan.FromSeconds(5), 3), waits);
            CollectionAssert.IsEmpty(Cloud.CallsTo(CloudStandIn.Upload));
            Assert.AreEqual(1, Cloud.CallsTo(CloudStandIn.End).Count);
            Assert.AreEqual(CloudStandIn.End, Cloud.Calls.Last().Route);
            CollectionAssert.IsEmpty(Cloud.CallsTo(CloudStandIn.End)[0].Body["Payload"]["CloudDeletedObjects"]);
        }

        [Test]
        public void SyncWhoseFilterNamesAGroupTheUnitLacksIsAbandonedWithoutDeleting()
        {
            Cloud.ExistingGuids = new List<string> { UserId("Alice"), UserId("Dave"), IdOf("Engineering") };
            ServiceContext.Current.EdsSettings.QueryFilter = "(AU=Sales,Group=Nowhere)";
            StartBatchProcessor(1);
            SystemClock.SleepAsync = (wait, cancellationToken) => Task.CompletedTask;
            try
            {
                ServiceContext.Current.DoFullSyncNow();
                Cloud.WaitFor(CloudStandIn.End);
                CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullCloudDirectorySync, 10, "the abandoned sync to release its lock");
                CloudStandIn.Wait(() => ServiceContext.Current.Batch.BatchesAreComplete, 10, "the batch processor to empty its queue");
            }
            finally
            {
                SystemClock.Reset();
            }

            Assert.AreEqual(1, Cloud.CallsTo(CloudStandIn.End).Count);
            CollectionAssert.IsEmpty(Cloud.CallsTo(CloudStandIn.End)[0].Body["Payload"]["CloudDeletedObjects"]);
            Assert.AreEqual(4, Cloud.CallsTo(CloudStandIn.Start).Count);
        }
    }
}
