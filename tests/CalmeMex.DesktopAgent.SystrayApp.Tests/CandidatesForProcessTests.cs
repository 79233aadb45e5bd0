using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.Model.Common.Bookmarks;
using NUnit.Framework;

namespace CalmeMex.DesktopAgent.SystrayApp.Tests
{
    /// <summary>
    /// The bookmarks HookedEventResponder offers for a program the user launched: those for OS launch whose target is in the process's name or its executable's path
    /// </summary>
    public class CandidatesForProcessTests
    {
        private Process _launched;

        [SetUp]
        public void LaunchProgram()
        {
            _launched = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });
            // until the child has exec'd, its name is the test host's
            SpinWait.SpinUntil(() => { _launched.Refresh(); return _launched.ProcessName == "sleep"; }, 5000);
        }

        [TearDown]
        public void EndProgram()
        {
            if (!_launched.HasExited)
                _launched.Kill();
            _launched.Dispose();
        }

        [Test]
        public void OsLaunchBookmarkForTheProgramIsTheCandidate()
        {
            var byName = Bookmark(1, "sleep", osLaunch: true);
            var otherProgram = Bookmark(2, "notepad", osLaunch: true);
            var notForOsLaunch = Bookmark(3, "sleep", osLaunch: false);

            var candidates = new[] { byName, otherProgram, notForOsLaunch }.CandidatesForProcess(_launched, true).ToList();

            CollectionAssert.AreEqual(new[] { byName }, candidates);
        }

        [Test]
        public void BookmarkNamingTheExecutablesPathIsACandidate()
        {
            var byPath = Bookmark(1, "bin/sleep", osLaunch: true);
            var otherPath = Bookmark(2, "bin/cat", osLaunch: true);

            var candidates = new[] { byPath, otherPath }.CandidatesForProcess(_launched, true).ToList();

            CollectionAssert.AreEqual(new[] { byPath }, candidates);
        }

        [Test]
        public void ScriptsMayAlsoUseBookmarksNotForOsLaunch()
        {
            var forOsLaunch = Bookmark(1, "sleep", osLaunch: true);
            var notForOsLaunch = Bookmark(3, "sleep", osLaunch: false);

            var candidates = new[] { forOsLaunch, notForOsLaunch }.CandidatesForProcess(_launched, false).ToList();

            CollectionAssert.AreEquivalent(new[] { forOsLaunch, notForOsLaunch }, candidates);
        }

        [Test]
        public void ExitedProgramHasNoCandidates()
        {
            _launched.Kill();
            _launched.WaitForExit(5000);

            var candidates = new[] { Bookmark(1, "sleep", osLaunch: true) }.CandidatesForProcess(_launched, true).ToList();

            Assert.IsEmpty(candidates);
        }

        private static DesktopBookmarkModel Bookmark(int id, string target, bool osLaunch)
        {
            return new DesktopBookmarkModel { DataSetInstanceId = id, Title = "App " + id, TargetProcessOrFilename = target, AllowOsLaunch = osLaunch };
        }
    }
}
