using System;
using CalmeMex.Tests.Shared;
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

        private readonly AdStandIn _adStandIn = new AdStandIn(serverOnly: true);

        [OneTimeSetUp]
        public void StartStandIn()
        {
            _adStandIn.Start(); // DIRECTORYSERVICES_SERVER only: the "default DC" of the action's bind
        }

        [OneTimeTearDown]
        public void StopStandIn()
        {
            _adStandIn.Stop();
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
