using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Logging;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.Management.App.Tests
{
    /// <summary>
    /// The management app's window on the tests' display, showing the connector's settings written (as the app and the service do,
    /// through AdcSettingsHelper) into the app's .exe.config beside the tests
    /// </summary>
    public class ServiceManagerFormTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);
        private static readonly string ConfigFile = AdcSettingsHelper.ConfigFileExeLocation + ".config";
        private static readonly string SecurityToken = Convert.ToBase64String(Enumerable.Range(1, 48).Select(i => (byte)i).ToArray());

        private string _originalConfig;

        [OneTimeSetUp]
        public void WriteSettings()
        {
            Assert.IsTrue(File.Exists(ConfigFile), "the app's configuration is not beside the tests: " + ConfigFile);
            _originalConfig = File.ReadAllText(ConfigFile);
            Assert.IsTrue(AdcSettingsHelper.UpdateAdcSettings(new AdcSettings
            {
                ApiServer = "http://127.0.0.1:9/",
                ApiKey = "test-api-key",
                AccountIdentifier = "test-account",
                AccountDirectoryId = 7,
                DomainName = "corp.calmemex.test",
                AgentURL = "http://127.0.0.1:38080/",
                DomainServerHostnameIp = "127.0.0.1:3389",
                FilterBaseDn = "DC=corp,DC=calmemex,DC=test",
                FilterQuery = "OU=Staff,DC=corp,DC=calmemex,DC=test",
                SecurityToken = SecurityToken,
                LogLevel = LogLevel.Debug,
                EnableUdpDiscovery = true,
                UdpDiscoveryPort = 49999,
                UploadUserAttributeChanges = false,
                ServiceName = "CalmeMex Active Directory Connector"
            }));
        }

        [OneTimeTearDown]
        public void RestoreSettings()
        {
            if (_originalConfig != null)
                File.WriteAllText(ConfigFile, _originalConfig);
        }

        [Test]
        public void TheFormOpensWithTheSettingsShown()
        {
            bool visible = false;
            string title = null;
            Dictionary<string, string> shown = null;
            Exception error = null;
            var ui = new Thread(() =>
            {
                try
                {
                    using (var form = new ServiceManagerForm())
                    {
                        form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                        {
                            visible = form.Visible;
                            title = form.Text;
                            var list = (ListView)form.Controls.Find("settingsListView", true).Single();
                            shown = list.Items.Cast<ListViewItem>().ToDictionary(i => i.SubItems[0].Text, i => i.SubItems[1].Text);
                            form.Close();
                        }));
                        Application.Run(form);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();

            Assert.IsTrue(ui.Join(Timeout), "the form was not shown and closed in time");
            Assert.IsNull(error, error?.ToString());
            Assert.IsTrue(visible);
            Assert.AreEqual("CalmeMex Active Directory Connector", title);
            Assert.IsNotNull(shown, "the form was not shown");
            Assert.AreEqual("http://127.0.0.1:9/", shown["ApiServer"]);
            Assert.AreEqual("test-account", shown["AccountIdentifier"]);
            Assert.AreEqual("********", shown["ApiKey"], "the decrypted key is shown only as set");
            Assert.AreEqual("********", shown["SecurityToken"]);
            Assert.AreEqual("", shown["PrivateRsaKey"]);
            Assert.AreEqual("7", shown["AccountDirectoryId"]);
            Assert.AreEqual("corp.calmemex.test", shown["Domain"]);
            Assert.AreEqual("127.0.0.1:3389", shown["DomainServerHostIp"]);
            Assert.AreEqual("DC=corp,DC=calmemex,DC=test", shown["BaseDn"]);
            Assert.AreEqual("OU=Staff,DC=corp,DC=calmemex,DC=test", shown["Query"]);
            Assert.AreEqual("http://127.0.0.1:38080/", shown["AgentUrl"]);
            Assert.AreEqual("CalmeMex Active Directory Connector", shown["WindowsServiceName"]);
            StringAssert.Contains("not found", shown["Service account"], "no service manager here");
            Assert.AreEqual("Debug", shown["LogLevel"]);
            Assert.AreEqual("True", shown["EnableUdpDiscovery"]);
            Assert.AreEqual("49999", shown["UdpDiscoveryPort"]);
            Assert.AreEqual("False", shown["UploadUserAttributeChanges"]);
            Assert.AreEqual("False", shown["EnableWmiGroupMonitoring"]);
        }

        [Test]
        public void TheProgramStartsAndKeepsItsWindowOpen()
        {
            var output = new StringBuilder();
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "CalmeMex.ActiveDirectory.Connector.Management.App.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var app = Process.Start(start))
            {
                app.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                app.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                app.BeginOutputReadLine();
                app.BeginErrorReadLine();
                try
                {
                    // Main ends only when its window is closed
                    Assert.IsFalse(app.WaitForExit(10000), "the program ended: " + output);
                }
                finally
                {
                    if (!app.HasExited)
                    {
                        app.Kill();
                        app.WaitForExit(10000);
                    }
                }
            }
        }
    }
}
