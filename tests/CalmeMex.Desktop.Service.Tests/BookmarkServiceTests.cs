using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.Crypto;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using NUnit.Framework;

namespace CalmeMex.Desktop.Service.Tests
{
    public class BookmarkServiceTests
    {
        private string _userName;

        [SetUp]
        public void NameTheUser()
        {
            _userName = "nunit-" + Guid.NewGuid().ToString("N");
        }

        [TearDown]
        public void RemoveTheUsersCache()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalmeMex");
            foreach (var file in new[] { _userName + ".dtc", _userName + ".dtc.bak" })
                File.Delete(Path.Combine(folder, file));
        }

        [Test]
        public async Task TestProviderFillsTheService()
        {
            var userContext = NewUserContext(online: true);
            var service = new BookmarkService(userContext, "TestBookmarkProvider", false);

            await service.LoadUserDataAsync(userContext, false);

            Assert.IsTrue(service.HasProvider);
            Assert.IsTrue(service.UserDataCache.IsValid);
            Assert.IsFalse(service.UserDataCache.IsOfflineCache);
            Assert.AreEqual("Updated from server.", service.UserDataCache.MessageToUser);
            Assert.AreEqual(9, service.AllBookmarks.Count);
            Assert.AreEqual(2, service.AllGroupedCredentials.Count);
            CollectionAssert.AreEquivalent(new[] { 3, 4, 5, 7, 10, 21, 100 }, service.AllTemplates.Select(t => t.DataSetInstanceTemplateId));

            var twitter = service.AllBookmarks.Single(b => b.DataSetInstanceId == 623);
            Assert.AreEqual("Twitter", twitter.Title);
            Assert.AreEqual("myTwit", twitter.UserName);
            Assert.AreEqual("password", twitter.Password);
            Assert.AreEqual("Web App", service.GetSystemWebBookmarkTemplate().ApplicationName);
            Assert.AreEqual(100, twitter.ApplicationTemplate.DataSetInstanceTemplateId);
            Assert.IsTrue(service.AllBookmarks.All(b => b.ApplicationTemplate != null && b.EncryptionHelper != null));
        }

        [Test]
        public async Task OfflineUserGetsTheCachedData()
        {
            var online = NewUserContext(online: true);
            await new BookmarkService(online, "TestBookmarkProvider", true).LoadUserDataAsync(online, true);

            var service = await LoadOfflineAsync(online);

            Assert.IsTrue(service.UserDataCache.IsValid);
            Assert.IsTrue(service.UserDataCache.IsOfflineCache);
            Assert.IsTrue(service.UserDataCache.IsReadOnly);
            Assert.AreEqual("Using offline cache in read only mode", service.UserDataCache.MessageToUser);
            Assert.AreEqual(9, service.AllBookmarks.Count);
            Assert.AreEqual(7, service.AllTemplates.Count);
            var demo = service.AllBookmarks.Single(b => b.DataSetInstanceId == 100);
            Assert.AreEqual("Demo App 1", demo.Title);
            Assert.AreEqual(5, demo.ApplicationTemplate.DataSetInstanceTemplateId);
        }

        [Test]
        public async Task OfflineUserWithoutCacheIsTold()
        {
            var offline = NewUserContext(online: false);
            var service = new BookmarkService(offline, "TestBookmarkProvider", false);

            await service.LoadUserDataAsync(offline, false);

            Assert.IsFalse(service.UserDataCache.IsValid);
            Assert.AreEqual("Offline data will be created the next time you connect.", service.UserDataCache.MessageToUser);
            Assert.AreEqual(0, service.AllBookmarks.Count);
        }

        [Test]
        public async Task DeletedBookmarkLeavesTheService()
        {
            var userContext = NewUserContext(online: true);
            var service = new BookmarkService(userContext, "TestBookmarkProvider", false);
            await service.LoadUserDataAsync(userContext, false);

            await service.DeleteBookmarkAsync(service.AllBookmarks.Single(b => b.DataSetInstanceId == 102));

            Assert.AreEqual(8, service.AllBookmarks.Count);
            Assert.IsFalse(service.AllBookmarks.Any(b => b.DataSetInstanceId == 102));
        }

        [Test]
        public async Task FailedLoadWithoutThePassPhraseKeepsTheOfflineCache()
        {
            var online = NewUserContext(online: true);
            await new BookmarkService(online, "TestBookmarkProvider", true).LoadUserDataAsync(online, true);

            var withoutPassPhrase = NewUserContext(online: true);
            withoutPassPhrase.PassPhraseText = null;
            var failed = new BookmarkService(withoutPassPhrase, "TestBookmarkProvider", true);
            await failed.LoadUserDataAsync(withoutPassPhrase, true);
            Assert.IsFalse(failed.UserDataCache.IsValid);

            var service = await LoadOfflineAsync(online);

            Assert.IsTrue(service.UserDataCache.IsOfflineCache);
            Assert.AreEqual(9, service.AllBookmarks.Count);
        }

        private async Task<BookmarkService> LoadOfflineAsync(DesktopUserContext online)
        {
            var offline = NewUserContext(online: false);
            offline.PassPhraseText = online.PassPhraseText;
            offline.PassPhraseSaltBase64 = online.PassPhraseSaltBase64;
            offline.PartySaltBase64 = online.PartySaltBase64;
            var service = new BookmarkService(offline, "TestBookmarkProvider", true);
            await service.LoadUserDataAsync(offline, true);
            return service;
        }

        private DesktopUserContext NewUserContext(bool online)
        {
            return new DesktopUserContext
            {
                LoginResult = new LoginResult3
                {
                    Successful = true,
                    HasWebConnectivity = online,
                    UserName = _userName,
                    User = new PersonModel()
                },
                PassPhraseText = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(64)),
                PassPhraseSaltBase64 = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16)),
                PartySaltBase64 = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16)),
                PersonAesKeyBase64 = AesHelper.GenerateRandomAes256KeyAndIvBase64()
            };
        }
    }
}
