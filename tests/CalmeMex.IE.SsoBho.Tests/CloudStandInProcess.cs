using System;
using System.Linq;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Logging;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// The cloud stand-in on free ports (its hubs on a second one), with the background's settings pointed at it, and the background's
    /// manual login as the web app's page does it: AuthenticatePlugin with the data file's first session, then PersonKeyReady with its
    /// user's person key's key
    /// </summary>
    internal sealed partial class CloudStandInProcess
    {
        public CloudStandInProcess() : this($"http://127.0.0.1:{LoopbackServer.FreePort()}", $"http://127.0.0.1:{LoopbackServer.FreePort()}")
        {
            Bookmark = User["Bookmarks"][0];
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            Settings.Default[nameof(Settings.WebAppUrl)] = Url;
            Settings.Default[nameof(Settings.MessagingHubUrl)] = HubUrl;
        }

        public JToken Bookmark { get; }

        /// <summary>What the web app's page sends with AuthenticatePlugin: the data file's first session and a secure cache entry</summary>
        public string Page(string secureCacheUuid) => new JObject
        {
            ["SessionIdentifier"] = Session["SessionIdentifier"], ["UserSessionId"] = Session["UserSessionId"], ["SystemUserIdentifier"] = User["SystemUserIdentifier"],
            ["SecureCacheUuid"] = secureCacheUuid, ["AuthenticationUrl"] = Url + "/Login"
        }.ToString();

        public void LogIn(BhoBackground background)
        {
            string page = Page(((JObject)Data["SecureCache"]).Properties().First().Name);
            Assert.That(background.HandleMessage("bho-1", "AuthenticatePlugin", page).Item2, Is.Not.Null, "no authentication data");
            background.HandleMessage("bho-1", "PersonKeyReady", (string)User["PersonKeyKey"]);
            Assert.That(background.LoggedIn, "not logged in");
        }
    }
}
