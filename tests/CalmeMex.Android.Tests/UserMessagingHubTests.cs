using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using CalmeMex.BookmarksList;
using CalmeMex.Common;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.Android.Tests
{
    /// <summary>
    /// App's StartSignalR joins the cloud stand-in's UserMessagingHub (started as the README says, on free ports, at Session.MessagingHubUri)
    /// as the session's user, and a bookmark deletion typed on the stand-in's console reaches App.Bookmarks through App.UpdateEvents
    /// </summary>
    [TestFixture]
    public class UserMessagingHubTests
    {
        private readonly BlockingCollection<string> _output = new BlockingCollection<string>();
        private Process _cloud;
        private Uri _serviceUri, _messagingHubUri;

        [SetUp]
        public void SetUp()
        {
            (_serviceUri, _messagingHubUri) = (Session.ServiceUri, Session.MessagingHubUri);
            Session.ServiceUri = new Uri($"http://127.0.0.1:{LoopbackServer.FreePort()}/");
            Session.MessagingHubUri = new Uri($"http://127.0.0.1:{LoopbackServer.FreePort()}/");
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/CloudStandIn/bin/Debug/net48"));
            _cloud = new Process { StartInfo = new ProcessStartInfo("mono", $"CloudStandIn.exe {Session.ServiceUri} {Session.MessagingHubUri}")
                { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true } };
            _cloud.OutputDataReceived += (s, e) => { if (e.Data != null) _output.Add(e.Data); };
            _cloud.Start();
            _cloud.BeginOutputReadLine();
            WaitFor("answers at");
        }

        [TearDown]
        public void TearDown()
        {
            (Session.ServiceUri, Session.MessagingHubUri) = (_serviceUri, _messagingHubUri);
            _cloud.Kill();
            _cloud.Dispose();
        }

        private string WaitFor(string text)
        {
            string line = null;
            while (line?.Contains(text) != true)
                Assert.That(_output.TryTake(out line, TimeSpan.FromSeconds(60)), $"the stand-in did not print {text}");
            return line;
        }

        [Test]
        public async Task ABookmarkDeletedOnTheHubLeavesTheAppsBookmarks()
        {
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(_cloud.StartInfo.WorkingDirectory, "cloud.json")));
            JToken user = data["Users"][0], session = data["Sessions"][0], account = data["Account"];
            int bookmark = (int)user["Bookmarks"][0]["DataSetInstanceId"];
            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.Session.SessionIdentifier = (string)session["SessionIdentifier"];
            app.Session.SystemUserIdentifier = (string)user["SystemUserIdentifier"];
            app.Session.UserSessionId = (int)session["UserSessionId"];
            Assert.That(await app.Bookmarks.Initialise(new IdentificationBundle((int)account["AccountId"], null, 3, (int)account["OrganisationPartyId"], null, null,
                (int)user["PartyId"], (string)user["UserName"], app.Session.SessionIdentifier, app.Session.SystemUserIdentifier, app.Session.UserSessionId),
                Convert.FromBase64String((string)user["PersonKeyKey"])), "the vault was not decrypted");
            Assert.That(app.Bookmarks.Select(o => o.DataSetInstanceId), Does.Contain(bookmark));

            await app.StartSignalR();
            StringAssert.Contains($"SystemUserIdentifier={user["SystemUserIdentifier"]} UserSessionId={session["UserSessionId"]}", WaitFor("UserMessagingHub: connected"));

            _cloud.StandardInput.WriteLine($"NotifyDataSetInstanceDeleted {user["SystemUserIdentifier"]} {bookmark}");
            WaitFor("sent to 1 connection(s)");
            Assert.That(() => app.Bookmarks.Select(o => o.DataSetInstanceId), Does.Not.Contain(bookmark).After(10000, 200));
            await app.HubConnection.DisposeAsync();
        }
    }
}
