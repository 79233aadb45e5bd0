/*
 * Holds the bookmark for one script run, the process started for it, and a flag that
 * StartExecuting sets for vault launches.
 */
using CalmeMex.Model.Common.Bookmarks;
using System.Diagnostics;
using Rectangle = System.Drawing.Rectangle;

namespace CalmeMex.DesktopAgent.SystrayApp.Bookmarks
{
    public class ExecutingDesktopBookmarkModel
    {
        public Process ExecutingProcess { get; set; }
        public bool LaunchedFromVault { get; set; } = false;
        public DesktopBookmarkModel Bookmark { get; set; }

        public ExecutingDesktopBookmarkModel(DesktopBookmarkModel desktopBookmarkModel)
        {
            Bookmark = desktopBookmarkModel;
        }
    }
}
