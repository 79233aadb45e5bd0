using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The background (024) against the cloud stand-in, logged in manually as the web app's page does it
    /// </summary>
    [TestFixture]
    public class CloudLoginTests
    {
        [Test]
        public void AManualLoginFindsTheDataFilesWebBookmarkForItsUrlAfterAnUnknownSecureCacheEntryGaveNoLogin()
        {
            using (var cloud = new CloudStandInProcess())
            using (var background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null))
            {
                Assert.That(background.HandleMessage("bho-1", "AuthenticatePlugin", cloud.Page(Guid.NewGuid().ToString())).Item2, Is.Null);
                cloud.LogIn(background);

                string found = background.HandleMessage("bho-1", "RefreshBookmarks", (string)cloud.Bookmark["URL"]).Item2.SerializedData;
                var bookmarks = JsonConvert.DeserializeObject<List<BookmarkDataModel>>(found);
                Assert.That(bookmarks.Select(b => (b.DataSetInstanceId, b.Title, b.Username, b.Password)),
                    Is.EqualTo(new[] { ((int)cloud.Bookmark["DataSetInstanceId"], (string)cloud.Bookmark["Title"], (string)cloud.Bookmark["Username"], (string)cloud.Bookmark["Password"]) }));
            }
        }

        [Test]
        public void AMultiStepLoginOnANewSiteOffersABookmarkWithTheUsernameStepsUsername()
        {
            using (var cloud = new CloudStandInProcess())
            using (var background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null))
            {
                cloud.LogIn(background);
                background.Settings.SsoPwdVault = 1;
                background.Settings.EnableFormFinder = 1;

                var usernameStep = new BookmarkDataModel { URL = "https://shop.example.org/login", Username = "bob", FormType = "Login", FormSubType = "MultiStepLoginUsernamePart" };
                var passwordStep = new BookmarkDataModel { URL = "https://shop.example.org/password", Password = "Shop-Pass1", FormType = "Login", FormSubType = "MultiStepLoginPasswordPart" };
                Assert.That(background.HandleMessage("bho-1", "CredentialsCaptured", JsonConvert.SerializeObject(usernameStep)).Item2, Is.Null);
                var offered = background.HandleMessage("bho-1", "CredentialsCaptured", JsonConvert.SerializeObject(passwordStep)).Item2;

                Assert.That(offered, Is.Not.Null, "no bookmark offered");
                var bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(offered.SerializedData);
                Assert.That((bookmark.Action, bookmark.Username, bookmark.Password), Is.EqualTo(("Create", "bob", "Shop-Pass1")));
            }
        }

        [Test]
        public void AManualLoginWhileLoggedInOnceTheCloudIsGoneLogsOutAndReturns()
        {
            BhoBackground background;
            string manualLogin;
            using (var cloud = new CloudStandInProcess())
            {
                background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null);
                cloud.LogIn(background);
                manualLogin = cloud.Page(Guid.NewGuid().ToString());
            }

            using (background)
            {
                var authenticating = Task.Run(() => background.HandleMessage("bho-1", "AuthenticatePlugin", manualLogin));

                Assert.That(Task.WhenAny(authenticating, Task.Delay(TimeSpan.FromSeconds(30))).Result, Is.SameAs(authenticating), "AuthenticatePlugin did not return");
                Assert.That(background.LoggedIn, Is.False);
            }
        }
    }
}
