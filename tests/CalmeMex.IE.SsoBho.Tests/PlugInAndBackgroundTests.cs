using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.RegularExpressions;
using CalmeMex.IE.SsoBho.Background;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.IE.SsoBho.Common;
using CalmeMex.Logging;
using CalmeMex.MethodsOverNamedPipe;
using IEStandIn;
using Newtonsoft.Json;
using NUnit.Framework;

namespace CalmeMex.IE.SsoBho.Tests
{
    /// <summary>
    /// The plug-in (007) in a stand-in tab and the background (024) answering it, as its Main sets it up, over the user's real pipe
    /// (Definitions.PipeName, which the plug-in fixes), with a stand-in web API; the background is not logged in.
    /// </summary>
    [TestFixture]
    public class PlugInAndBackgroundTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

        private WebApiStandIn _webApi;
        private PipeServer _server;
        private BackgroundServerSide _serverSide;

        private BhoBackground Background => _serverSide.Background;

        [OneTimeSetUp]
        public void StartTheBackground()
        {
            ProtectedModeLogger.LogFile = "CalmeMexTests-" + Guid.NewGuid().ToString("N") + ".log";
            _webApi = new WebApiStandIn();
            Settings.Default[nameof(Settings.WebAppUrl)] = _webApi.Url;

            _server = new PipeServer(Definitions.PipeName);
            _serverSide = new BackgroundServerSide(_server);
            Background.LoadBlacklist();
            _server.Start();
        }

        [OneTimeTearDown]
        public void StopTheBackground()
        {
            _server?.Stop();
            _serverSide?.Background.Dispose();
            _webApi?.Dispose();
        }

        /// <summary>A tab: the browser, the plug-in IE gave it to, and what the plug-in does in it</summary>
        private sealed class Tab : IDisposable
        {
            public readonly StandInBrowser Browser = new StandInBrowser();
            public readonly SsoBho PlugIn = new SsoBho();
            public readonly BlockingCollection<string> Output = new BlockingCollection<string>();

            public Tab()
            {
                Browser.Output += Output.Add;
                PlugIn.SetSite(new StandInSite(Browser));
            }

            public string Next(string prefix) => PlugInAndBackgroundTests.Next(Output, prefix);

            public void Dispose()
            {
                Browser.Quit();
                PlugIn.SetSite(null);
                PlugIn.Dispose();
            }
        }

        /// <summary>The next thing done that starts with <paramref name="prefix"/>, or null after a wait</summary>
        private static string Next(BlockingCollection<string> output, string prefix)
        {
            var until = DateTime.UtcNow + Wait;
            while (output.TryTake(out var what, until - DateTime.UtcNow > TimeSpan.Zero ? until - DateTime.UtcNow : TimeSpan.Zero))
            {
                if (what.StartsWith(prefix))
                    return what;
            }

            return null;
        }

        [Test]
        public void APageLoadInjectsTheCombinedScriptAndALoginListFrameGetsItsHtmlAndScript()
        {
            var frame = new StandInBrowser();
            var frameOutput = new BlockingCollection<string>();
            frame.Output += frameOutput.Add;
            frame.Load("https://www.example.com/login#javascript:calmemex=loginList/loginList.html?frame=1");
            frame.Document.body.innerHTML = "<p>CalmeMex</p>";

            using (var tab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login", frame);

                // How SsoBho wraps a script it injects
                const string wrapped = "script (function() { try{ if (typeof CalmeMexApi === 'undefined' && document != null && document.body != null) { {0} } } catch(e) { console.log(e); window.bhoMessagePoint.sendMessageToBho(\"LogJavascriptException\", e.message+e.name, null); };})()";
                Assert.That(tab.Next("script "), Is.EqualTo(wrapped.Replace("{0}", tab.PlugIn.CombinedScript)));
                Assert.That(Next(frameOutput, "script "), Is.EqualTo(wrapped.Replace("{0}", tab.PlugIn.LoginListScript)));
                Assert.That(frame.Document.body.innerHTML, Is.EqualTo(tab.PlugIn.LoginListHtml));
            }
        }

        [Test]
        public void APageNamingTheWebAppOnlyAfterItsHostGetsTheCombinedScript()
        {
            using (var tab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login?next=https://app." + WebApiStandIn.PermittedBHODomains + "/");

                var script = tab.Next("script ");
                Assert.That(script, Does.Contain(tab.PlugIn.CombinedScript));
                Assert.That(script, Does.Not.Contain(tab.PlugIn.WebAppScript));
            }
        }

        [Test]
        public void APageLoadAsksWhetherTheUrlIsBlacklistedAndTakesTheBookmarkWaitingForItsAuthority()
        {
            var waiting = new BookmarkDataModel { DataSetInstanceId = 7, URL = "https://www.example.com/" };
            var waitingOnBlacklisted = new BookmarkDataModel { DataSetInstanceId = 8, URL = "https://blocked.example/" };
            Background.BookmarksToRegisterForExecution["www.example.com"] = waiting;
            Background.BookmarksToRegisterForExecution["blocked.example"] = waitingOnBlacklisted;
            Background.Blacklist.Add(new Regex(@"^https://blocked\.example/"));

            using (var tab = new Tab())
            using (var blacklistedTab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login");
                blacklistedTab.Browser.Load("https://blocked.example/login");

                // The first load runs the plug-in's pipe calls before returning
                Assert.That(Background.GetBookmarkToExecuteForTab(tab.PlugIn.BhoId), Is.SameAs(waiting));
                Assert.That(Background.BookmarksToRegisterForExecution.ContainsKey("www.example.com"), Is.False);

                Assert.That(Background.GetBookmarkToExecuteForTab(blacklistedTab.PlugIn.BhoId), Is.Null, "a blacklisted page goes no further");
                Assert.That(Background.BookmarksToRegisterForExecution["blocked.example"], Is.SameAs(waitingOnBlacklisted));
            }
        }

        [Test]
        public void AMessageFromAFrameIsAnsweredByTheBackgroundAndQueuedForThatFrame()
        {
            using (var tab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login");
                var messagePoint = (BhoMessagePoint)typeof(SsoBho).GetField("_messagePoint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab.PlugIn);

                // What the page's script does through window.bhoMessagePoint
                messagePoint.SendMessageToBho("IsLoggedIn", null, null, "frame-1");

                string response = null;
                var until = DateTime.UtcNow + Wait;
                while (response == null && DateTime.UtcNow < until)
                {
                    System.Threading.Thread.Sleep(50);
                    response = messagePoint.PollNextMessageResponseFromBho("frame-1");
                }

                Assert.That(response, Is.Not.Null, "no answer queued for the frame");
                var message = JsonConvert.DeserializeObject<ContentApiMessageEvent>(response);
                Assert.That(message.MessageName, Is.EqualTo("IsLoggedIn"));
                Assert.That(message.Data, Is.EqualTo("false"));
                Assert.That(message.SendingFrameUUID, Is.EqualTo("frame-1"));
            }
        }

        [Test]
        public void AMessageFromThePageIsAnsweredIntoThePage()
        {
            using (var tab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login");
                var messagePoint = (BhoMessagePoint)typeof(SsoBho).GetField("_messagePoint", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tab.PlugIn);

                messagePoint.SendMessageToBho("IsLoggedIn", null, null, null);

                Assert.That(tab.Next("script try"), Does.Contain("CalmeMexApi.message.processMessage('IsLoggedIn', 'false', null, '')"));
            }
        }

        [Test]
        public void OpenUrlInTabNavigatesANewTabFromTheAskingPlugIn()
        {
            using (var tab = new Tab())
            using (var otherTab = new Tab())
            {
                tab.Browser.Load("https://www.example.com/login");
                otherTab.Browser.Load("https://www.example.com/other");

                Background.OpenInNewTab(tab.PlugIn.BhoId, true, "https://www.example.org/app");

                Assert.That(tab.Next("navigate "), Is.EqualTo("navigate https://www.example.org/app (navOpenInNewTab)"));
                Assert.That(otherTab.Output.TryTake(out var other, TimeSpan.FromSeconds(1)) && other.StartsWith("navigate"), Is.False);
            }
        }

        [Test]
        public void TheToolbarButtonOpensTheLoginPageWhenTheBackgroundIsLoggedOut()
        {
            Assert.That(Background.LoggedIn, Is.False);
            var browser = new StandInBrowser();
            var navigations = new BlockingCollection<string>();
            browser.Output += navigations.Add;
            var button = new CommandBarButton();
            button.SetSite(new StandInSite(browser));

            var commandGroup = Guid.Empty;
            Assert.That(button.Exec(ref commandGroup, 0, 0, IntPtr.Zero, IntPtr.Zero), Is.EqualTo(0));

            Assert.That(navigations.TryTake(out var navigation, Wait), Is.True, "nothing opened");
            Assert.That(navigation, Is.EqualTo("navigate " + _webApi.Url + "/Login (navOpenInNewTab)"));
        }

        [Test]
        public void HandleMessageRunsTheMessagesHandler()
        {
            var result = Background.HandleMessage("bho-1", "IsLoggedIn", null);

            Assert.That(result.Item1, Is.False);
            Assert.That(result.Item2.SerializedData, Is.EqualTo("false"));

            var answer = _serverSide.HandleMessage(new HandleMessageArgument("bho-1", "IsLoggedIn", null, false));
            Assert.That(answer.RedirectMessageToContentScript, Is.False);
            Assert.That((answer.Name, answer.Data), Is.EqualTo(("IsLoggedIn", "false")));
        }

        [Test]
        public void HandleMessageRefusesAnUnknownMessage()
        {
            var result = Background.HandleMessage("bho-1", "NoSuchMessage", "{}");

            Assert.That(result.Item1, Is.True, "to be handled by default");
            Assert.That(result.Item2, Is.Null);

            var answer = _serverSide.HandleMessage(new HandleMessageArgument("bho-1", "NoSuchMessage", "{}", false));
            Assert.That(answer.RedirectMessageToContentScript, Is.True, "passed on to the page's content script as it is");
            Assert.That((answer.Name, answer.Data), Is.EqualTo(("NoSuchMessage", "{}")));
        }
    }
}
