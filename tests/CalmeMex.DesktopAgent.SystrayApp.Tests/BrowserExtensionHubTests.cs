using System;
using System.Threading.Tasks;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using CalmeMex.Model.Common.V3Api;
using Microsoft.AspNetCore.SignalR.Client;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    /// <summary>
    /// The browser extension's calls to the agent's local hub, through an ASP.NET Core SignalR client on 127.0.0.1
    /// </summary>
    public class BrowserExtensionHubTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private HubConnection _extension;
        private TaskCompletionSource<LoginResult3> _login;
        private TaskCompletionSource<bool> _logout;

        [SetUp]
        public async Task ConnectTheExtension()
        {
            _login = new TaskCompletionSource<LoginResult3>();
            _logout = new TaskCompletionSource<bool>();
            MessagingHubListener.Current.LoginFromWebAppSession = OnLogin;
            MessagingHubListener.Current.Logout = OnLogout;

            Assert.IsTrue(SignalRServer.Start(), SignalRServer.GetDiagnostics());
            _extension = new HubConnectionBuilder().WithUrl(SignalRServer.ServerUrl).Build();
            Assert.IsTrue(_extension.StartAsync().Wait(Wait), "The extension did not connect to " + SignalRServer.ServerUrl);
            await Task.CompletedTask;
        }

        [TearDown]
        public async Task Disconnect()
        {
            MessagingHubListener.Current.LoginFromWebAppSession = null;
            MessagingHubListener.Current.Logout = null;
            await _extension.DisposeAsync();
            await SignalRServer.Stop();
        }

        [Test]
        public async Task LoginFromTheWebAppSessionThenLogout()
        {
            await _extension.InvokeAsync("LoginFromWebAppSession", new LoginResult3 { UserName = "alice@corp.calmemex.test", SessionIdentifier = "session-1" });

            Assert.IsTrue(_login.Task.Wait(Wait), "LoginFromWebAppSession not raised");
            Assert.AreEqual("alice@corp.calmemex.test", _login.Task.Result.UserName);
            Assert.AreEqual("session-1", _login.Task.Result.SessionIdentifier);
            Assert.IsFalse(_logout.Task.IsCompleted);

            await _extension.InvokeAsync("Logout");

            Assert.IsTrue(_logout.Task.Wait(Wait), "Logout not raised");
        }

        [Test]
        public async Task ClosingTheExtensionsConnectionLogsOut()
        {
            await _extension.StopAsync();

            Assert.IsTrue(_logout.Task.Wait(Wait), "Logout not raised when the extension went away");
        }

        [Test]
        public void PortIsKeptInTheRegistry()
        {
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\CalmeMex"))
            {
                Assert.AreEqual(SignalRServer.Port, key?.GetValue("SignalRPort"));
            }
        }

        private void OnLogin(object sender, LoginResult3 loginResult) => _login.TrySetResult(loginResult);

        private void OnLogout(object sender, EventArgs e) => _logout.TrySetResult(true);
    }
}
