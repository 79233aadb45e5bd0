using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CalmeMex.ActiveDirectory.Connector.WindowsService.Tests.ServiceFixture;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The domain monitor (the appSetting EnableDomainMonitor), started by ThreadManagementJob: changes made on the AD stand-in reach
    /// the API as batches, without a full sync
    /// </summary>
    [NonParallelizable]
    public class DomainChangeWorkItemTests
    {
        private const string Upload = "/api/v3/ad/CUD_AdObjectsWithoutCacheTable";

        [Test]
        public void ChangedAddedAndDeletedUsersAreUploadedAsTheyHappen()
        {
            Cloud.Clear();
            Cloud.RefuseBatches = false;
            StartBatchProcessor(1);
            SetEnableDomainMonitor("True");
            try
            {
                using (var job = new ThreadManagementJob()) // as the scheduler runs it: disposed after each run
                    job.Execute(null).Wait();
                Assert.IsTrue(ServiceContext.Current.DomainListenerThread.IsAlive);
                // changes count once the notification searches have passed their refresh phase: change Alice until one arrives
                string alice = "CN=Alice Archer,OU=Staff," + Root;
                string erin = "CN=Erin Evans,OU=Staff," + Root;
                string phone = null;
                for (int attempt = 0; attempt < 20 && !Uploaded("AdUserObjects").Any(u => (string)u["TelephoneNumber"] == phone); attempt++)
                {
                    phone = "+44 1234 5678" + attempt.ToString("00");
                    Ldap("ldapmodify", $"dn: {alice}\nchangetype: modify\nreplace: telephoneNumber\ntelephoneNumber: {phone}\n");
                    DateTime until = DateTime.UtcNow.AddSeconds(3);
                    while (DateTime.UtcNow < until && !Uploaded("AdUserObjects").Any(u => (string)u["TelephoneNumber"] == phone))
                        Thread.Sleep(50);
                }
                Assert.AreEqual(alice, (string)Uploaded("AdUserObjects").Last(u => (string)u["TelephoneNumber"] == phone)["DistinguishedName"], "Alice's change");

                Ldap("ldapadd", $"dn: {erin}\nobjectClass: user\nobjectClass: adObject\ncn: Erin Evans\nsn: Evans\nsAMAccountName: erin\n" +
                                $"userPrincipalName: erin@{Domain}\nuserAccountControl: 512\ndistinguishedName: {erin}\nname: Erin Evans\n");
                CloudStandIn.Wait(() => Uploaded("AdUserObjects").Any(u => (string)u["UPN"] == "erin@" + Domain), 30, "Erin's addition");

                Ldap("ldapdelete", erin + "\n");
                // the notification gives a deleted entry as AD does (its DN, objectGUID, renamed cn and isDeleted), from its attributes last seen
                Func<JToken, bool> isErin = d => string.Equals((string)d["DistinguishedName"], erin, StringComparison.OrdinalIgnoreCase);
                CloudStandIn.Wait(() => Uploaded("AdDeletedObjects").Any(isErin), 30, "Erin's deletion");
                Assert.IsTrue((bool)Uploaded("AdDeletedObjects").Single(isErin)["IsDeleted"]);
                CollectionAssert.IsEmpty(Cloud.CallsTo("/api/v3/ad/FullSyncStart"));
            }
            finally
            {
                SetEnableDomainMonitor("False");
                ServiceContext.Current.StopDomainListenerThread();
            }
            Assert.IsTrue(ServiceContext.Current.DomainListenerThread.Join(TimeSpan.FromSeconds(15)), "the domain listener stopped");
        }

        /// <summary>
        /// Sets the appSetting in the Management App's config, then has the service read its settings again
        /// </summary>
        private static void SetEnableDomainMonitor(string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(AdcSettingsHelper.ConfigFileExeLocation);
            config.AppSettings.Settings.Remove("EnableDomainMonitor");
            config.AppSettings.Settings.Add("EnableDomainMonitor", value);
            config.Save();
            ServiceContext.Current.RefreshAdcSettings();
        }

        private static JToken[] Uploaded(string kind) =>
            Cloud.CallsTo(Upload).SelectMany(c => c.Body["Payload"][kind]).ToArray();

        private static void Ldap(string tool, string input)
        {
            var start = new ProcessStartInfo(tool, $"-x -H ldap://127.0.0.1:{AdPort} -D CN=admin,{Root} -w admin-pass")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(input);
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                Assert.IsTrue(process.WaitForExit(30000), tool);
                Assert.AreEqual(0, process.ExitCode, tool + ": " + output);
            }
        }
    }
}
