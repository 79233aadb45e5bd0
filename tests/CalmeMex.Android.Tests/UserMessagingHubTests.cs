using System.Linq;
using System.Threading.Tasks;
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

        [SetUp]
        public void SetUp()
        {
            _cloud = new CloudStandInProcess();
        }

        [TearDown]
        public void TearDown()
        {
            _cloud.Dispose();
        }

        [Test]
        public async Task ABookmarkDeletedOnTheHubLeavesTheAppsBookmarks()
        {
            JToken user = _cloud.User, session = _cloud.Session;
            int bookmark = (int)user["Bookmarks"][0]["DataSetInstanceId"];
            App app = await _cloud.LogIn();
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
