using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using CalmeMex.Android.Activities;
using CalmeMex.Common.Models;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.Android.Tests
{
    [TestFixture]
    public class BookmarksAdapterTests
    {
        private BookmarksActivity _activity;
        private BookmarksAdapter _adapter;

        private static Bookmark Bookmark(string title, string url = null, string username = "alice") =>
            new Bookmark { Title = title, URL = url, Username = username };

        [SetUp]
        public void SetUp()
        {
            _activity = new BookmarksActivity();
            _adapter = new BookmarksAdapter(_activity, new List<Bookmark>
            {
                Bookmark("Amazon"), Bookmark("Apple"), Bookmark("Bank"), Bookmark("Mail"), Bookmark("Mobile"), Bookmark("Zoo"),
            });
        }

        [Test]
        public void SectionsAreTheFirstLettersInTheListsOrder()
        {
            Assert.That(_adapter.GetSections().Select(o => o.ToString()), Is.EqualTo(new[] { "A", "B", "M", "Z" }));
        }

        [Test]
        public void EachSectionStartsAtItsFirstBookmark()
        {
            Assert.That(Enumerable.Range(0, 4).Select(_adapter.GetPositionForSection), Is.EqualTo(new[] { 0, 2, 3, 5 }));
        }

        [Test]
        public void EachPositionIsInTheSectionOfItsLetter()
        {
            Assert.That(Enumerable.Range(0, 6).Select(_adapter.GetSectionForPosition), Is.EqualTo(new[] { 0, 0, 1, 2, 2, 3 }));
        }

        [Test]
        public void ABookmarkWithoutTitleIsIndexedUnderItsHost()
        {
            _adapter.Items = new List<Bookmark> { Bookmark(null, "https://www.github.example/login"), Bookmark("Ledger") };

            Assert.That(_adapter.GetSections().Select(o => o.ToString()), Is.EqualTo(new[] { "g", "L" }));
            Assert.That(_adapter.Count, Is.EqualTo(2));
            Assert.That(_adapter[0].DisplayName, Is.EqualTo("github.example"));
        }

        [Test]
        public void ARowShowsTheBookmark()
        {
            var saml = Bookmark("Sso Portal", "https://sso.example/");
            saml.IsSaml = true;
            var locked = Bookmark("Vault Entry", username: "bob");
            locked.LockedBy = BookmarkLockMethod.BookmarkPassword;
            locked.BackgroundColour = "#102030";
            _adapter.Items = new List<Bookmark> { saml, locked };

            View row = _adapter.GetView(0, null, null);
            Assert.That(row.FindViewById<TextView>(Resource.Id.TitleText).Text, Is.EqualTo("Sso Portal"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.SubtitleText).Text, Is.EqualTo("alice"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.BadgeText).Text, Is.EqualTo("SP"));
            Assert.That(row.FindViewById<Button>(Resource.Id.InfoButton).Enabled, Is.False, "no user information for SAML bookmarks");
            Assert.That(row.FindViewById<Button>(Resource.Id.InfoButton).Visibility, Is.EqualTo(ViewStates.Invisible));
            // no image is loaded here, so the favicon stays hidden and the badge shows
            Assert.That(row.FindViewById<ImageView>(Resource.Id.FaviconView).Visibility, Is.EqualTo(ViewStates.Gone));
            Assert.That(row.FindViewById<TextView>(Resource.Id.BadgeText).Visibility, Is.EqualTo(ViewStates.Visible));

            View reused = _adapter.GetView(1, row, null);
            Assert.That(reused, Is.SameAs(row));
            Assert.That(row.FindViewById<TextView>(Resource.Id.TitleText).Text, Is.EqualTo("Vault Entry"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.SubtitleText).Text, Is.EqualTo("(locked)"));
            Assert.That(row.FindViewById<TextView>(Resource.Id.BadgeText).Text, Is.EqualTo("VE"));
            Assert.That(row.FindViewById<Button>(Resource.Id.InfoButton).Enabled, Is.True);
            Assert.That(row.FindViewById<Button>(Resource.Id.InfoButton).Visibility, Is.EqualTo(ViewStates.Visible));
        }

        [Test]
        public async Task ClickingARowCopiesItsPasswordAndItsInfoButtonAuditsItsUse()
        {
            using (var cloud = new CloudStandInProcess())
            {
                JToken bookmark = cloud.User["Bookmarks"][0];
                int id = (int)bookmark["DataSetInstanceId"];
                App app = await cloud.LogIn();
                var adapter = new BookmarksAdapter(_activity, app.Bookmarks.ToList());
                int position = adapter.Items.IndexOf(adapter.Items.Single(o => o.DataSetInstanceId == id));
                int other = adapter.Items.IndexOf(adapter.Items.First(o => o.DataSetInstanceId != id));
                // another position's row reused for the bookmark
                View row = adapter.GetView(position, adapter.GetView(other, null, null), null);

                Assert.That(row.PerformClick(), Is.True);
                StringAssert.EndsWith($"ok: audit entry 117 (PASSWORD_COPIED) on DataSetInstance {id}", cloud.WaitFor("/api/v3/Audit/CreateAuditEntry"));
                var clipboard = (ClipboardManager)_activity.GetSystemService(Context.ClipboardService);
                Assert.That(clipboard.PrimaryClip.GetItemAt(0).Text, Is.EqualTo((string)bookmark["Password"]));

                Assert.That(row.FindViewById<Button>(Resource.Id.InfoButton).PerformClick(), Is.True);
                StringAssert.EndsWith($"ok: audit entry 118 (INFO_RETRIEVED) on DataSetInstance {id}", cloud.WaitFor("/api/v3/Audit/CreateAuditEntry"));
            }
        }

        [Test]
        public void AnUnknownBackgroundColourFailsTheRowAsOnAndroid()
        {
            var bookmark = Bookmark("Mail");
            bookmark.BackgroundColour = "not-a-colour";
            _adapter.Items = new List<Bookmark> { bookmark };

            Assert.That(() => _adapter.GetView(0, null, null), Throws.ArgumentException);
        }
    }
}
