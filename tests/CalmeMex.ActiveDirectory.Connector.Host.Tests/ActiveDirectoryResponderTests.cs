using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Crypto;
using CalmeMex.Logging;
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
        private static readonly string[] Settings = { "DIRECTORYSERVICES_SERVER", "DIRECTORYSERVICES_DOMAIN", "DIRECTORYSERVICES_USERNAME", "DIRECTORYSERVICES_PASSWORD" };

        private readonly Dictionary<string, string> _savedSettings = new Dictionary<string, string>();
        private string _standInDir;
        private RecordingLogger _logger;
        private ActiveDirectoryResponder _responder;

        [OneTimeSetUp]
        public void StartStandIn()
        {
            string repository = TestContext.CurrentContext.TestDirectory;
            while (!File.Exists(Path.Combine(repository, "stubs", "ad-slapd", "start.sh")))
                repository = Path.GetDirectoryName(repository) ?? throw new InvalidOperationException("stubs/ad-slapd not found");

            int port = 0;
            string output = "";
            for (int attempt = 0; attempt < 3 && port == 0; attempt++) // another process may take the free port first
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                _standInDir = Path.Combine(Path.GetTempPath(), "calmemex-ad-" + Guid.NewGuid().ToString("N"));

                var start = new ProcessStartInfo("bash", Path.Combine(repository, "stubs", "ad-slapd", "start.sh"))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                start.EnvironmentVariables["AD_STANDIN_PORT"] = freePort.ToString();
                start.EnvironmentVariables["AD_STANDIN_DIR"] = _standInDir;
                start.EnvironmentVariables["PATH"] = Environment.GetEnvironmentVariable("PATH") + ":/usr/sbin:/sbin";
                using (Process process = Process.Start(start))
                {
                    output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                    if (process.WaitForExit(60000) && process.ExitCode == 0)
                        port = freePort;
                }
                if (port == 0)
                    StopSlapd();
            }
            Assert.AreNotEqual(0, port, "stubs/ad-slapd/start.sh: " + output);

            foreach (string setting in Settings)
                _savedSettings[setting] = Environment.GetEnvironmentVariable(setting);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_SERVER", "127.0.0.1:" + port);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_DOMAIN", Domain);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_USERNAME", "svc-adc@" + Domain); // the connector's service account, a Domain Admin
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_PASSWORD", "Service-Pass1");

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
            foreach (KeyValuePair<string, string> setting in _savedSettings)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
            StopSlapd();
        }

        private void StopSlapd()
        {
            string pidFile = Path.Combine(_standInDir ?? "", "slapd.pid");
            if (File.Exists(pidFile) && Process.GetProcesses().Any(p => p.Id == int.Parse(File.ReadAllText(pidFile).Trim())))
            {
                using (Process slapd = Process.GetProcessById(int.Parse(File.ReadAllText(pidFile).Trim())))
                {
                    slapd.Kill();
                    slapd.WaitForExit(10000);
                }
            }
            if (_standInDir != null && Directory.Exists(_standInDir))
                Directory.Delete(_standInDir, true);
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
