using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.Host.Tests
{
    /// <summary>
    /// 014's ActiveDirectoryResponder, and the System.DirectoryServices.Protocols stand-in under it, against the AD stand-in
    /// (stubs/ad-slapd, started here on a free port), which the stand-ins find through their settings (DIRECTORYSERVICES_*)
    /// </summary>
    [NonParallelizable]
    public class ActiveDirectoryResponderTests
    {
        private const string Domain = "corp.calmemex.test";
        private const string Root = "DC=corp,DC=calmemex,DC=test";
        private const string AliceDn = "CN=Alice Archer,OU=Staff," + Root;

        private readonly AdStandIn _adStandIn = new AdStandIn();
        private RecordingLogger _logger;
        private ActiveDirectoryResponder _responder;

        [OneTimeSetUp]
        public void StartStandIn()
        {
            _adStandIn.Start();

            // As 005 makes it: domain name, filter base DN, security token, the organisation's private key encrypted with the token, logger
            byte[] securityToken = AesHelper.GenerateRandomAes256KeyAndIV();
            var organisation = new RsaPemProvider();
            organisation.GenerateNewKeys();
            string encryptedOrganisationPrivateKey = Convert.ToBase64String(
                AesHelper.Encrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(organisation.PrivateKeyPEM)), securityToken));
            _logger = new RecordingLogger();
            _responder = new ActiveDirectoryResponder(Domain, Root, Convert.ToBase64String(securityToken), encryptedOrganisationPrivateKey, _logger);
        }

        [OneTimeTearDown]
        public void StopStandIn()
        {
            _adStandIn.Stop();
        }

        [SetUp]
        public void ClearLog()
        {
            _logger.Lines.Clear();
            _logger.Errors.Clear();
        }

        private LoginResult Login(string username, string password) => _responder.LoginUser(username, password).Result;

        private string Log => string.Join(Environment.NewLine, _logger.Lines.Concat(_logger.Errors));

        [Test]
        public void UserLogsInByUpnSamAccountNameOrMailAndNotWithAWrongPassword()
        {
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("alice@" + Domain, "Alice-Pass1"), Log);
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("alice", "Alice-Pass1"), Log);
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("alice.archer@calmemex.test", "Alice-Pass1"), Log);

            // refused: the bind fails, and the password-change probe reports the old password wrong (not an expired one)
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("alice@" + Domain, "Wrong-Pass1"), Log);
            StringAssert.Contains("password exception", Log);
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("alice@" + Domain, ""), Log);

            Assert.AreEqual(LoginResult.OK_Authenticated, Login("alice@" + Domain, "Alice-Pass1"), "the refused logins changed nothing");
            Assert.IsEmpty(_logger.Errors);
        }

        [Test]
        public void DisabledUserIsRefusedWithTheRightPassword()
        {
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("carol@" + Domain, "Carol-Pass1"), Log);
            StringAssert.Contains("account is disabled", Log);
            Assert.IsEmpty(_logger.Errors);
        }

        [Test]
        public void UnknownUserIsRefused()
        {
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("nobody@" + Domain, "Whatever-1"), Log);
            Assert.AreEqual(ChangePasswordResult.UnableToComply_UnrecognisedOrUnsupportedCredentialsOrCredentialsNotFound,
                _responder.Unlock("nobody@" + Domain).Result);
        }

        [Test]
        public void LockedOutUserIsUnlockedAndGetsANewPassword()
        {
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("dave@" + Domain, "Dave-Pass1"), Log);
            StringAssert.Contains("locked out", Log);

            Assert.AreEqual(ChangePasswordResult.OK, _responder.Unlock("dave@" + Domain).Result, Log);
            using (var context = new PrincipalContext(ContextType.Domain, null, Root))
            using (UserPrincipal dave = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, "dave"))
            {
                Assert.IsFalse(dave.IsAccountLockedOut());
                Assert.AreEqual("0", ((DirectoryEntry)dave.GetUnderlyingObject()).Properties["lockoutTime"].Value);
            }
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("dave@" + Domain, "Dave-Pass1"), Log);

            Assert.AreEqual(ChangePasswordResult.OK, _responder.SetPassword("dave@" + Domain, "Dave-New-Pass2").Result, Log);
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("dave@" + Domain, "Dave-New-Pass2"), Log);
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("dave@" + Domain, "Dave-Pass1"), Log);
            Assert.IsEmpty(_logger.Errors);
        }

        [Test]
        public void UserChangesTheirPasswordOnlyWithTheCurrentOne()
        {
            Assert.AreNotEqual(ChangePasswordResult.OK, _responder.ChangePassword("bob@" + Domain, "Wrong-Pass1", "Bob-New-Pass2").Result, Log);
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("bob@" + Domain, "Bob-Pass1"), Log);

            Assert.AreEqual(ChangePasswordResult.OK, _responder.ChangePassword("bob@" + Domain, "Bob-Pass1", "Bob-New-Pass2").Result, Log);
            Assert.AreEqual(LoginResult.OK_Authenticated, Login("bob@" + Domain, "Bob-New-Pass2"), Log);
            Assert.AreEqual(LoginResult.Error_ResultUnknown, Login("bob@" + Domain, "Bob-Pass1"), Log);
            Assert.IsEmpty(_logger.Errors);
        }

        [Test]
        public void LdapConnectionBindsWithAGoodCredentialOnly()
        {
            // as the responder's ValidateCredentials: the domain's name as the server, a UPN, Kerberos
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(Domain), new NetworkCredential("alice@" + Domain, "Alice-Pass1", Domain), AuthType.Kerberos))
            {
                connection.Bind();
            }
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(Domain), new NetworkCredential("alice@" + Domain, "Wrong-Pass1", Domain), AuthType.Kerberos))
            {
                Assert.AreEqual(49, Assert.Throws<System.DirectoryServices.Protocols.LdapException>(() => connection.Bind()).ErrorCode);
            }
            // as 012's BindUser: no server named, a UPN
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier((string[])null, false, false), new NetworkCredential("carol@" + Domain, "Carol-Pass1")))
            {
                connection.Bind();
            }
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier((string[])null, false, false), new NetworkCredential("nobody@" + Domain, "Whatever-1")))
            {
                Assert.AreEqual(49, Assert.Throws<System.DirectoryServices.Protocols.LdapException>(() => connection.Bind()).ErrorCode);
            }
            // as 005's ValidateCanLoginToDomain: the service's own account
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(Domain)))
            {
                connection.Bind();
            }
        }

        [Test]
        public void ChangeNotificationSendsOnlyWhatChangesAfterIt()
        {
            var changed = new List<SearchResultEntry>();
            var arrived = new ManualResetEventSlim();
            using (var connection = new LdapConnection(new LdapDirectoryIdentifier(Domain)))
            {
                connection.Bind();
                // as 001's ChangeMonitor
                var request = new SearchRequest(Root, "(objectClass=*)", System.DirectoryServices.Protocols.SearchScope.Subtree);
                request.Controls.Add(new DirectoryNotificationControl());
                IAsyncResult result = null;
                result = connection.BeginSendRequest(request, TimeSpan.FromMinutes(40), PartialResultProcessing.ReturnPartialResultsAndNotifyCallback, r =>
                {
                    lock (changed)
                        changed.AddRange(connection.GetPartialResults(r).Cast<SearchResultEntry>());
                    arrived.Set();
                }, request);
                Thread.Sleep(1000);
                lock (changed)
                    Assert.IsEmpty(changed, "what was there before");

                using (var context = new PrincipalContext(ContextType.Domain, null, Root))
                using (UserPrincipal alice = UserPrincipal.FindByIdentity(context, IdentityType.DistinguishedName, AliceDn))
                    alice.UnlockAccount();

                Assert.IsTrue(arrived.Wait(10000), "no notification");
                lock (changed)
                {
                    SearchResultEntry entry = changed.Single();
                    Assert.AreEqual(AliceDn, entry.DistinguishedName);
                    var attributes = entry.Attributes.Values.Cast<DirectoryAttribute>().ToDictionary(a => a.Name, StringComparer.OrdinalIgnoreCase);
                    Assert.AreEqual("0", attributes["lockoutTime"][0]);
                    Assert.AreEqual(new Guid("d79cac02-f960-56fe-b8f6-69db16a96e94"), new Guid((byte[])attributes["objectGUID"].Cast<object>().Single()));
                }

                connection.Abort(result);
                Assert.IsTrue(result.IsCompleted);
                Assert.Throws<ArgumentException>(() => connection.Abort(result));
            }
        }

        private class RecordingLogger : ILogger
        {
            public readonly List<string> Lines = new List<string>();
            public readonly List<string> Errors = new List<string>();

            public void Trace(string message) => Lines.Add(message);
            public void Debug(string message) => Lines.Add(message);
            public void Info(string message) => Lines.Add(message);
            public void Warn(string message) => Lines.Add(message);
            public void Error(string message) => Errors.Add(message);
            public void Error(Exception exception) => Errors.Add(exception.ToString());
            public void Error(Exception exception, string message) => Errors.Add(message + " " + exception);
            public void Error(Exception exception, LoggerMessageCode messageCode) => Errors.Add(exception.ToString());
            public void Error(Exception exception, LoggerMessageCode messageCode, string message) => Errors.Add(message + " " + exception);
            public void Info(Exception exception, string message) => Lines.Add(message);
            public void Debug(Exception exception, string message) => Lines.Add(message);
        }
    }
}
