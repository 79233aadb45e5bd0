using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using CalmeMex.Android.Activities;
using CalmeMex.Common;
using CalmeMex.Common.Models;
using CalmeMex.Model.Common.Enumerations;
using NUnit.Framework;

namespace CalmeMex.Android.Tests
{
    [TestFixture]
    public class AppTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        /// <summary>
        /// An activity that keeps the intents it is asked to start
        /// </summary>
        private sealed class RecordingActivity : BookmarksActivity
        {
            public List<Intent> Started { get; } = new List<Intent>();

            public override void StartActivity(Intent intent)
            {
                Started.Add(intent);
            }
        }

        private Uri _serviceUri;
        private SessionServer _server;
        private App _app;
        private RecordingActivity _activity;

        [SetUp]
        public void SetUp()
        {
            _serviceUri = Session.ServiceUri;
            _server = new SessionServer("S-valid");
            Session.ServiceUri = _server.Uri;
            _app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            _app.Session.SystemUserIdentifier = "U-alice";
            _app.Session.UserSessionId = 41;
            _app.Session.AccountId = 3;
            _app.Session.SystemUserId = 12;
            _activity = new RecordingActivity();
        }

        [TearDown]
        public void TearDown()
        {
            Session.ServiceUri = _serviceUri;
            _server.Dispose();
        }

        private static async Task Within(Task task)
        {
            Assert.That(await Task.WhenAny(task, Task.Delay(Wait)), Is.SameAs(task), "timed out");
            await task;
        }

        [Test]
        public async Task AValidSessionIsKept()
        {
            _app.Session.SessionIdentifier = "S-valid";

            await Within(_app.AssertSessionIsValid(_activity));

            Assert.That(_server.Requests, Is.EqualTo(new[] { $"FETCH {SessionServer.SessionCheck} S-valid" }));
            Assert.That(_app.Session.SessionIdentifier, Is.EqualTo("S-valid"));
            Assert.That(_app.Session.SystemUserIdentifier, Is.EqualTo("U-alice"));
            Assert.That(_activity.Started, Is.Empty);
        }

        [Test]
        public async Task AnExpiredSessionIsClearedAndTheUserSentToTheIntermediateScreen()
        {
            _app.Session.SessionIdentifier = "S-expired";

            await Within(_app.AssertSessionIsValid(_activity));

            Assert.That(_server.Requests, Is.EqualTo(new[] { $"FETCH {SessionServer.SessionCheck} S-expired" }));
            Assert.That(_app.Session.SessionIdentifier, Is.Null);
            Assert.That(_app.Session.SystemUserIdentifier, Is.Null);
            Assert.That(_app.Session.UserSessionId, Is.Null);
            Assert.That(_app.Session.AccountId, Is.EqualTo(0));
            Assert.That(_activity.Started, Has.Count.EqualTo(1));
            Assert.That(_activity.Started[0].Component.ClassName, Is.EqualTo(typeof(IntermediateActivity).FullName));
            Assert.That(_activity.Started[0].Flags, Is.EqualTo(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        [Test]
        public async Task AUseOfABookmarkThatTheCloudRefusesChecksTheSession()
        {
            _app.Session.SessionIdentifier = "S-expired";

            await Within(_activity.UseBookmark(new Bookmark { DataSetInstanceId = 1001, Title = "Example" }, AuditAction.INFO_RETRIEVED));

            Assert.That(_server.Requests, Is.EqualTo(new[] { "POST api/v3/Audit/CreateAuditEntry S-expired", $"FETCH {SessionServer.SessionCheck} S-expired" }));
            Assert.That(_app.Session.SessionIdentifier, Is.Null);
            Assert.That(_activity.Started.Single().Component.ClassName, Is.EqualTo(typeof(IntermediateActivity).FullName));
        }

        [Test]
        public void TheAppBuildsItsBookmarkListOnItsSession()
        {
            Assert.That(_app.Bookmarks, Is.Not.Null);
            Assert.That(_app.Bookmarks.Count, Is.EqualTo(0));
            Assert.That(_app.UpdateEvents, Is.Not.Null);
            Assert.That(_app.SiteExceptions, Is.Empty);
            Assert.That(_app.HubConnection, Is.Null);
        }
    }
}
