/*
 * Launches bookmarks by id and finds the bookmarks that match a running process.
 * StartBookmarkWithId drops repeat requests per id using a shared timestamp map guarded by a lock.
 * It then looks the bookmark up in GlobalState, blocks while a dirty bookmark is refreshed, and
 * waits in the background for a master-password unlock. StartExecuting wraps the bookmark in an
 * ExecutingDesktopBookmarkModel marked as launched from the vault, and StartScript hands that to
 * the DSL script controller. CandidatesForProcess maps a process owned by a running vault-launched
 * script straight to its bookmark; otherwise it matches bookmarks by process name and executable
 * path substrings.
 */
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
using CalmeMex.Windows.Native;
using CalmeMex.BookmarksList;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rectangle = System.Drawing.Rectangle;
using Win32 = CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.Bookmarks
{
    public class BookmarkDslBroker
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Static, so each constructed broker replaces the list for every caller.
        /// </summary>
        public static IList<DesktopBookmarkModel> BookmarksList;
        /// <summary>
        /// UTC time of the last accepted launch request per bookmark id. It also serves as the lock
        /// object for those requests.
        /// </summary>
        private static Dictionary<int, DateTime> _bookmarkLaunchTimes = new Dictionary<int, DateTime>();
        private const int BookmarkLaunchDenySeconds = 2;

        public BookmarkDslBroker(IList<DesktopBookmarkModel> desktopBookmarksList)
        {
            BookmarksList = desktopBookmarksList;
        }

        /// <summary>
        /// Returns as soon as the controller has been asked to start the script on its own thread.
        /// </summary>
        public static void StartScript(ExecutingDesktopBookmarkModel executingDesktopBookmarkModel)
        {
            DslScriptController.Current.StartDesktopDslScriptInThread(executingDesktopBookmarkModel);
        }

        public static void StartBookmarkWithId(int bookmarkId)
        {

            // The lookup, removal and insert happen under one lock, so two near-simultaneous
            // requests for the same id cannot both pass the check.
            lock (_bookmarkLaunchTimes)
            {
                if (_bookmarkLaunchTimes.TryGetValue(bookmarkId, out var launchTime))
                {
                    // Example: a launch accepted at 10:00:00.0 blocks a repeat at 10:00:01.5, and
                    // the stored time is not refreshed. A request at 10:00:02.0 or later proceeds,
                    // so the window counts from the last accepted launch.
                    if (DateTime.UtcNow < launchTime.AddSeconds(BookmarkLaunchDenySeconds))
                    {
                        _logger.Trace($"Bookmark Id {bookmarkId} last launch requested under {2} seconds ago, so ignoring");
                        return;
                    }

                    // Dictionary.Add throws on an existing key, so the old entry is removed first.
                    _bookmarkLaunchTimes.Remove(bookmarkId);
                }

                _bookmarkLaunchTimes.Add(bookmarkId, DateTime.UtcNow);
            }

            // The as cast yields null for bookmarks of another model type, which are then treated
            // as not found.
            var bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(p => p.DataSetInstanceId == bookmarkId) as DesktopBookmarkModel;

            if (bookmark == null)
            {
                _logger.Error($"Vault launch for bookmarkId {bookmarkId} failed; bookmark not found in agent");
                return;
            }
            if (bookmark.Dirty)
            {
                _logger.Info("Bookmark dirty during OS Launch. Updating early");
                // The update event is raised on a pool thread so this thread is free to poll for
                // the result.
                Task.Run(() =>
                {
                    GlobalState.Instance.UpdateEvents.RaiseDataSetInstanceUpdatedOrRoleAddedEvent(bookmark.DataSetInstanceId);
                });

                var i = 0;
                // The bookmark is re-read on each pass because the update may replace the instance
                // held in GlobalState. The check i > 30 first succeeds when i is 31, after 31
                // one-second sleeps, so the wait lasts about 31 seconds.
                while (bookmark.Dirty)
                {
                    // max wait time
                    if (i > 30)
                    {
                        _logger.Error("Update for bookmark timed out. Exiting loop.");
                        return;
                    }
                        
                    Thread.Sleep(1000);

                    bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(p => p.DataSetInstanceId == bookmarkId) as DesktopBookmarkModel;
                    _logger.Info("Waiting on Update response.");
                    i++;
                }

                _logger.Info("Drity Bookmark updated.");
            }
               

            // Used only in logs and notifications; for example, an empty title for id 42 becomes
            // "Bookmark/app 42".
            var title = string.IsNullOrWhiteSpace(bookmark.Title) ? $"Bookmark/app {bookmark.DataSetInstanceId}" : $"\"{bookmark.Title}\"";

            // The wait is started only for master-password locks when WaitingUntilBookmarkUnlocked
            // reports false. If it reports true, the code falls through, and because LockedBy is
            // not None the request ends without a launch.
            if (bookmark.LockedBy == BookmarkLockMethod.LockedByMasterPassword && !GlobalState.WaitingUntilBookmarkUnlocked(bookmark))
            {
                var task = GlobalState.WaitUntilBookmarkUnlocked(bookmark);
                _logger.Trace("Waiting for " + title + " to be unlocked.");
                Task.Run(() =>
                {

                    // Waits at most 30 seconds for the unlock task; its result is the bookmark
                    // that gets run.
                    if (task.Wait(TimeSpan.FromSeconds(30)))
                    {
                        StartExecuting(task.Result);
                    }
                    else
                    {
                        // On timeout the pending wait is dropped and the bookmark is re-read. It
                        // launches if it is no longer locked; otherwise the user is told it is
                        // still locked.
                        GlobalState.ForgetBookmarkUnlocked(bookmark);
                        bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(p => p.DataSetInstanceId == bookmarkId) as DesktopBookmarkModel;
                        if (bookmark == null)
                        {
                            _logger.Error($"Bookmark/app {bookmarkId} no longer exists.");
                        }
                        else
                        {
                            if (bookmark.LockedBy == BookmarkLockMethod.None)
                            {
                                StartExecuting(bookmark);
                            }
                            else
                            {
                                AgentUiApplicationContext.Current.ShowInfoNotificationMessage("A bookmark/app wasn't unlocked", title + " is still locked.");
                            }
                        }
                    }
                }).ConfigureAwait(false);

                // Returns at once; any launch happens on the background task.
                return;
            }

            // Lock methods other than None and master password reach this point and launch
            // nothing.
            if (bookmark.LockedBy == BookmarkLockMethod.None)
            {
                StartExecuting(bookmark);
            }
        }

        private static void StartExecuting(DesktopBookmarkModel bookmark)
        {
            if (bookmark.EnforcedAccountAppAccessPolicyId != null)
            {
                // The enforced policy is locked before the script starts.
                GlobalState.Instance.Bookmarks.LockBookmarkOrWorkgroup(bookmark.EnforcedAccountAppAccessPolicyId.Value);
            }

            StartScript(new ExecutingDesktopBookmarkModel(bookmark) { LaunchedFromVault = true });
        }
    }


    public static class DesktopBookmarksListExtensions
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Bookmarks that are not enabled for OS launch are left out when matching from an OS
        /// event.
        /// </summary>
        public static IEnumerable<DesktopBookmarkModel> CandidatesForProcess(this IEnumerable<DesktopBookmarkModel> bookmarks, OsEventDetails osEventDetails)
        {
            return CandidatesForProcess(bookmarks, osEventDetails.Process, true);
        }

        /// <summary>
        /// Exceptions are caught and logged, including those for null arguments, and the empty list
        /// is returned. Candidates are assigned only after both matches succeed.
        /// </summary>
        public static IEnumerable<DesktopBookmarkModel> CandidatesForProcess(this IEnumerable<DesktopBookmarkModel> bookmarks, Process process, bool AllowOsLaunchOnly)
        {

            var candidateBookmarks = new List<DesktopBookmarkModel>();

            try
            {
                if (process == null)
                {
                    throw new ArgumentNullException("process");
                }

                if (bookmarks == null)
                {
                    throw new ArgumentNullException("bookmarks");
                }

                // When no entry matches, the default pair's Key is null.
                var executingDsl = GlobalState.Instance.ExecutingScriptThreadContexts.FirstOrDefault(p => p.Key.ExecutingDslScript?.ExecutionContext?.ScriptProcess?.Id == process.Id).Key;

                // A process started by a vault-launched script maps only to its own bookmark,
                // without the AllowOsLaunch filter.
                if (executingDsl != null && executingDsl.ExecutingDslScript.ExecutionContext.LaunchedFromVault == true)
                {
                    candidateBookmarks.Add(executingDsl.ExecutingDslScript.BookmarkModel);

                    return candidateBookmarks;
                }

                // Lowercased once so every substring test below is case-insensitive.
                var processName = process.ProcessName.ToLowerInvariant();



                // This Where is lazy, so its predicate, including the HasExited check, runs again
                // on each enumeration: the Count in the log and the final Union.
                var processNameMatches = bookmarks.Where(p =>
                {
                    if (AllowOsLaunchOnly && !p.AllowOsLaunch)
                    {
                        return false;
                    }

                    if (process?.HasExited != false)
                    {
                        return false;
                    }

                    // Substring match, so a target of "notepad" also matches the process name
                    // "notepad++".
                    return !String.IsNullOrEmpty(p.TargetProcessOrFilename) ? processName.Contains(p.TargetProcessOrFilename.ToLowerInvariant()) : false;

                }) ?? new List<DesktopBookmarkModel>();

                _logger.Trace($"Process name '{processName}' matches: {processNameMatches.Count()} from {bookmarks.Count()} bookmarks");

                IEnumerable<DesktopBookmarkModel> fileNameMatches = new List<DesktopBookmarkModel>();
                try
                {
                    // A failure here only loses filename matches; the inner catch keeps the name
                    // matches.
                    var processFileName = Win32.Win32Helper.GetProcessFileName(process).ToLowerInvariant();

                    _logger.Debug($"FileName of detected process ID {process.Id} is : {processFileName}");

                    if (!String.IsNullOrEmpty(processFileName))
                    {
                        fileNameMatches = bookmarks.Where(p =>
                        {
                            if (AllowOsLaunchOnly && !p.AllowOsLaunch)
                            {
                                return false;
                            }

                            if (process?.HasExited != false)
                            {
                                return false;
                            }

                            // A bookmark also matches when its CommandLineArguments text appears
                            // within the lowercased executable path.
                            return !String.IsNullOrEmpty(p.TargetProcessOrFilename) && processFileName.Contains(p.TargetProcessOrFilename.ToLowerInvariant())
                               || (!String.IsNullOrEmpty(p.CommandLineArguments) && processFileName.Contains(p.CommandLineArguments.ToLowerInvariant()));
                        }) ?? new List<DesktopBookmarkModel>();
                    }

                    _logger.Trace($"File name matches: {fileNameMatches.Count()} from {bookmarks.Count()} bookmarks");
                }
                catch (Exception excep)
                {
                    _logger.Debug(excep, "Finding process candidiate by filename threw: " + excep.Message);
                }

                // ToList forces both lazy queries to run here, and Union already removes
                // duplicates by default equality.
                candidateBookmarks = processNameMatches.Union(fileNameMatches).Distinct().ToList();
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Finding process candidiate threw: " + e.Message);
            }

            return candidateBookmarks;
        }
    }
}
