using System;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Text;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Crypto;
using CloudStandIn.Hubs;
using NUnit.Framework;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The cloud's requests, typed on the cloud stand-in's console, reach the service's faceplate (started by the service) over the
    /// stand-in's WebAppHub, and its responders answer them against the AD stand-in
    /// </summary>
    [NonParallelizable]
    public class WebAppHubTests
    {
        private readonly Service _service = new Service();

        [OneTimeSetUp]
        public void StartServiceAgainstTheHub()
        {
            Cloud.Clear();
            Cloud.RefuseBatches = false;
            StopBatchProcessor();
            var organisation = new RsaPemProvider();
            organisation.GenerateNewKeys();
            Cloud.Metadata["EncryptedAccountPrivateKeyPem"] = AesHelper.EncryptToBase64(
                Convert.ToBase64String(Encoding.UTF8.GetBytes(organisation.PrivateKeyPEM)), Convert.FromBase64String(SecurityToken));
            string hubUrl = $"http://127.0.0.1:{CloudStandIn.FreePort()}/";
            Hubs.Start(hubUrl);
            Settings.Default["MessagingHub"] = hubUrl;
            OwinWebServicesKeepAliveJob.FacePlate = null;

            _service.Start();

            CloudStandIn.Wait(() => Hubs.Command("Connectors").Contains(ServiceContext.Current.AdcIdentifier.ToString()), 60, "the faceplate to connect");
            StringAssert.Contains("SupportedFeatures=FullSync,Encryption", Hubs.Command("Connectors"));
            Cloud.WaitFor("/api/v3/ad/FullSyncEnd"); // the sync at start
            CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullAdSync, 10, "the sync at start to end");
        }

        [OneTimeTearDown]
        public void StopService()
        {
            _service.Stop();
            OwinWebServicesKeepAliveJob.FacePlate = null;
            Hubs.Stop();
            Settings.Default["MessagingHub"] = Cloud.Url;
            Cloud.Metadata.Remove("EncryptedAccountPrivateKeyPem");
        }

        [Test]
        public void LoginUserIsAnsweredByTheDirectory()
        {
            Assert.AreEqual($"LoginUser: {LoginResult.OK_Authenticated} ({(int)LoginResult.OK_Authenticated})", Hubs.Command("LoginUser alice@corp.calmemex.test Alice-Pass1"));
            Assert.AreEqual($"LoginUser: {LoginResult.Error_ResultUnknown} ({(int)LoginResult.Error_ResultUnknown})", Hubs.Command("LoginUser alice@corp.calmemex.test Wrong-Pass1"));
        }

        [Test]
        public void ChangePasswordChangesItInTheDirectory()
        {
            Assert.AreEqual($"ChangePassword: {ChangePasswordResult.OK} ({(int)ChangePasswordResult.OK})", Hubs.Command("changepassword bob@corp.calmemex.test Bob-Pass1 Bob-Hub-Pass2"));

            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(Domain), new NetworkCredential("bob@" + Domain, "Bob-Hub-Pass2", Domain), AuthType.Kerberos))
                connection.Bind();
        }

        [Test]
        public void StartFullSyncStartsASync()
        {
            Cloud.Clear();
            StringAssert.StartsWith($"StartFullSync: \"{DateTime.UtcNow:yyyy-MM-dd}", Hubs.Command($"StartFullSync {AccountDirectoryId}"));
            Cloud.WaitFor("/api/v3/ad/FullSyncStart");
            Cloud.WaitFor("/api/v3/ad/FullSyncEnd");
            CloudStandIn.Wait(() => !ServiceContext.Current.PerformingFullAdSync, 10, "the sync to end");
        }
    }
}
