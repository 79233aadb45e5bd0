using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.ActiveDirectory.Connector.Host.Controllers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using Quartz;
using Quartz.Impl;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// LocalCacheUpdateJob fills the local cache (EF6 over the SQLite stand-in) from the cloud, and the web host's controllers answer from it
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
        public void JobFillsTheCacheAndTheHostAnswersFromIt()
        {
            string aliceGuid = Seeded("user").First(u => u["sAMAccountName"] == "alice")["objectGUID"];
            Cloud.Clear();
            Cloud.Data["Account"] = new JObject { ["AgentCertificate"] = new JObject { ["AccountId"] = 3 } };
            Cloud.Data["LocalCache"] = JObject.Parse(@"{
                FetchSeedingSince: { AccountSettingTypes: [], PartySettingTypes: [], SettingTypeAreas: [],
                    DataSets: [ { DataSetId: 99, DataSetTypeId: 1, Name: 'Web bookmark' } ],
                    DataElements: [ { DataElementId: 100, DataSetId: 99, Name: 'Title', DisplayOrder: 1 }, { DataElementId: 103, DataSetId: 99, Name: 'Password', DisplayOrder: 2, IsEncrypted: true } ] },
                FetchPartiesSince: [ { PartyId: 1, PartyTypeId: 101, Name: 'Corp' }, { PartyId: 2, PartyTypeId: 100, Name: 'Alice', ExternalGUID: '" + aliceGuid + @"' } ],
                FetchSystemUsersSince: [ { SystemUserId: 5, PartyId: 2, Username: 'alice@corp.calmemex.test', Identifier: '" + Guid.NewGuid() + @"' } ],
                FetchDataSetTemplatesSince: [ { DataSetInstanceTemplateId: 40, DataSetId: 99, AccountDataSetId: 9, Name: 'Intranet', DomainName: 'intranet.corp',
                    TemplateChildActions: [ { TemplateChildActionId: 41, ChildActionTypeId: 103, Name: 'Log in', URI: 'https://intranet.corp/login' } ],
                    TemplateElementInstances: [ { TemplateElementInstanceId: 42, DataElementId: 100, Value: 'Intranet' } ] } ]
            }");

            var scheduler = new StdSchedulerFactory(new NameValueCollection { ["quartz.scheduler.instanceName"] = "LocalCacheTests" }).GetScheduler().Result;
            scheduler.ScheduleJob(JobBuilder.Create<LocalCacheUpdateJob>().Build(), TriggerBuilder.Create().StartNow().Build()).Wait();
            scheduler.Start().Wait();
            Cloud.WaitFor("/api/v3/AdcSeeding/CreateBookmarkCacheAudit");
            scheduler.Shutdown(true).Wait();
            var audit = Cloud.CallsTo("/api/v3/AdcSeeding/CreateBookmarkCacheAudit").Single().Body["Payload"];
            Assert.AreEqual(true, (bool)audit["Successful"], string.Join("\n", Cloud.Calls.Select(c => c.Route + " " + c.Result)));
            Assert.IsTrue(File.Exists(Path.Combine(_database.Path, "CalmeMex.ActiveDirectory.Connector.Host.PersistentData.LocalCache.sqlite")));

            var url = $"http://127.0.0.1:{CloudStandIn.FreePort()}/";
            AbstractConfiguredController.SetUp("test-account", "test-api-key", Root, Domain, Root, SecurityToken, AccountDirectoryId, null,
                new Uri(Cloud.Url), null, true, null, new EnhancedDesktopLogger());
            StartupWebServicesHost.AuthenticationSchemes = AuthenticationSchemes.Basic;
            using (WebApp.Start<StartupWebServicesHost>(url.TrimEnd('/')))
            using (var client = new HttpClient { BaseAddress = new Uri(url), Timeout = TimeSpan.FromSeconds(30) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("CORP\\alice:Alice-Pass1")));
                var identity = Fetch(client, "api/v3/SystemUser/GetLoggedInSystemUserIdentity");
                Assert.AreEqual("alice@corp.calmemex.test", (string)identity["Username"]);
                Assert.AreEqual(3, (int)identity["AccountId"]);
                Assert.AreEqual(1, (int)identity["OrganisationId"]);

                var templates = Fetch(client, "api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates");
                Assert.AreEqual("Title,Password", string.Join(",", templates["DataSets"].Single()["DataElements"].Select(e => (string)e["Name"])));
                var template = templates["DataSetInstanceTemplates"].Single();
                Assert.AreEqual("intranet.corp", (string)template["DomainName"]);
                Assert.AreEqual("https://intranet.corp/login", (string)template["TemplateChildActions"].Single()["URI"]);
                Assert.AreEqual("Intranet", (string)template["TemplateElementInstances"].Single()["Value"]);
            }
        }

        private static JToken Fetch(HttpClient client, string route)
        {
            using (var response = client.SendAsync(new HttpRequestMessage(new HttpMethod("FETCH"), route) { Content = new StringContent("{}", Encoding.UTF8, "application/json") }).Result)
            {
                var body = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                Assert.IsTrue((bool)body["Successful"], body.ToString());
                return body["Payload"];
            }
        }
    }
}
