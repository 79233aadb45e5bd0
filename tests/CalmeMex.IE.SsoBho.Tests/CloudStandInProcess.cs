using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Logging;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The cloud stand-in (stubs/CloudStandIn) started as the README says, from its own folder, on free ports (its hubs on a second one), with
    /// the background's settings pointed at it; what it prints, and the background's manual login as the web app's page does it:
    /// AuthenticatePlugin with the data file's first session, then PersonKeyReady with its user's person key's key
    /// </summary>
    internal sealed class CloudStandInProcess : IDisposable
    {
        private readonly Process _process;
        private readonly BlockingCollection<string> _output = new BlockingCollection<string>();

        public CloudStandInProcess()
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/CloudStandIn/bin/Debug/net48"));
            Data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "cloud.json")));
            User = Data["Users"][0];
            Session = Data["Sessions"][0];
            Bookmark = User["Bookmarks"][0];
            Url = $"http://127.0.0.1:{LoopbackServer.FreePort()}";
            string hubUrl = $"http://127.0.0.1:{LoopbackServer.FreePort()}";
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            Settings.Default[nameof(Settings.WebAppUrl)] = Url;
            Settings.Default[nameof(Settings.MessagingHubUrl)] = hubUrl;

            var start = new ProcessStartInfo("mono", $"CloudStandIn.exe {Url}/ {hubUrl}/") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            _process = new Process { StartInfo = start };
            _process.OutputDataReceived += (s, e) => { TestContext.Progress.WriteLine(e.Data); if (e.Data != null) _output.Add(e.Data); };
            _process.Start();
            _process.BeginOutputReadLine();
            WaitFor("answers at");
        }

        public JObject Data { get; }
        public JToken User { get; }
        public JToken Session { get; }
        public JToken Bookmark { get; }
        public string Url { get; }

        /// <summary>The stand-in's console</summary>
        public StreamWriter Input => _process.StandardInput;

        /// <summary>The next line the stand-in prints that holds the text</summary>
        public string WaitFor(string text)
        {
            string line = null;
            while (line?.Contains(text) != true)
                Assert.That(_output.TryTake(out line, TimeSpan.FromSeconds(60)), $"the stand-in did not print {text}");
            return line;
        }

        /// <summary>What the web app's page sends with AuthenticatePlugin: the data file's first session and a secure cache entry</summary>
        public string Page(string secureCacheUuid) => new JObject
        {
            ["SessionIdentifier"] = Session["SessionIdentifier"], ["UserSessionId"] = Session["UserSessionId"], ["SystemUserIdentifier"] = User["SystemUserIdentifier"],
            ["SecureCacheUuid"] = secureCacheUuid, ["AuthenticationUrl"] = Url + "/Login"
        }.ToString();

        public void LogIn(BhoBackground background)
        {
            string page = Page(((JObject)Data["SecureCache"]).Properties().First().Name);
            Assert.That(background.HandleMessage("bho-1", "AuthenticatePlugin", page).Item2, Is.Not.Null, "no authentication data");
            background.HandleMessage("bho-1", "PersonKeyReady", (string)User["PersonKeyKey"]);
            Assert.That(background.LoggedIn, "not logged in");
        }

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
        }
    }
}
