using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
    /// The background (024) against the cloud stand-in (stubs/CloudStandIn, started as the README says, from its own folder), logged in
    /// manually as the web app's page does it: AuthenticatePlugin with the page's session, then PersonKeyReady with the person key's key
    /// </summary>
    [TestFixture]
    public class CloudLoginTests
    {
        [Test]
        public void AManualLoginFindsTheDataFilesWebBookmarkForItsUrl()
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/CloudStandIn/bin/Debug/net48"));
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "cloud.json")));
            JToken user = data["Users"][0], session = data["Sessions"][0], bookmark = user["Bookmarks"][0];
            string url = $"http://127.0.0.1:{LoopbackServer.FreePort()}";
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            Settings.Default[nameof(Settings.WebAppUrl)] = url;

            var started = new ManualResetEventSlim();
            var start = new ProcessStartInfo("mono", $"CloudStandIn.exe {url}/") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (var cloud = new Process { StartInfo = start })
            {
                cloud.OutputDataReceived += (s, e) => { TestContext.Progress.WriteLine(e.Data); if (e.Data?.Contains("answers at") == true) started.Set(); };
                cloud.Start();
                cloud.BeginOutputReadLine();
                BhoBackground background = null;
                try
                {
                    Assert.That(started.Wait(TimeSpan.FromSeconds(30)), "the stand-in did not start");
                    background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null);

                    var page = new JObject
                    {
                        ["SessionIdentifier"] = session["SessionIdentifier"], ["UserSessionId"] = session["UserSessionId"], ["SystemUserIdentifier"] = user["SystemUserIdentifier"],
                        ["SecureCacheUuid"] = ((JObject)data["SecureCache"]).Properties().First().Name, ["AuthenticationUrl"] = url + "/Login"
                    };
                    Assert.That(background.HandleMessage("bho-1", "AuthenticatePlugin", page.ToString()).Item2, Is.Not.Null, "no authentication data");
                    background.HandleMessage("bho-1", "PersonKeyReady", (string)user["PersonKeyKey"]);
                    Assert.That(background.LoggedIn, "not logged in");

                    string found = background.HandleMessage("bho-1", "RefreshBookmarks", (string)bookmark["URL"]).Item2.SerializedData;
                    var bookmarks = JsonConvert.DeserializeObject<List<BookmarkDataModel>>(found);
                    Assert.That(bookmarks.Select(b => (b.DataSetInstanceId, b.Title, b.Username, b.Password)),
                        Is.EqualTo(new[] { ((int)bookmark["DataSetInstanceId"], (string)bookmark["Title"], (string)bookmark["Username"], (string)bookmark["Password"]) }));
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
