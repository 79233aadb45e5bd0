using System;
using System.Threading.Tasks;
using Android.Runtime;
using CalmeMex.Android;
using CalmeMex.BookmarksList;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using CommonSession = CalmeMex.Common.Session;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// The cloud stand-in on free ports (its hubs on a second one), with Session.ServiceUri and Session.MessagingHubUri at it until it is
    /// disposed, and App logged in as the data file's first session and user, her vault decrypted with her person key's key
    /// </summary>
    internal sealed partial class CloudStandInProcess
    {
        private readonly Uri _serviceUri = CommonSession.ServiceUri, _messagingHubUri = CommonSession.MessagingHubUri;

        public CloudStandInProcess() : this($"http://127.0.0.1:{LoopbackServer.FreePort()}", $"http://127.0.0.1:{LoopbackServer.FreePort()}")
        {
            CommonSession.ServiceUri = new Uri(Url + "/");
            CommonSession.MessagingHubUri = new Uri(HubUrl + "/");
        }

        partial void Disposed() => (CommonSession.ServiceUri, CommonSession.MessagingHubUri) = (_serviceUri, _messagingHubUri);

        public async Task<App> LogIn()
        {
            JToken account = Data["Account"];
            var app = new App(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.Session.SessionIdentifier = (string)Session["SessionIdentifier"];
            app.Session.SystemUserIdentifier = (string)User["SystemUserIdentifier"];
            app.Session.UserSessionId = (int)Session["UserSessionId"];
            Assert.That(await app.Bookmarks.Initialise(new IdentificationBundle((int)account["AccountId"], null, 3, (int)account["OrganisationPartyId"], null, null,
                (int)User["PartyId"], (string)User["UserName"], app.Session.SessionIdentifier, app.Session.SystemUserIdentifier, app.Session.UserSessionId),
                Convert.FromBase64String((string)User["PersonKeyKey"])), "the vault was not decrypted");
            return app;
        }
    }
}
