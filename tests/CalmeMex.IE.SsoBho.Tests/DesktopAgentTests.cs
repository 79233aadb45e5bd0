using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Tests.Shared;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The background (024) and the desktop agent (002) as it runs: the agent's program (built beside 002) on an Xvfb of its own, with its own
    /// HOME and a cloud that records what it is asked; the agent calls the cloud's hub only once its own hub has received a login
    /// </summary>
    public class DesktopAgentTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

        [Test]
        public void ABackgroundLoggedInManuallyLogsTheRunningAgentIn()
        {
            var cloudCalls = new BlockingCollection<Uri>();
            var environment = "Test" + Guid.NewGuid().ToString("N");
            var agentExe = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..", "..", "..", "..",
                "002_SystrayApp", "bin", new DirectoryInfo(TestContext.CurrentContext.TestDirectory).Parent.Name, "net48", "CalmeMex.DesktopAgent.SystrayApp.exe"));
            var agentSettings = Path.Combine(Path.GetDirectoryName(agentExe), $"appsettings.{environment}.json");
            var home = Path.Combine(Path.GetTempPath(), environment);
            Directory.CreateDirectory(home);
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";

            using (var cloud = new LoopbackServer((request, body) => { cloudCalls.Add(request.Url); return (404, "{}"); }))
            using (var webApi = new WebApiStandIn())
            {
                File.WriteAllText(agentSettings, $"{{ \"Settings\": {{ \"CalmeMexApiUrl\": \"{cloud.Uri}\", \"MessagingHubUrl\": \"{cloud.Uri}\" }} }}");
                var start = new ProcessStartInfo("mono", $"\"{agentExe}\"") { UseShellExecute = false };
                start.EnvironmentVariables["DISPLAY"] = Environment.GetEnvironmentVariable("DISPLAY") ?? StartXvfb();
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["DOTNET_ENVIRONMENT"] = environment;
                var agent = Process.Start(start);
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
                    File.Delete(agentSettings);
                    agent.Kill();
                    agent.WaitForExit(10000);
                    Directory.Delete(home, true);
                }
            }
        }

        /// <summary>Whether the agent's hub accepts connections at the port it keeps in HKCU\Software\CalmeMex\SignalRPort (under Mono, a file in its HOME)</summary>
        private static bool HubListens(string home)
        {
            try
            {
                var values = File.ReadAllText(Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "calmemex", "values.xml"));
                using (new TcpClient("127.0.0.1", int.Parse(Regex.Match(values, "\"SignalRPort\"\\s+type=\"int\">(\\d+)<").Groups[1].Value)))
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
    }
}
