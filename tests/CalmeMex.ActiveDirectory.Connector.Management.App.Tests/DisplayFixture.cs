using System;
using System.Diagnostics;
using NUnit.Framework;

namespace CalmeMex.ActiveDirectory.Connector.Management.App.Tests
{
    /// <summary>
    /// An X display for Windows Forms: unless DISPLAY is set, an Xvfb of the tests' own on a display number it picks, ended once the
    /// test process has gone (Mono's Windows Forms holds its X connection until then)
    /// </summary>
    [SetUpFixture]
    public class DisplayFixture
    {
        [OneTimeSetUp]
        public void StartDisplay()
        {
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
