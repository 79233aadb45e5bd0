using System;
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
        private CloudStandInProcess _cloud;
        private Uri _serviceUri, _messagingHubUri;

        [SetUp]
        public void SetUp()
        {
            (_serviceUri, _messagingHubUri) = (Session.ServiceUri, Session.MessagingHubUri);
            _cloud = new CloudStandInProcess($"http://127.0.0.1:{LoopbackServer.FreePort()}", $"http://127.0.0.1:{LoopbackServer.FreePort()}");
            Session.ServiceUri = new Uri(_cloud.Url + "/");
            Session.MessagingHubUri = new Uri(_cloud.HubUrl + "/");
        }

        [TearDown]
        public void TearDown()
        {
            (Session.ServiceUri, Session.MessagingHubUri) = (_serviceUri, _messagingHubUri);
            _cloud.Dispose();
        }

        [Test]
        public async Task ABookmarkDeletedOnTheHubLeavesTheAppsBookmarks()
        {
            JToken user = _cloud.User, session = _cloud.Session, account = _cloud.Data["Account"];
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
            StringAssert.Contains($"SystemUserIdentifier={user["SystemUserIdentifier"]} UserSessionId={session["UserSessionId"]}", _cloud.WaitFor("UserMessagingHub: connected"));

            _cloud.Input.WriteLine($"NotifyDataSetInstanceDeleted {user["SystemUserIdentifier"]} {bookmark}");
            _cloud.WaitFor("sent to 1 connection(s)");
            Assert.That(() => app.Bookmarks.Select(o => o.DataSetInstanceId), Does.Not.Contain(bookmark).After(10000, 200));
            await app.HubConnection.DisposeAsync();
        }
    }
}
