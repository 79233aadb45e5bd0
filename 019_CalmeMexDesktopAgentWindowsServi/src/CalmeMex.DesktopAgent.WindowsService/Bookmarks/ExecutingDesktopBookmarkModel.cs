using CalmeMex.Data;
using System.Diagnostics;

namespace CalmeMex.DesktopAgent.WindowsService.Bookmarks
{
    /// <summary>
    /// When an (already running) bookmark is launched from the vault or simply detected from an application launch, 
    /// then the 
    /// bookmark is wrapped into an 'executing' object and communicated to the 
    ///  execution context for that bookmark, via the ScriptController
    /// The bookmark ExecutingProcess is an acquired resource on the back of the launched from vault and contains
    ///  handle for the located process
    /// </summary>
    public class ExecutingDesktopBookmarkModel
    {
        /// <summary>
        /// Launched from vault is the indication that the user explicitly requested that the application be started with the particular
        /// bookmark.  You can assume that this is tantamount to authorisation to use more powerful more powerful features such as
        /// UI manipulation because they should have known the risk.
        /// </summary>
        public bool LaunchedFromVault { get; set; }

        /// <summary>
        /// Associated bookmarks
        /// </summary>
        public DesktopBookmarkModel Bookmark { get; set; }

        public Process ExecutingProcess{ get; set; }

        public ExecutingDesktopBookmarkModel(DesktopBookmarkModel desktopBookmarkModel)
        {
            Bookmark = desktopBookmarkModel;
        }
    }
}
