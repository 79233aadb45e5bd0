using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using NUnit.Framework;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DomainSpecificLanguages.Tests.DesktopScript
{
    [TestFixture(Category = "DSL Desktop")]
    public class DesktopScriptBridgeTests
    {
        // A bridge whose handlers record every event as one line, with a bookmark launched from the vault
        static DesktopDslBridge NewBridge(string script, List<string> calls)
        {
            var bridge = new DesktopDslBridge { ScriptText = script };
            var context = bridge.ExecutionContext;
            context.CurrentBookmarkModel = new DesktopBookmarkModel
            {
                Title = "Mail", Username = "alice", Password = "secret", Notes = "n", ExtraEncrypted1 = "e1",
                ExtraEncrypted2 = "e2", PathToApp = @"C:\mail.exe", CommandLineArguments = "-q"
            };
            context.LaunchedFromVault = true;
            context.MainWindowBounds = new Rectangle(100, 200, 50, 40);
            var ok = new StartProcessResult { Ok = true, Process = Process.GetCurrentProcess() };
            bridge.OnLogInfo += m => calls.Add("LogInfo " + m);
            bridge.OnLogError += m => calls.Add("LogError " + m);
            bridge.OnAlertInfo += (m, c) => calls.Add($"AlertInfo {m}|{c}");
            bridge.OnAlertError += (m, c) => calls.Add($"AlertError {m}|{c}");
            bridge.OnStartProcess += (exe, args, dir, ms) => { calls.Add($"StartProcess {exe}|{args}|{dir}|{ms}"); return ok; };
            bridge.OnWaitProcess += (o, primary) => { calls.Add($"WaitProcess {o}|{primary}|{o.Timeout}"); return ok.Process; };
            bridge.OnBringToForeground += o => calls.Add($"BringToForeground {o.Option}|{o.TimeoutMs}");
            bridge.OnSendKeysConstant += s => s;
            bridge.OnKnownKey += k => "{" + k + "}";
            bridge.OnSendKeys += (keys, any) => { calls.Add($"SendKeys {keys}|{any}"); return keys; };
            bridge.OnSelectControl += (o, hWnd) =>
            {
                calls.Add($"SelectControl {o}|{o.CustomControlClass}|{hWnd}");
                context.SelectedControlHandle = (IntPtr)9;
                return true;
            };
            bridge.OnSendText += (hWnd, text) => calls.Add($"SendText {hWnd}|{text}");
            bridge.OnLeftClick += (x, y) => calls.Add($"LeftClick {x},{y}");
            bridge.OnSelectBookmarks += o => { calls.Add($"SelectBookmark {o.ContentMatch}|{o.Attribute}"); return true; };
            bridge.OnInteractiveSelectBookmark += (o, restrictTo, message, background) =>
            {
                calls.Add($"InteractiveSelectBookmark {o}|{restrictTo}|{message}|{background}");
                return true;
            };
            bridge.OnLaunchUrl += url => { calls.Add("LaunchUrl " + url); return ok; };
            bridge.OnSaveChanges += () => calls.Add("SaveChanges");
            bridge.OnFetchCredentials += () => { calls.Add("FetchCredentials"); context.CurrentBookmarkModel.Username = "bob"; };
            return bridge;
        }

        static List<string> Execute(string script, Action<DesktopDslExecutionContext> arrange = null)
        {
            var calls = new List<string>();
            var bridge = NewBridge(script, calls);
            arrange?.Invoke(bridge.ExecutionContext);
            Assert.IsTrue(bridge.ExecuteScript(), bridge.AllCompilationErrors);
            Assert.IsFalse(bridge.HasRuntimeError, bridge.LastRuntimeError?.ErrorMessage);
            return calls;
        }

        [TestCase("SendKeys CTRL+ALT+m \"Hi\" TAB ALT+DEL SHIFT+r", "SendKeys ^%(m)Hi{TAB}%({DEL})+(r)|False")]
        [TestCase("SendKeys AnyWindow ALT \"x\" bmUserName", "SendKeys %xalice|True")]
        [TestCase("LogInfo \"User \" + bmUserName; LogError \"bad\"", "LogInfo User alice", "LogError bad")]
        [TestCase("AlertInfo \"Hello\" AlertError \"Oops\", \"Title\"", "AlertInfo Hello|", "AlertError Oops|Title")]
        [TestCase(@"StartProcess bmAppPath Arguments bmAppArgument + "" -u "" + bmUserName StartIn ""C:\Work"" 2500",
            @"StartProcess C:\mail.exe|-q -u alice|C:\Work|2500")]
        [TestCase("WaitProcess \"mail.exe\"", "WaitProcess MatchBy Filename Contains mail.exe|True|10000")]
        [TestCase("WaitProcess Secondary Caption StartsWith \"Inbox\" 3000", "WaitProcess MatchBy Caption StartsWith Constant 'Inbox'|False|3000")]
        [TestCase("WaitProcess Caption bmTitle", "WaitProcess MatchBy Caption Contains Attribute bmTitle|True|10000")]
        [TestCase("BringToForeground AltTab", "BringToForeground AltTab|0")]
        [TestCase("BringToForeground 500", "BringToForeground Auto|500")]
        [TestCase("SelectControl ControlEdit Regex \"^User\" Index 2 0x3E9 SendText bmPassword UnSelect SendText \"lost\"",
            "SelectControl (ControlEdit Regex '^User')[2][ID 1001]||0", "SendText 9|secret")]
        [TestCase("SelectControl ControlTMyEdit", "SelectControl (Custom Contains '')[0][ID ]|TMyEdit|0")]
        [TestCase("LeftClick 10, VerticalMiddle LeftClick HorizontalMiddle, 5", "LeftClick 110,220", "LeftClick 125,205")]
        [TestCase("SelectBookmark Caption EndsWith bmTitle AlertUser", "SelectBookmark EndsWith|bmTitle")]
        [TestCase("InteractiveSelectBookmark SelectOnly InjectUser InjectPassword RestrictTo \"mail.exe\" MessageToUser \"Pick\" AllowBackgroundWindow",
            "InteractiveSelectBookmark SelectOnly, InjectUsername, InjectPassword|mail.exe|Pick|True")]
        [TestCase("LaunchUrl \"https://mail.example/?u=\" + bmUserName", "LaunchUrl https://mail.example/?u=alice")]
        [TestCase("WhenVaultLaunch { SaveChanges }", "SaveChanges")]
        [TestCase(@"LogInfo bmTitle + ""|"" + bmNotes + ""|"" + bmEnc1 + ""|"" + bmEnc2 + ""|"" + bmAppPath + ""|"" + bmAppArgument + ""|"" + bmOldPassword",
            @"LogInfo Mail|n|e1|e2|C:\mail.exe|-q|secret")]
        public void Statement_Raises_Its_Events(string script, params string[] expected)
        {
            CollectionAssert.AreEqual(expected, Execute(script));
        }

        [Test]
        public void Missing_Credentials_Are_Fetched_Before_Use()
        {
            var calls = Execute("LogInfo bmUserName", c =>
            {
                c.CurrentBookmarkModel.Username = null;
                c.CurrentBookmarkModel.CredentialsRequired = true;
            });
            CollectionAssert.AreEqual(new[] { "FetchCredentials", "LogInfo bob" }, calls);
        }

        [Test]
        public void Wait_Sleeps_For_Its_Timeout()
        {
            var watch = Stopwatch.StartNew();
            Execute("Wait 200");
            Assert.That(watch.ElapsedMilliseconds, Is.InRange(190, 900)); // the default is 1000
        }

        [TestCase("", false)]
        [TestCase("EveryTime", true)]
        public void WhenWindow_Block_Runs_When_Resumed(string when, bool everyTime)
        {
            var calls = new List<string>();
            var bridge = NewBridge("WhenWindow \"Log.?in\" ControlEdit Contains \"User\" HeightHigherThan 100 WidthLowerThan 800 "
                + when + " Poll 2500 { SendKeys bmUserName TAB }\nLogInfo \"scheduled\"", calls);
            Assert.IsTrue(bridge.ExecuteScript(), bridge.AllCompilationErrors);
            CollectionAssert.AreEqual(new[] { "LogInfo scheduled" }, calls);

            var context = bridge.ExecutionContext;
            var entry = context.WaitingWhenWindows.Single();
            Assert.AreEqual("Log.?in", entry.WhenWindowCaption);
            Assert.AreEqual("(ControlEdit Contains 'User')[0][ID ]", entry.ControlSelectOptions.ToString());
            Assert.AreEqual(new int?[] { 100, null, null, 800 }, new[] { entry.WindowSizeConstraintOptions.MinimumHeight,
                entry.WindowSizeConstraintOptions.MaximumHeight, entry.WindowSizeConstraintOptions.MinimumWidth,
                entry.WindowSizeConstraintOptions.MaximumWidth });
            Assert.AreEqual(2500, entry.TimeoutMs);
            Assert.AreEqual(!everyTime, entry.SingleShot);
            Assert.IsTrue(context.PollForeground);

            context.WhenWindowHandle = (IntPtr)7;
            context.ResumeExecution(entry);
            context.ResumeExecution(entry);
            var run = "SendKeys alice{TAB}|False";
            CollectionAssert.AreEqual(everyTime ? new[] { "LogInfo scheduled", run, run } : new[] { "LogInfo scheduled", run }, calls);
            Assert.AreEqual((IntPtr)7, entry.WhenWindowHandle);
        }

        [TestCase("", false, false)]
        [TestCase("OnError Terminate", false, false)]
        [TestCase("OnError Terminate AlertUser", true, false)]
        [TestCase("OnError Continue", false, true)]
        [TestCase("OnError Continue AlertUser", true, true)]
        public void OnError_Decides_Alert_And_Continuation(string directive, bool alerts, bool continues)
        {
            var calls = new List<string>();
            var bridge = NewBridge(directive + "\nWaitProcess \"none.exe\"\nLogInfo \"after\"", calls);
            bridge.OnWaitProcess += (o, primary) => null; // the last handler's result counts: no process
            bridge.ExecuteScript();

            Assert.IsTrue(bridge.HasRuntimeError);
            Assert.AreEqual(2, bridge.LastRuntimeError.LineNumber);
            StringAssert.StartsWith("Process not found that matches", bridge.LastRuntimeError.ErrorMessage);
            Assert.AreEqual(alerts, calls.Contains("AlertError " + bridge.LastRuntimeError.ErrorMessage + "|Error Running Desktop Script"), string.Join("\n", calls));
            Assert.AreEqual(continues, calls.Contains("LogInfo after"));
            Assert.AreEqual(!continues, bridge.ExecutionContext.Terminated);
        }
    }
}
