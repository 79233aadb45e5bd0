using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using CalmeMex.BookmarksList;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The background (024), logged in manually against the cloud stand-in (started as the README says with its hubs), joins the
    /// UserMessagingHub; a bookmark update typed on the stand-in's console reaches its vault (009), which fetches the bookmark again and
    /// decrypts it
    /// </summary>
    [TestFixture]
    public class UserMessagingHubTests
    {
        [Test]
        public void ABookmarkUpdatePushedToTheUserIsFetchedAndDecrypted()
        {
            using (var cloud = new CloudStandInProcess())
            using (var background = new BhoBackground((name, argument) => { }, (page, foreground) => { }, null))
            {
                JToken user = cloud.User, session = cloud.Session, bookmark = cloud.Bookmark;
                cloud.LogIn(background);
                StringAssert.Contains($"UserSessionId={session["UserSessionId"]}", cloud.WaitFor($"UserMessagingHub: connected"));

                // another of the user's programs changes the bookmark's password: its instance, the password encrypted with its key, posted back
                var request = new JObject { ["SessionIdentifier"] = session["SessionIdentifier"], ["Payload"] = new JObject { ["DataSetInstanceId"] = bookmark["DataSetInstanceId"] } };
                var instance = (JObject)JObject.Parse(new WebClient().UploadString(cloud.Url + "/api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", request.ToString()))["Payload"];
                instance["DataElementInstances"].First(e => (int)e["DataElementId"] == 103)["Value"] =
                    Convert.ToBase64String(new EncryptionMethods().Encrypt("Example-Pass2", Convert.FromBase64String((string)bookmark["Key"])));
                request["Payload"] = instance;
                new WebClient().UploadString(cloud.Url + "/api/v3/DataSetInstance/UpdateDataSetInstance", request.ToString());

                cloud.Input.WriteLine($"ObjNotifyDataSetInstanceUpdatedOrRoleAdded {user["SystemUserIdentifier"]} {{\"Parameters\":{{\"DataSetInstanceId\":{bookmark["DataSetInstanceId"]}}}}}");
                cloud.WaitFor("sent to 1 connection(s)");
                cloud.WaitFor("GetEncryptingPartyDataSetInstance");
                Assert.That(() => JsonConvert.DeserializeObject<List<BookmarkDataModel>>(
                        background.HandleMessage("bho-1", "RefreshBookmarks", (string)bookmark["URL"]).Item2.SerializedData).Single().Password,
                    Is.EqualTo("Example-Pass2").After(10000, 200));
            }
        }
    }
}
