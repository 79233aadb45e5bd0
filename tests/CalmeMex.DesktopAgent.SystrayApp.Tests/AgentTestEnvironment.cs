using System;
using System.Diagnostics;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    /// <summary>
    /// What the agent needs here: cloud URLs where nothing answers (appsettings.Test.json), a registry of its own (Mono keeps HKCU
    /// under $HOME/.mono/registry: agent.runsettings gives the test host a HOME of its own, AgentProcessTests each agent it starts)
    /// and an X display for Windows Forms: unless DISPLAY is set, an Xvfb of the tests' own on a display number it picks, ended once
    /// the test process has gone (the agent's Windows Forms threads hold their X connection until then)
    /// </summary>
    [SetUpFixture]
    public class AgentTestEnvironment
    {
        [OneTimeSetUp]
        public void Prepare()
        {
            Environment.SetEnvironmentVariable("DOTNET_ENVIRONMENT", "Test");

            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                return;

            int testProcess = Process.GetCurrentProcess().Id;
            var xvfb = Process.Start(new ProcessStartInfo("sh",
                $"-c \"Xvfb -displayfd 3 -nolisten tcp 3>&1 >/dev/null 2>&1 & x=$!; while kill -0 {testProcess} 2>/dev/null; do sleep 1; done; kill $x\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            var display = xvfb.StandardOutput.ReadLineAsync();
            Assert.IsTrue(display.Wait(TimeSpan.FromSeconds(15)) && !string.IsNullOrWhiteSpace(display.Result), "Xvfb gave no display number");
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display.Result.Trim());
        }
    }
}
