/*
 * Defines the DSL script controller contract: starting a bookmark's script on its own thread, and
 * receiving foreground-window and process-exit notifications from the system monitor.
 */
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;
using System.Collections.Concurrent;
using CalmeMex.Windows.Native;
using CalmeMex.DesktopAgent.SystrayApp.Helpers;
using System.Diagnostics;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl
{
    public interface IDslScriptController
    {
        public bool NotifyNewForegroundWindow(OsEventDetails eventDetails);


        public void NotifyProcessExited(Process process);

        /// <summary>
        /// Starts a new DSL script in a thread
        /// </summary>
        public void StartDesktopDslScriptInThread(ExecutingDesktopBookmarkModel executingBookmarkModel);
    }
}
