using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CalmeMex.Tests.Shared
{
    /// <summary>
    /// The cloud stand-in (stubs/CloudStandIn) started as the README says, from its own folder, at an API URL and a hubs' URL; its data
    /// file, its console and what it prints
    /// </summary>
    internal sealed partial class CloudStandInProcess : IDisposable
    {
        private readonly Process _process;
        private readonly BlockingCollection<string> _output = new BlockingCollection<string>();

        /// <summary>Starts it at the URLs (each without a closing slash)</summary>
        public CloudStandInProcess(string url, string hubUrl)
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../../../stubs/CloudStandIn/bin/Debug/net48"));
            Data = JObject.Parse(File.ReadAllText(Path.Combine(folder, "cloud.json")));
            User = Data["Users"][0];
            Session = Data["Sessions"][0];
            Url = url;
            HubUrl = hubUrl;

            var start = new ProcessStartInfo("mono", $"CloudStandIn.exe {Url}/ {HubUrl}/") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            _process = new Process { StartInfo = start };
            _process.OutputDataReceived += (s, e) => { TestContext.Progress.WriteLine(e.Data); if (e.Data != null) _output.Add(e.Data); };
            _process.Start();
            _process.BeginOutputReadLine();
            WaitFor("answers at");
        }

        public JObject Data { get; }
        public JToken User { get; }
        public JToken Session { get; }
        public string Url { get; }
        public string HubUrl { get; }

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

        public void Dispose()
        {
            _process.Kill();
            _process.Dispose();
            Disposed();
        }

        /// <summary>What a test project's part puts back once the stand-in is gone</summary>
        partial void Disposed();
    }
}
