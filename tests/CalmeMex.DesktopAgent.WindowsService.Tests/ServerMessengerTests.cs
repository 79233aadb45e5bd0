using System;
using System.Configuration;
using System.Diagnostics;
using System.Threading;
using CalmeMex.Desktop.Service.NamedPipes;
using CalmeMex.Desktop.Service.NamedPipes.Payloads;
using CalmeMex.Desktop.Service.Tests;
using CalmeMex.DesktopAgent.WindowsService.ManagerComms;
using CalmeMex.Logging;
using CalmeMex.Model.Common.DesktopClient;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.WindowsService.Tests
{
    /// <summary>
    /// The service's end of the manager app's pipe: a client, as the manager app is, sends its requests and reads the answers
    /// </summary>
    public class ServerMessengerTests
    {
        private const int Timeout = 10000;

        /// <summary>The default of the PipeName setting, to which ServerMessenger appends "_" and its suffix</summary>
        private const string PipeName = "CalmeMexDesktopAgent";

        private ServerMessenger _messenger;
        private PipeTestClient _client;

        [SetUp]
        public void Connect()
        {
            var pipeSuffix = "test" + Guid.NewGuid().ToString("N").Substring(0, 12);
            _messenger = new ServerMessenger(pipeSuffix);
            _client = PipeTestClient.Connect(PipeName + "_" + pipeSuffix, Timeout);
        }

        [TearDown]
        public void Disconnect()
        {
            _client?.Dispose();
            _messenger?.Dispose();
        }

        [Test]
        public void AnswersServiceStatusWithTheUsersLoginAndBookmarks()
        {
            var loginResult = ApplicationState.Current.UserContext.LoginResult;
            loginResult.Successful = true;
            loginResult.UserName = "alice@corp.calmemex.test";
            try
            {
                var request = new MessageEnvelope<ServiceStatusBody> { Body = new ServiceStatusBody() };
                _client.Send(request);

                var reply = _client.Receive(Timeout) as MessageEnvelope<ServiceStatusBody>;
                Assert.IsNotNull(reply, "no answer");
                Assert.AreEqual(request.MessageId, reply.MessageId);
                Assert.IsTrue(reply.Body.UserLoggedIn);
                Assert.AreEqual("alice@corp.calmemex.test", reply.Body.LoggedInUsername);
                // Nothing has filled the user's vault
                Assert.IsFalse(reply.Body.BookmarksReady);
                Assert.AreEqual(0, reply.Body.NumberOfBookmarks);
            }
            finally
            {
                loginResult.Successful = false;
                loginResult.UserName = null;
            }
        }

        [Test]
        public void SetsAndSavesTheLogLevelItIsSent()
        {
            var settingsType = typeof(ServerMessenger).Assembly.GetType("CalmeMex.DesktopAgent.WindowsService.Properties.Settings", true);
            Func<object> savedLevel = () => ((ApplicationSettingsBase)Activator.CreateInstance(settingsType, true))["FileLogLevel"];
            // A level that is neither the file log's nor the saved one
            var level = Array.Find(new[] { LogLevel.Debug, LogLevel.Trace, LogLevel.Warn },
                l => l != EnhancedDesktopLogger.FileLoggerLevel && !Equals(l, savedLevel()));

            _client.Send(new MessageEnvelope<LogLevelBody> { Body = new LogLevelBody { LogLevel = level } });

            // Set for the file log, and saved: a new instance of the service's settings reads it back
            var stopwatch = Stopwatch.StartNew();
            while (EnhancedDesktopLogger.FileLoggerLevel != level || !Equals(level, savedLevel()))
            {
                if (stopwatch.ElapsedMilliseconds > Timeout)
                    Assert.Fail($"The file log's level is {EnhancedDesktopLogger.FileLoggerLevel}, the saved one {savedLevel()}");
                Thread.Sleep(20);
            }
        }
    }
}
