using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.SignalR.Client;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    /// <summary>
    /// The agent as a program (mono CalmeMex.DesktopAgent.SystrayApp.exe on the tests' display), run as a user of its own name so that its
    /// per-user pipe is the test's alone: the native messaging host's GetPort is answered with the port of the local hub, which is served there
    /// </summary>
    public class AgentProcessTests
    {
        private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(60);

        private Process _agent;
        private string _user;
        private string _registry;
        private readonly StringBuilder _output = new StringBuilder();

        [SetUp]
        public void StartAgent()
        {
            _user = "cmx-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            _registry = Path.Combine(Path.GetTempPath(), _user);
            Directory.CreateDirectory(_registry);

            var start = new ProcessStartInfo("mono", "\"" + AgentExe() + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["USER"] = _user;
            start.EnvironmentVariables["HOME"] = _registry;
            start.EnvironmentVariables["DOTNET_ENVIRONMENT"] = "Test";
            _agent = Process.Start(start);
            _agent.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _agent.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
            _agent.BeginOutputReadLine();
            _agent.BeginErrorReadLine();
        }

        [TearDown]
        public void StopAgent()
        {
            if (!_agent.HasExited)
            {
                _agent.Kill();
                _agent.WaitForExit(10000);
            }
            _agent.Dispose();
            try
            {
                Directory.Delete(_registry, true);
                // the socket file behind the pipe on Unix, which a killed server leaves
                File.Delete(Path.Combine(Path.GetTempPath(), "CoreFxPipe_CalmeMex.NativeMessagingHost." + _user));
            }
            catch (IOException)
            {
            }
        }

        [Test]
        public void GetPortIsAnsweredWithThePortOfTheServedHub()
        {
            int port = AskForPort();

            Assert.That(port, Is.InRange(49153, 49252));

            var extension = new HubConnectionBuilder().WithUrl($"http://127.0.0.1:{port}/signalr").Build();
            try
            {
                Assert.IsTrue(extension.StartAsync().Wait(TimeSpan.FromSeconds(15)), "The agent's hub did not answer on port " + port);
            }
            finally
            {
                extension.DisposeAsync().Wait(TimeSpan.FromSeconds(10));
            }

            Assert.IsFalse(_agent.HasExited, "The agent stopped: " + _output);
        }

        [Test]
        public void TheNativeMessagingHostAnswersAMessageWithThePortOfTheAgentsHub()
        {
            int port = AskForPort();

            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(TestContext.CurrentContext.TestDirectory, "CalmeMex.NativeMessagingHost.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["USER"] = _user;
            using (var host = Process.Start(start))
            {
                var message = Encoding.UTF8.GetBytes("{\"text\":\"GetPort\"}");
                host.StandardInput.BaseStream.Write(BitConverter.GetBytes(message.Length), 0, 4);
                host.StandardInput.BaseStream.Write(message, 0, message.Length);
                host.StandardInput.Close();

                var answer = new BinaryReader(host.StandardOutput.BaseStream);
                Assert.AreEqual("{\"port\":" + port + "}", Encoding.UTF8.GetString(answer.ReadBytes(answer.ReadInt32())));
                Assert.IsTrue(host.WaitForExit(10000), "the host did not end with its input");
            }
        }

        private int AskForPort()
        {
            var deadline = DateTime.UtcNow + StartTimeout;
            while (true)
            {
                Assert.IsFalse(_agent.HasExited, "The agent stopped: " + _output);
                Assert.Less(DateTime.UtcNow, deadline, "No answer to GetPort on the agent's pipe: " + _output);

                try
                {
                    using (var pipe = new NamedPipeClientStream(".", "CalmeMex.NativeMessagingHost." + _user, PipeDirection.InOut))
                    {
                        pipe.Connect(1000);
                        var request = Encoding.UTF8.GetBytes("GetPort");
                        pipe.Write(request, 0, request.Length);
                        pipe.Flush();

                        var answer = new byte[4];
                        int read = 0;
                        var reading = pipe.ReadAsync(answer, 0, 4);
                        Assert.IsTrue(reading.Wait(TimeSpan.FromSeconds(10)), "GetPort was not answered");
                        read = reading.Result;
                        Assert.AreEqual(4, read);
                        return BitConverter.ToInt32(answer, 0);
                    }
                }
                catch (Exception error) when (error is TimeoutException || error is IOException)
                {
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// The agent as built beside the tests, with its configuration file (binding redirects, settings) and appsettings.json
        /// </summary>
        private static string AgentExe()
        {
            return Path.Combine(TestContext.CurrentContext.TestDirectory, "CalmeMex.DesktopAgent.SystrayApp.exe");
        }
    }
}
