using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.DesktopAgent.SystrayApp.Helpers;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Windows.Native;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    public class DesktopDslProcessHelperTests
    {
        private FakeWin32Helper _win32;
        private DesktopDslProcessHelper _helper;

        [SetUp]
        public void MakeHelper()
        {
            _win32 = new FakeWin32Helper();
            var constructor = typeof(DesktopDslProcessHelper).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(ILogger), typeof(IWin32Helper), typeof(IDslScriptController) }, null);
            _helper = (DesktopDslProcessHelper)constructor.Invoke(new object[] { new NullLogger(), _win32, new FakeScriptController() });
        }

        [Test]
        public void OsStartedProcessIsFoundByItsNameOrItsFile()
        {
            var notepad = _win32.Launched(4242, "notepad", @"C:\Windows\System32\notepad.exe");
            _helper.AddOsStartedProcess(notepad);

            Assert.AreSame(notepad, _helper.FindOsStartedProcessContaining("Notepad"));
            Assert.AreSame(notepad, _helper.FindOsStartedProcessContaining("system32\\notepad.exe"));
            Assert.IsNull(_helper.FindOsStartedProcessContaining("calc"));
            Assert.IsFalse(_helper.ProcessWasStartedByVault(4242));
        }

        [Test]
        public void FindProcessByNameTakesAnOsStartedProcessOnlyForAnOsLaunchableBookmark()
        {
            var notepad = _win32.Launched(4242, "notepad", @"C:\Windows\System32\notepad.exe");
            _helper.AddOsStartedProcess(notepad);
            var options = new ProcessMatchOptions { ExecutableFilename = "notepad.exe" };

            Assert.AreSame(notepad, _helper.FindProcessByName(options, true));
            Assert.IsNull(_helper.FindProcessByName(options, false));
        }

        [Test]
        public void ExitedProcessIsNotChosen()
        {
            var notepad = _win32.Launched(4242, "notepad", @"C:\Windows\System32\notepad.exe");
            _helper.AddOsStartedProcess(notepad);
            notepad.Exit();

            Assert.IsNull(_helper.FindOsStartedProcessContaining("notepad"));
        }

        [Test]
        public void ForegroundProcessIsChosenWhenNoKnownProcessMatches()
        {
            var current = Process.GetCurrentProcess();
            _win32.Foreground = new IntPtr(77);
            _win32.ProcessIds[_win32.Foreground] = current.Id;

            var foreground = _helper.FindProcessByName(new ProcessMatchOptions { ExecutableFilename = current.ProcessName }, true);
            var other = _helper.FindProcessByName(new ProcessMatchOptions { ExecutableFilename = "notepad.exe" }, true);

            Assert.IsNotNull(foreground);
            Assert.AreEqual(current.Id, foreground.Id);
            Assert.IsNull(other);
        }

        [Test]
        public void NoForegroundWindowMeansNoProcess()
        {
            _win32.Foreground = IntPtr.Zero;

            Assert.IsNull(_helper.ForegroundProcessIfMatch(new ProcessMatchOptions { ExecutableFilename = Process.GetCurrentProcess().ProcessName }));
        }

        private sealed class FakeWin32Helper : IWin32Helper
        {
            private readonly Dictionary<int, string> _fileNames = new Dictionary<int, string>();

            public IntPtr Foreground { get; set; }

            public Dictionary<IntPtr, string> Captions { get; } = new Dictionary<IntPtr, string>();

            public Dictionary<IntPtr, int> ProcessIds { get; } = new Dictionary<IntPtr, int>();

            public FakeProcess Launched(int id, string name, string fileName)
            {
                _fileNames[id] = fileName;
                return new FakeProcess(id, name);
            }

            public string GetProcessFileName(MockableProcess process) => _fileNames[process.Id];

            public Rectangle GetApplicationBounds(IntPtr hWnd) => Rectangle.Empty;

            public IntPtr GetForegroundWindow() => Foreground;

            public string GetWindowText(IntPtr hWnd) => Captions.TryGetValue(hWnd, out var caption) ? caption : "";

            public int GetProcessIdOfHandle(IntPtr hWnd) => ProcessIds.TryGetValue(hWnd, out var id) ? id : 0;
        }

        private sealed class FakeProcess : MockableProcess
        {
            private readonly int _id;
            private readonly string _name;
            private bool _exited;

            public FakeProcess(int id, string name)
            {
                _id = id;
                _name = name;
            }

            public void Exit() => _exited = true;

            public override int Id => _id;

            public override string ProcessName => _name;

            public override bool HasExited => _exited;

            public override bool EnableRaisingEvents { get; set; }

            public override event EventHandler Exited
            {
                add { }
                remove { }
            }
        }

        private sealed class FakeScriptController : IDslScriptController
        {
            public bool NotifyNewForegroundWindow(OsEventDetails eventDetails) => false;

            public void NotifyProcessExited(Process process)
            {
            }

            public void StartDesktopDslScriptInThread(ExecutingDesktopBookmarkModel executingBookmarkModel)
            {
            }
        }
    }
}
