using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CalmeMex.ActiveDirectory.Connector.Host;
using CalmeMex.ActiveDirectory.Connector.Host.Controllers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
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
        public void JobFillsTheCacheFromTheCloudsOwnDataAndTheHostAnswersFromIt()
        {
            // the stand-in's own cloud.json: its user alice (her GUID is the AD stand-in's) with her data set instances; its LocalCache gives
            // only the account's templates, which the stand-in has no other data for
            var data = JObject.Parse(File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "cloud.json")));
            data["LocalCache"] = JObject.Parse(@"{
                FetchDataSetTemplatesSince: [ { DataSetInstanceTemplateId: 40, DataSetId: 99, AccountDataSetId: 9, Name: 'Intranet', DomainName: 'intranet.corp',
                    TemplateChildActions: [ { TemplateChildActionId: 41, ChildActionTypeId: 103, Name: 'Log in', URI: 'https://intranet.corp/login' } ],
                    TemplateElementInstances: [ { TemplateElementInstanceId: 42, DataElementId: 100, Value: 'Intranet' } ] } ]
            }");
            string apiServer = Settings.Default.ApiServer;
            using (var cloud = new global::CloudStandIn.CloudApi($"http://127.0.0.1:{CloudStandIn.FreePort()}/", data, null))
            {
                Settings.Default["ApiServer"] = cloud.Url;
                Guid identifier;
                try
                {
                    identifier = ServiceLocalCache.GetAdcIdentitifer(new EnhancedDesktopLogger());
                    LocalCacheJob.RunOnce<LocalCacheUpdateJob>(cloud, 1);
                    // a share the connector initialised: the bookmark's key encrypted with the user's public RSA key (2048 bits), awaiting her
                    using (var web = new WebClient())
                        web.UploadString(cloud.Url + "/api/v3/DataSharing/BulkInitialiseShare", "PUT",
                            new JObject { ["Payload"] = new JArray(new JObject { ["DataSetInstanceRoleId"] = 11001, ["KeyValue"] = Convert.ToBase64String(new byte[256]) }) }.ToString());
                    LocalCacheJob.RunOnce<LocalCacheUpdateJob>(cloud, 2); // an update of the filled cache
                }
                finally
                {
                    Settings.Default["ApiServer"] = apiServer;
                }
                Assert.AreEqual(identifier, ServiceLocalCache.GetAdcIdentitifer(new EnhancedDesktopLogger()), "the cache was deleted");
                Assert.IsTrue(File.Exists(Path.Combine(_database.Path, "CalmeMex.ActiveDirectory.Connector.Host.PersistentData.LocalCache.sqlite")));

                var url = $"http://127.0.0.1:{CloudStandIn.FreePort()}/";
                AbstractConfiguredController.SetUp("test-account", "test-api-key", Root, Domain, Root, (string)data["Account"]["SecurityToken"], AccountDirectoryId, null,
                    new Uri(cloud.Url), null, true, null, new EnhancedDesktopLogger());
                StartupWebServicesHost.AuthenticationSchemes = AuthenticationSchemes.Basic;
                using (WebApp.Start<StartupWebServicesHost>(url.TrimEnd('/')))
                using (var client = new HttpClient { BaseAddress = new Uri(url), Timeout = TimeSpan.FromSeconds(30) })
                {
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("CORP\\alice:Alice-Pass1")));
                    var identity = Fetch(client, "api/v3/SystemUser/GetLoggedInSystemUserIdentity");
                    Assert.AreEqual("alice@corp.calmemex.test", (string)identity["Username"]);
                    Assert.AreEqual(7, (int)identity["AccountId"]);
                    Assert.AreEqual(500, (int)identity["OrganisationId"]);

                    var rsa = new RsaPemProvider();
                    rsa.GenerateNewKeys();
                    var personKeyKey = Fetch(client, "api/PersonKey/RequestLocalPersonKeyEncryptionKey", new JObject { ["Payload"] = new JObject { ["PublicKey"] = rsa.PublicKeyPEM } });
                    Assert.AreEqual((string)data["Users"][0]["PersonKeyKey"], rsa.DecryptFromBase64ToString((string)personKeyKey));

                    var template = Fetch(client, "api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates")["DataSetInstanceTemplates"].Single();
                    Assert.AreEqual("intranet.corp", (string)template["DomainName"]);
                    Assert.AreEqual("https://intranet.corp/login", (string)template["TemplateChildActions"].Single()["URI"]);
                    Assert.AreEqual("Intranet", (string)template["TemplateElementInstances"].Single()["Value"]);
                }
            }
        }

        private static JToken Fetch(HttpClient client, string route, JObject request = null)
        {
            using (var response = client.SendAsync(new HttpRequestMessage(new HttpMethod("FETCH"), route) { Content = new StringContent((request ?? new JObject()).ToString(), Encoding.UTF8, "application/json") }).Result)
            {
                var body = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                Assert.IsTrue((bool)body["Successful"], body.ToString());
                return body["Payload"];
            }
        }
    }
}
