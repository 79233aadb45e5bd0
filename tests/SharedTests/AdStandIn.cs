using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using NUnit.Framework;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// The AD stand-in (stubs/ad-slapd) for a test fixture: Start runs its start.sh on a free port in a directory of its own under the
    /// temporary folder, and points the System.DirectoryServices stand-ins at it through their settings (DIRECTORYSERVICES_*: the server,
    /// and, unless serverOnly, the domain and the connector's service account); Stop puts those settings back and stops that slapd (by
    /// its pid file, no other) and removes its directory
    /// </summary>
    internal sealed class AdStandIn
    {
        public const string Domain = "corp.calmemex.test";
        private static readonly string[] AllSettings = { "DIRECTORYSERVICES_SERVER", "DIRECTORYSERVICES_DOMAIN", "DIRECTORYSERVICES_USERNAME", "DIRECTORYSERVICES_PASSWORD" };

        private readonly string _directoryPrefix;
        private readonly bool _serverOnly;
        private readonly Dictionary<string, string> _savedSettings = new Dictionary<string, string>();
        private string _standInDir;

        /// <param name="directoryPrefix">how the name of its directory under the temporary folder starts</param>
        /// <param name="serverOnly">whether to set DIRECTORYSERVICES_SERVER only</param>
        public AdStandIn(string directoryPrefix = "calmemex-ad-", bool serverOnly = false)
        {
            _directoryPrefix = directoryPrefix;
            _serverOnly = serverOnly;
        }

        /// <summary>
        /// stubs/ad-slapd, found from the tests' directory up
        /// </summary>
        public static string Folder
        {
            get
            {
                string repository = TestContext.CurrentContext.TestDirectory;
                while (!File.Exists(Path.Combine(repository, "stubs", "ad-slapd", "start.sh")))
                    repository = Path.GetDirectoryName(repository) ?? throw new InvalidOperationException("stubs/ad-slapd not found");
                return Path.Combine(repository, "stubs", "ad-slapd");
            }
        }

        /// <summary>
        /// Starts it and applies the settings; the port it listens on (on 127.0.0.1)
        /// </summary>
        public int Start()
        {
            string standIn = Folder;
            int port = 0;
            string output = "";
            for (int attempt = 0; attempt < 3 && port == 0; attempt++) // another process may take the free port first
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                _standInDir = Path.Combine(Path.GetTempPath(), _directoryPrefix + Guid.NewGuid().ToString("N"));

                var start = new ProcessStartInfo("bash", Path.Combine(standIn, "start.sh"))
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

            foreach (string setting in _serverOnly ? new[] { "DIRECTORYSERVICES_SERVER" } : AllSettings)
                _savedSettings[setting] = Environment.GetEnvironmentVariable(setting);
            Environment.SetEnvironmentVariable("DIRECTORYSERVICES_SERVER", "127.0.0.1:" + port);
            if (!_serverOnly)
            {
                Environment.SetEnvironmentVariable("DIRECTORYSERVICES_DOMAIN", Domain);
                Environment.SetEnvironmentVariable("DIRECTORYSERVICES_USERNAME", "svc-adc@" + Domain); // the connector's service account, a Domain Admin
                Environment.SetEnvironmentVariable("DIRECTORYSERVICES_PASSWORD", "Service-Pass1");
            }
            return port;
        }

        /// <summary>
        /// Puts the settings back and stops it (whatever of it Start got to)
        /// </summary>
        public void Stop()
        {
            foreach (KeyValuePair<string, string> setting in _savedSettings)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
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
    }
}
