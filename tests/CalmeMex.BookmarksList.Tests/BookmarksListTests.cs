using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using NUnit.Framework;

namespace CalmeMex.BookmarksList.Tests
{
    [TestFixture]
    public class BookmarksListTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private TestVault _vault;
        private TestUpdateEvents _events;
        private AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel> _bookmarks;

        [SetUp]
        public void SetUp()
        {
            _vault = new TestVault();
            _vault.Bookmark(2, "Mail", "alice", "mail-secret");
            _vault.Bookmark(3, "Bank", "alice.b", "bank-secret");
            _vault.Bookmark(4, "Ledger", "ALICE", "ledger-secret", desktop: true);
            _events = new TestUpdateEvents();
            _bookmarks = new AllBookmarksList<DesktopBookmarkModel, WebBookmarkModel>(new ApiClient2(_vault.Server.Uri, false), new EncryptionMethods(), _events, new NullLogger());
        }

        [TearDown]
        public void TearDown()
        {
            _vault.Dispose();
        }

        private static async Task<T> Within<T>(Task<T> task)
        {
            Assert.That(await Task.WhenAny(task, Task.Delay(Wait)), Is.SameAs(task), "timed out");
            return await task;
        }

        /// <summary>
        /// The next collection change of the list
        /// </summary>
        private Task<NotifyCollectionChangedEventArgs> NextCollectionChange()
        {
            var changed = new TaskCompletionSource<NotifyCollectionChangedEventArgs>();
            NotifyCollectionChangedEventHandler handler = null;
            handler = (s, e) =>
            {
                _bookmarks.CollectionChanged -= handler;
                changed.TrySetResult(e);
            };
            _bookmarks.CollectionChanged += handler;
            return changed.Task;
        }

        [Test]
        public async Task InitialisedWithThePersonKeysKeyItDecryptsTheBookmarks()
        {
            var readyChanges = new List<bool>();
            _bookmarks.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(_bookmarks.Ready)) readyChanges.Add(_bookmarks.Ready); };

            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);

            Assert.That(_bookmarks.Ready, Is.True);
            Assert.That(_bookmarks.ReadinessReason, Is.Null);
            Assert.That(readyChanges, Is.EqualTo(new[] { true }));
            Assert.That(_bookmarks.Count, Is.EqualTo(3));

            var mail = _bookmarks.WebBookmarks().Single(o => o.DataSetInstanceId == 2);
            Assert.That(mail.Title, Is.EqualTo("Mail"));
            Assert.That(mail.URL, Is.EqualTo("https://mail.example/"));
            Assert.That(mail.Username, Is.EqualTo("alice"));
            Assert.That(mail.Password, Is.EqualTo("mail-secret"));
            Assert.That(mail.IsDecrypted, Is.True);
            Assert.That(mail.OwnedByUser, Is.True);
            Assert.That(mail.Permissions, Is.EqualTo(2047));
            Assert.That(mail.LockedBy, Is.EqualTo(BookmarkLockMethod.None));
            Assert.That(_bookmarks.WebBookmarks().Single(o => o.DataSetInstanceId == 3).Password, Is.EqualTo("bank-secret"));
        }

        [Test]
        public async Task DesktopBookmarksPicksTheDesktopOnes()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);

            var desktop = _bookmarks.DesktopBookmarks().ToList();

            Assert.That(desktop.Select(o => o.DataSetInstanceId), Is.EqualTo(new[] { 4 }));
            Assert.That(desktop[0].Title, Is.EqualTo("Ledger"));
            Assert.That(desktop[0].Username, Is.EqualTo("ALICE"));
            Assert.That(desktop[0].Password, Is.EqualTo("ledger-secret"));
            Assert.That(_bookmarks.WebBookmarks().Select(o => o.DataSetInstanceId).OrderBy(o => o), Is.EqualTo(new[] { 2, 3 }));
        }

        [Test]
        public async Task InitialisedWithThePassphraseItDecryptsTheBookmarks()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), TestVault.Passphrase)), Is.True);

            Assert.That(_bookmarks.Ready, Is.True);
            Assert.That(_bookmarks.Single(o => o.DataSetInstanceId == 3).Password, Is.EqualTo("bank-secret"));
        }

        [Test]
        public async Task AWrongPassphraseLeavesItNotReadyForDecrypting()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), "not the passphrase")), Is.False);

            Assert.That(_bookmarks.Ready, Is.False);
            Assert.That(_bookmarks.ReadinessReason, Is.EqualTo(AbstractBookmarksList<DesktopBookmarkModel, WebBookmarkModel>.Reason.Decrypting));
            Assert.That(_bookmarks.Count, Is.EqualTo(0));
        }

        [Test]
        public async Task ClearEmptiesTheList()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);
            var change = NextCollectionChange();

            _bookmarks.Clear();

            Assert.That((await Within(change)).Action, Is.EqualTo(NotifyCollectionChangedAction.Reset));
            Assert.That(_bookmarks.Count, Is.EqualTo(0));
            Assert.That(_bookmarks.Ready, Is.False);
        }

        [Test]
        public async Task AnAccessPolicyUnlocksAndLocksABookmark()
        {
            _vault.Bookmark(5, "Payroll", "alice.p", "payroll-secret", accountAppAccessPolicyId: 77, locked: true);
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);

            IBookmarkModel payroll = _bookmarks.Single(o => o.DataSetInstanceId == 5);
            Assert.That(payroll.LockedBy, Is.EqualTo(BookmarkLockMethod.AccessPolicy));
            Assert.That(payroll.Username, Is.EqualTo("alice.p"));
            Assert.That(payroll.Password, Is.Null);

            // The user unlocks the app in the browser: the server hands out the instance whole and notifies the list
            _vault.Bookmark(5, "Payroll", "alice.p", "payroll-secret", accountAppAccessPolicyId: 77);
            var unlocked = new TaskCompletionSource<ItemsUnlockedEventArgs>();
            _bookmarks.ItemsUnlocked += (s, e) => unlocked.TrySetResult(e);

            _events.PolicyUnlocked(77);

            ItemsUnlockedEventArgs args = await Within(unlocked.Task);
            Assert.That(args.AccountAppAccessPolicyId, Is.EqualTo(77));
            Assert.That(args.UnlockedItems.Select(o => o.DataSetInstanceId), Is.EqualTo(new[] { 5 }));
            payroll = _bookmarks.Single(o => o.DataSetInstanceId == 5);
            Assert.That(payroll.LockedBy, Is.EqualTo(BookmarkLockMethod.None));
            Assert.That(payroll.Password, Is.EqualTo("payroll-secret"));

            // Used once, it is locked again
            var change = NextCollectionChange();
            _bookmarks.LockBookmarkOrWorkgroup(77);

            Assert.That((await Within(change)).Action, Is.EqualTo(NotifyCollectionChangedAction.Replace));
            payroll = _bookmarks.Single(o => o.DataSetInstanceId == 5);
            Assert.That(payroll.LockedBy, Is.EqualTo(BookmarkLockMethod.AccessPolicy));
            Assert.That(payroll.Password, Is.Null);
            Assert.That(_bookmarks.Single(o => o.DataSetInstanceId == 2).LockedBy, Is.EqualTo(BookmarkLockMethod.None));
        }

        [Test]
        public async Task ALiveUpdateAddsABookmark()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);
            _vault.Bookmark(6, "Wiki", "alice.w", "wiki-secret");
            var change = NextCollectionChange();

            _events.UpdatedOrRoleAdded(6, TestVault.PartyId);

            NotifyCollectionChangedEventArgs args = await Within(change);
            Assert.That(args.Action, Is.EqualTo(NotifyCollectionChangedAction.Add));
            Assert.That(((IBookmarkModel)args.NewItems[0]).DataSetInstanceId, Is.EqualTo(6));
            Assert.That(_bookmarks.Count, Is.EqualTo(4));
            Assert.That(_bookmarks.Single(o => o.DataSetInstanceId == 6).Password, Is.EqualTo("wiki-secret"));
        }

        [Test]
        public async Task ALiveUpdateUpdatesABookmark()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);
            IBookmarkModel before = _bookmarks.Single(o => o.DataSetInstanceId == 2);
            int index = _bookmarks.IndexOf(before);
            _vault.Bookmark(2, "Webmail", "alice", "new-mail-secret");
            var change = NextCollectionChange();

            _events.UpdatedOrRoleAdded(2, null);

            NotifyCollectionChangedEventArgs args = await Within(change);
            Assert.That(args.Action, Is.EqualTo(NotifyCollectionChangedAction.Replace));
            Assert.That(_bookmarks.Count, Is.EqualTo(3));
            IBookmarkModel after = _bookmarks[index];
            Assert.That(after.DataSetInstanceId, Is.EqualTo(2));
            Assert.That(after.Title, Is.EqualTo("Webmail"));
            Assert.That(after.Password, Is.EqualTo("new-mail-secret"));
        }

        [Test]
        public async Task ALiveUpdateRemovesADeletedBookmark()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);
            var change = NextCollectionChange();

            _events.Deleted(3);

            NotifyCollectionChangedEventArgs args = await Within(change);
            Assert.That(args.Action, Is.EqualTo(NotifyCollectionChangedAction.Remove));
            Assert.That(((IBookmarkModel)args.OldItems[0]).DataSetInstanceId, Is.EqualTo(3));
            Assert.That(_bookmarks.Select(o => o.DataSetInstanceId).OrderBy(o => o), Is.EqualTo(new[] { 2, 4 }));
        }

        [Test]
        public async Task ALiveUpdateRemovesABookmarkWhoseRoleWasRemoved()
        {
            Assert.That(await Within(_bookmarks.Initialise(_vault.Bundle(), _vault.PersonKeyKey)), Is.True);
            var change = NextCollectionChange();

            _events.RoleRemoved(1002);

            Assert.That((await Within(change)).Action, Is.EqualTo(NotifyCollectionChangedAction.Remove));
            Assert.That(_bookmarks.Select(o => o.DataSetInstanceId).OrderBy(o => o), Is.EqualTo(new[] { 3, 4 }));
        }
    }
}
