using System;
using System.Windows.Forms;
using CalmeMex.Data;
using CalmeMex.DomainSpecificLanguages.UserRunTime;
using CalmeMex.Logging;
using CalmeMex.DesktopAgent.WindowsService.DesktopDsl;
using CalmeMex.DesktopAgent.WindowsService.Bookmarks;
using System.Collections.Generic;
using System.Linq;
using CalmeMex.Desktop.Service.Helpers;
using CalmeMex.Data.Services.DesktopPublish;
using System.Collections.Concurrent;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.DesktopAgent.WindowsService.Properties;

namespace CalmeMex.DesktopAgent.WindowsService.Bookmarks
{
    public class BookmarkDslBroker
    {
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Store of bookmark types of process launches, so that if a vault launch or script intiated desktop bookmark execution
        /// is sequenced close to an os launch, then that execution is ignored.  This prevents unintentional stacking of 
        /// desktop application launches, which is undesirable as a spontaneous user action
        /// </summary>
        private static Dictionary<int, DateTime> _bookmarkLaunchTimes = new Dictionary<int, DateTime>();

        /// <summary>
        /// Event receiver for publish and unpublish of a bookmark
        /// </summary>
        HubProxyUpdateEvents _updateEvents;

        public static IList<DesktopBookmarkModel> BookmarksList;

        /// <summary>
        /// Constructor which publishes the bookmark list so that Scriptor User >Bookmarks can repopulate if the agent stops and starts
        /// </summary>
        /// <param name="desktopBookmarksList">List of bookmarks to play</param>
        public BookmarkDslBroker(IList<DesktopBookmarkModel> desktopBookmarksList)
        {
            BookmarksList = desktopBookmarksList;            
        }

        /// <summary>
        /// Starts the script of an executing bookmark in its own thread
        /// </summary>
        /// <param name="executingDesktopBookmarkModel">Its execution and bookmark</param>
        public static void StartScript(ExecutingDesktopBookmarkModel executingDesktopBookmarkModel)
        {
            // Start a thread which watches the foreground window to pause, when it loses focus and wakes when it regains
            DslScriptController.Current.StartDesktopDslScriptInThread(executingDesktopBookmarkModel);
        }

        public static void StartBookmarkWithId(int bookmarkId)
        {
            //Don't kick off a bookmark if it has been done within the last second and a half
            if (_bookmarkLaunchTimes.TryGetValue(bookmarkId, out var lastLaunchTime))
            {
                if (DateTime.UtcNow < lastLaunchTime.AddSeconds(1.5))
                {
                    _logger.Trace($"Bookmark Id {bookmarkId} last launch requested under 1.5 seconds ago, so ignoring");
                    return;
                }
                _bookmarkLaunchTimes.Remove(bookmarkId);
            }

            _bookmarkLaunchTimes.Add(bookmarkId, DateTime.UtcNow);

            var bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(p => p.DataSetInstanceId == bookmarkId) as DesktopBookmarkModel;
            if (bookmark == null)
            {
                _logger.Error($"Vault launch for bookmarkId {bookmarkId} failed; bookmark not found in agent");
                return;
            }
            StartScript(new ExecutingDesktopBookmarkModel(bookmark) { LaunchedFromVault = true });
        }
    }
}
