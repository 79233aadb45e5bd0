using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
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

                        // Until the agent has started (and, should another test's hub answer first, until ours does)
                        Uri call = null;
                        for (var until = DateTime.UtcNow + Wait; call == null && DateTime.UtcNow < until; )
                        {
                            background.LogInDesktopAgent();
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
