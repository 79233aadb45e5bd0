using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using CalmeMex.BookmarksList;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The background (024), logged in manually against the cloud stand-in (stubs/CloudStandIn, started as the README says with its hubs),
    /// joins the UserMessagingHub; a bookmark update typed on the stand-in's console reaches its vault (009), which fetches the bookmark again
    /// and decrypts it
    /// </summary>
    [TestFixture]
    public class UserMessagingHubTests
    {
        [Test]
        public void ABookmarkUpdatePushedToTheUserIsFetchedAndDecrypted()
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/CloudStandIn/bin/Debug/net48"));
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "cloud.json")));
            JToken user = data["Users"][0], session = data["Sessions"][0], bookmark = user["Bookmarks"][0];
            string url = $"http://127.0.0.1:{LoopbackServer.FreePort()}", hubUrl = $"http://127.0.0.1:{LoopbackServer.FreePort()}";
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            Settings.Default[nameof(Settings.WebAppUrl)] = url;
            Settings.Default[nameof(Settings.MessagingHubUrl)] = hubUrl;

            var output = new BlockingCollection<string>();
            string WaitFor(string text)
            {
                string line = null;
                while (line?.Contains(text) != true)
                    Assert.That(output.TryTake(out line, TimeSpan.FromSeconds(60)), $"the stand-in did not print {text}");
                return line;
            }
            var start = new ProcessStartInfo("mono", $"CloudStandIn.exe {url}/ {hubUrl}/") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var cloud = new Process { StartInfo = start })
            {
                cloud.OutputDataReceived += (s, e) => { TestContext.Progress.WriteLine(e.Data); if (e.Data != null) output.Add(e.Data); };
                cloud.Start();
                cloud.BeginOutputReadLine();
                BhoBackground background = null;
                try
                {
                    WaitFor("answers at");
                    background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null);
                    var page = new JObject
                    {
                        ["SessionIdentifier"] = session["SessionIdentifier"], ["UserSessionId"] = session["UserSessionId"], ["SystemUserIdentifier"] = user["SystemUserIdentifier"],
                        ["SecureCacheUuid"] = ((JObject)data["SecureCache"]).Properties().First().Name, ["AuthenticationUrl"] = url + "/Login"
                    };
                    background.HandleMessage("bho-1", "AuthenticatePlugin", page.ToString());
                    background.HandleMessage("bho-1", "PersonKeyReady", (string)user["PersonKeyKey"]);
                    StringAssert.Contains($"UserSessionId={session["UserSessionId"]}", WaitFor($"UserMessagingHub: connected"));

                    // another of the user's programs changes the bookmark's password: its instance, the password encrypted with its key, posted back
                    var request = new JObject { ["SessionIdentifier"] = session["SessionIdentifier"], ["Payload"] = new JObject { ["DataSetInstanceId"] = bookmark["DataSetInstanceId"] } };
                    var instance = (JObject)JObject.Parse(new WebClient().UploadString(url + "/api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", request.ToString()))["Payload"];
                    instance["DataElementInstances"].First(e => (int)e["DataElementId"] == 103)["Value"] =
                        Convert.ToBase64String(new EncryptionMethods().Encrypt("Example-Pass2", Convert.FromBase64String((string)bookmark["Key"])));
                    request["Payload"] = instance;
                    new WebClient().UploadString(url + "/api/v3/DataSetInstance/UpdateDataSetInstance", request.ToString());

                    cloud.StandardInput.WriteLine($"ObjNotifyDataSetInstanceUpdatedOrRoleAdded {user["SystemUserIdentifier"]} {{\"Parameters\":{{\"DataSetInstanceId\":{bookmark["DataSetInstanceId"]}}}}}");
                    WaitFor("sent to 1 connection(s)");
                    WaitFor("GetEncryptingPartyDataSetInstance");
                    Assert.That(() => JsonConvert.DeserializeObject<List<BookmarkDataModel>>(
                            background.HandleMessage("bho-1", "RefreshBookmarks", (string)bookmark["URL"]).Item2.SerializedData).Single().Password,
                        Is.EqualTo("Example-Pass2").After(10000, 200));
                }
                finally
                {
                    background?.Dispose();
                    cloud.Kill();
                }
            }
        }
    }
}
