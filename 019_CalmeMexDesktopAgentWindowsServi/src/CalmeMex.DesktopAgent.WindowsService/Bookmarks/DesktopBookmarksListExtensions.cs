using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalmeMex.Data;
using CalmeMex.DesktopAgent.WindowsService.SystemMonitor;
using CalmeMex.Logging;
using CalmeMex.DesktopAgent.WindowsService.DesktopDsl;

namespace CalmeMex.DesktopAgent.WindowsService.Bookmarks
{
    public static class DesktopBookmarksListExtensions
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        ///     Locates any matching bookmarks to the running process specified in the process watcher, and
        ///     returns a list of them, on the basis of either filename or process name match
        /// </summary>
        /// <param name="bookmarks">Bookmarks list</param>
        /// <param name="osEventDetails">Details of the process for which bookmark(s) are required</param>
        /// <returns>Zero or more matching desktop bookmards</returns>
        public static IEnumerable<DesktopBookmarkModel> CandidatesForProcess(
            this IEnumerable<DesktopBookmarkModel> bookmarks, OsEventDetails osEventDetails)
        {
            return CandidatesForProcess(bookmarks, osEventDetails.Process, true);
        }


        /// <summary>
        ///     Locates any matching bookmarks to the running process specified in the process watcher, and
        ///     returns a list of them, on the basis of either filename or process name match
        /// </summary>
        /// <param name="bookmarks">Bookmarks list</param>
        /// <param name="process">Process to match the bookmark to</param>
        /// <param name="AllowOsLaunchOnly">When true, only matches bookmarks with AllowOsLaunch = true; otherwise matches any bookmarks</param>      
        /// <returns>Zero or more matching desktop bookmards</returns>
        public static IEnumerable<DesktopBookmarkModel> CandidatesForProcess(
            this IEnumerable<DesktopBookmarkModel> bookmarks, Process process, bool AllowOsLaunchOnly)
        {
            var result = new List<DesktopBookmarkModel>();
            try
            {
                if (process == null) //no bookmark for any null process
                {
                    throw new ArgumentNullException(nameof(process));
                }

                if (bookmarks == null)
                {
                    throw new ArgumentNullException(nameof(bookmarks));
                }


                //If foreground process has vault launched process, that supersedes gets priority and is automatically associated with the bookmark
                if (GlobalState.Instance.ExecutingScriptThreadContexts.FirstOrDefault(p => p.Key.ExecutingDslScript?.ExecutionContext?.ScriptProcess?.Id == process.Id).Key is ExecutingScriptThreadContext matchedThread && matchedThread.ExecutingDslScript.ExecutionContext.LaunchedFromVault)
                {
                    result.Add(matchedThread.ExecutingDslScript.BookmarkModel);
                    return result;
                }

                var processName = process.ProcessName.ToLowerInvariant();

                //Candidates to match by process name (normally part of filename, e.g. 'outlook')
                var matchProcessByProcessName = bookmarks.Where(p =>
                                                         (!AllowOsLaunchOnly || (AllowOsLaunchOnly && p.AllowOsLaunch)) && process?.HasExited == false &&
                                                         !string.IsNullOrEmpty(p.TargetProcessOrFilename) &&
                                                         processName.Contains(p.TargetProcessOrFilename.ToLowerInvariant())) ??
                                                     new List<DesktopBookmarkModel>();

                _logger.Trace(
                    $"Process name '{processName}' matches: {matchProcessByProcessName.Count()} from {bookmarks.Count()} bookmarks");

                IEnumerable<DesktopBookmarkModel> matchProcessesByFilename = new List<DesktopBookmarkModel>();
                try
                {
                    //Matching can occur against any command line argument in the folder, since its OS launch
                    var fileName = GlobalState.Instance.GetProcessFilename(process).ToLowerInvariant();
                    _logger.Debug($"FileName of detected process ID {process.Id} is : {fileName}");
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        //Candidates for match by filename/path
                        matchProcessesByFilename = bookmarks.Where(p => (!AllowOsLaunchOnly || (AllowOsLaunchOnly && p.AllowOsLaunch)) && process?.HasExited == false &&
                                                                        ((!string.IsNullOrEmpty(p.TargetProcessOrFilename) && fileName.Contains(p.TargetProcessOrFilename.ToLowerInvariant())) ||
                                                                        (!string.IsNullOrEmpty(p.CommandLineArguments) && fileName.Contains(p.CommandLineArguments.ToLowerInvariant())))) ??
                                                  new List<DesktopBookmarkModel>();
                    }
                    _logger.Trace(
                        $"File name matches: {matchProcessesByFilename.Count()} from {bookmarks.Count()} bookmarks");
                }
                catch (Exception ex)
                {
                    _logger.Debug(ex, $"Finding process candidiate by filename threw: {ex.Message}");
                }

                //Result is union of matches; cannot assume that multiple matches will be found, either by process name
                result = matchProcessByProcessName.Union(matchProcessesByFilename).Distinct().ToList();
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, $"Finding process candidiate threw: {ex.Message}");
            }
            return result;
        }
    }
}
