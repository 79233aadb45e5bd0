using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Tests.Shared;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The background (024) and the desktop agent (002) as it runs: the agent's program (built beside 002) on an Xvfb of its own, with its own
    /// HOME and a cloud that records what it is asked; the agent calls the cloud's hub only once its own hub has received a login. Against the
    /// cloud stand-in, a launch of the user's desktop bookmark pushed to her through the cloud's hub starts its program
    /// </summary>
    public class DesktopAgentTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

        [Test]
        public void ABackgroundLoggedInManuallyLogsTheRunningAgentIn()
        {
            var cloudCalls = new BlockingCollection<Uri>();
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";

            using (var cloud = new LoopbackServer((request, body) => { cloudCalls.Add(request.Url); return (404, "{}"); }))
            using (var webApi = new WebApiStandIn())
            {
                var agent = StartAgent(cloud.Uri.ToString(), cloud.Uri.ToString(), out string agentSettings, out string home);
                var webAppUrl = Settings.Default.WebAppUrl;
                try
                {
                    Settings.Default[nameof(Settings.WebAppUrl)] = webApi.Url;
                    using (var background = new BhoBackground(null, null, null))
                    {
                        typeof(BhoBackground).GetProperty(nameof(BhoBackground.LoginResult)).SetValue(background,
                            new LoginResult3 { Successful = true, UserName = "alice@corp.calmemex.test", SystemUserIdentifier = "user-7", SessionIdentifier = "session-1" });

                        // Until the agent's hub listens; then each try finds a hub at once (and, should another test's hub answer first, until ours does)
                        for (var until = DateTime.UtcNow + Wait; !HubListens(home) && DateTime.UtcNow < until; )
                            Thread.Sleep(500);
                        Uri call = null;
                        for (var until = DateTime.UtcNow + Wait; call == null && DateTime.UtcNow < until; )
                        {
                            background.LogInDesktopAgent();
                            Assert.That(() => background.DesktopAgentHubConnection, Is.Not.Null.After(5000, 100), "no hub connected within 5 s");
                            cloudCalls.TryTake(out call, TimeSpan.FromSeconds(10));
                        }

                        Assert.That(call, Is.Not.Null, "the agent did not log in");
                        Assert.That(call.AbsolutePath, Is.EqualTo("/UserMessagingHub/negotiate"));
                        Assert.That(call.Query, Does.Contain("SystemUserIdentifier=user-7"));
                    }
                }
                finally
                {
                    Settings.Default[nameof(Settings.WebAppUrl)] = webAppUrl;
                    StopAgent(agent, agentSettings, home);
                }
            }
        }

        /// <summary>The port of the agent's hub, which it keeps in HKCU\Software\CalmeMex\SignalRPort (under Mono, a file in its HOME)</summary>
        private static int HubPort(string home) => int.Parse(Regex.Match(File.ReadAllText(Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "calmemex", "values.xml")),
            "\"SignalRPort\"\\s+type=\"int\">(\\d+)<").Groups[1].Value);

        /// <summary>Whether the agent's hub accepts connections at its port</summary>
        private static bool HubListens(string home)
        {
            try
            {
                using (new TcpClient("127.0.0.1", HubPort(home)))
                    return true;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is SocketException)
            {
                return false;
            }
        }

        /// <summary>An X display for the agent's Windows Forms: an Xvfb ended once the test process has gone</summary>
        private static string StartXvfb()
        {
            var xvfb = Process.Start(new ProcessStartInfo("sh",
                $"-c \"Xvfb -displayfd 3 -nolisten tcp 3>&1 >/dev/null 2>&1 & x=$!; while kill -0 {Process.GetCurrentProcess().Id} 2>/dev/null; do sleep 1; done; kill $x\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            return ":" + xvfb.StandardOutput.ReadLine().Trim();
        }

        [Test]
        public void ALaunchOfTheUsersDesktopBookmarkPushedToTheLoggedInAgentStartsItsApp()
        {
            using (var cloud = new CloudStandInProcess())
            {
                var agent = StartAgent(cloud.Url + "/", Settings.Default.MessagingHubUrl, out string agentSettings, out string home);
                var extension = default(HubConnection);
                var desktopBookmark = cloud.User["DesktopBookmarks"][0];
                try
                {
                    // the browser extension's part (as stubs/CloudStandIn/BrowserExtensionLogin.csx): the web app's session with the person key's key, to the agent's hub
                    var request = new JObject { ["SessionIdentifier"] = cloud.Session["SessionIdentifier"], ["UserSessionId"] = cloud.Session["UserSessionId"], ["SystemUserIdentifier"] = cloud.User["SystemUserIdentifier"] };
                    var login = (JObject)JObject.Parse(new WebClient().UploadString(cloud.Url + "/api/v3/account/GetLoginResultFromSession", "FETCH", request.ToString()))["Payload"];
                    login["ClearPersonKeyKey"] = cloud.User["PersonKeyKey"];
                    Assert.That(() => HubListens(home), Is.True.After(60000, 500), "the agent's hub did not start");
                    extension = new HubConnectionBuilder().WithUrl($"http://127.0.0.1:{HubPort(home)}/signalr").Build();
                    extension.StartAsync().Wait();
                    extension.InvokeAsync("LoginFromWebAppSession", login.ToObject<LoginResult3>()).Wait();
                    cloud.WaitFor("GetAccountDataSetsAndTemplates"); // the last of the vault's fetches

                    // again until the agent, which joins the cloud's hub while it fetches its vault, has started the app
                    for (var until = DateTime.UtcNow + Wait; !AppsStartedBy(agent, (string)desktopBookmark["Path"]).Any(); Thread.Sleep(3000))
                    {
                        Assert.That(DateTime.UtcNow, Is.LessThan(until), "the agent did not start " + desktopBookmark["Path"]);
                        cloud.Input.WriteLine($"LaunchDesktopBookmark {cloud.User["SystemUserIdentifier"]} {desktopBookmark["DataSetInstanceId"]}");
                    }
                }
                finally
                {
                    foreach (var app in AppsStartedBy(agent, (string)desktopBookmark["Path"]))
                        app.Kill();
                    extension?.DisposeAsync().AsTask().Wait();
                    StopAgent(agent, agentSettings, home);
                }
            }
        }

        /// <summary>The agent (002) built beside 002, with its settings, own HOME and X display, and its cloud's URLs</summary>
        private static Process StartAgent(string apiUrl, string hubUrl, out string agentSettings, out string home)
        {
            var environment = "Test" + Guid.NewGuid().ToString("N");
            var agentExe = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..", "..", "..",
                "002_SystrayApp", "bin", new DirectoryInfo(TestContext.CurrentContext.TestDirectory).Parent.Name, "net48", "CalmeMex.DesktopAgent.SystrayApp.exe"));
            agentSettings = Path.Combine(Path.GetDirectoryName(agentExe), $"appsettings.{environment}.json");
            home = Path.Combine(Path.GetTempPath(), environment);
            Directory.CreateDirectory(home);
            File.WriteAllText(agentSettings, $"{{ \"Settings\": {{ \"CalmeMexApiUrl\": \"{apiUrl}\", \"MessagingHubUrl\": \"{hubUrl}\" }} }}");
            var start = new ProcessStartInfo("mono", $"\"{agentExe}\"") { UseShellExecute = false };
            start.EnvironmentVariables["DISPLAY"] = Environment.GetEnvironmentVariable("DISPLAY") ?? StartXvfb();
            start.EnvironmentVariables["HOME"] = home;
            start.EnvironmentVariables["DOTNET_ENVIRONMENT"] = environment;
            return Process.Start(start);
        }

        private static void StopAgent(Process agent, string agentSettings, string home)
        {
            File.Delete(agentSettings);
            agent.Kill();
            agent.WaitForExit(10000);
            Directory.Delete(home, true);
        }

        /// <summary>The running processes of the program that the agent started (their parent, in /proc/&lt;id&gt;/stat)</summary>
        private static Process[] AppsStartedBy(Process agent, string program) => Process.GetProcessesByName(Path.GetFileName(program))
            .Where(p => File.ReadAllText($"/proc/{p.Id}/stat").Split(')')[1].Split(' ')[2] == agent.Id.ToString()).ToArray();
    }
}
