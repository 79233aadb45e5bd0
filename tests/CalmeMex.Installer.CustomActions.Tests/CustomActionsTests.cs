using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CalmeMex.Windows.Native.Win32;
using Microsoft.Deployment.WindowsInstaller;
using NUnit.Framework;

namespace CalmeMex.Installer.CustomActions.Tests
{
    /// <summary>
    /// 012's Adc_CheckAdAccountCanLogin as Windows Installer calls it (a session of the stand-in, stubs/WindowsInstaller) against the
    /// AD stand-in (stubs/ad-slapd, started here on a free port), which the Protocols stand-in finds through DIRECTORYSERVICES_SERVER.
    /// There is no LSA here, so granting "log on as a service" fails after the action's three tries, and it says so.
    /// </summary>
    [NonParallelizable]
    public class CustomActionsTests
    {
        private const string Domain = "corp.calmemex.test";

        private string _savedServer;
        private string _standInDir;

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

            _savedServer = Environment.GetEnvironmentVariable("DIRECTORYSERVICES_SERVER");
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_SERVER", "127.0.0.1:" + port); // the "default DC" of the action's bind
        }

        [OneTimeTearDown]
        public void StopStandIn()
        {
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_SERVER", _savedServer);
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

        private static Session Check(string account, string password)
        {
            var session = new Session();
            session["ACCOUNT"] = account;
            session["PASSWORD"] = password;
            Assert.AreEqual(ActionResult.Success, CustomActions.Adc_CheckAdAccountCanLogin(session));
            return session;
        }

        [Test]
        public void UpnAccountThatCanBindIsAuthorisedAndTheGrantItCannotMakeHereIsReported()
        {
            Session session = Check("alice@" + Domain, "Alice-Pass1");

            Assert.AreEqual("1", session["AUTHORISED"]);
            Assert.AreEqual("1", session["ACCOUNT_IS_UPN"]);
            Assert.AreEqual("0", session["LOGON_AS_SERVICE"]);
            Assert.AreEqual($"Unable to grant alice@{Domain} the right of logging in as a service.", session["MAGIC_MESSAGE_RESPONSE"]);
        }

        [Test]
        public void UpnAccountWithAWrongPasswordIsNotAuthorised()
        {
            Session session = Check("svc-adc@" + Domain, "Wrong-Pass1");

            Assert.AreEqual("0", session["AUTHORISED"]);
            Assert.AreEqual("1", session["ACCOUNT_IS_UPN"]);
            Assert.AreEqual("-1", session["LOGON_AS_SERVICE"], "no grant is tried");
            Assert.AreEqual($"Unable to log in as svc-adc@{Domain} with the supplied password.", session["MAGIC_MESSAGE_RESPONSE"]);
        }

        [Test]
        public void NonUpnAccountIsNotBoundNorGranted()
        {
            Session session = Check("alice", "Wrong-Pass1"); // a wrong password shows that no bind is tried

            Assert.AreEqual("0", session["ACCOUNT_IS_UPN"]);
            Assert.AreEqual("1", session["AUTHORISED"]);
            Assert.AreEqual("-1", session["LOGON_AS_SERVICE"]);
            Assert.AreEqual("", session["MAGIC_MESSAGE_RESPONSE"]);
        }

        [Test]
        public void GrantUserLogonAsServiceFailsWhereThereIsNoLsa()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                Assert.Ignore("Windows has an LSA");

            Assert.Throws<PlatformNotSupportedException>(() => Win32Helper.GrantUserLogonAsService("alice"));
        }
    }
}
