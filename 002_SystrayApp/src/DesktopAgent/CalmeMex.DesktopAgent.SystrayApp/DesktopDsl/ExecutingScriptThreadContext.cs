/*
 * Runs one bookmark's desktop DSL script on the calling thread and, if the script must stay
 * resident, keeps that thread in a polling loop until another thread stops it.
 * RunScriptAndStartEventLoop signals the start event, records a "Started" audit entry, executes
 * the script and logs any errors, then enters EventLoop. StopEventLoop runs on another thread: it
 * clears the loop flag under _stopLock, then waits up to ten seconds for the loop to report that
 * it has exited. Terminating is raised after a stop attempt and when the script's process exits,
 * so a listener may receive it from either path.
 */
using CalmeMex.Windows.Native.Win32;
using System;
using System.Diagnostics;
using System.Threading;
using CalmeMex.DesktopAgent.SystrayApp.Helpers;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Windows.Native;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl
{
    public class ExecutingScriptThreadContext
    {
        public Thread ScriptRunThread = null;
        /// <summary>
        /// Caller-supplied event, set just before the script starts so a waiting thread knows the
        /// run has begun; it may be null.
        /// </summary>
        private ManualResetEventSlim _scriptThreadStartSlim;
        /// <summary>
        /// True only while EventLoop is inside its polling loop; StopEventLoop spins on this to
        /// know when the loop has exited.
        /// </summary>
        private volatile bool _eventLoopRunning = false;
        private volatile bool _enableEventLoop = false;
        /// <summary>
        /// Stays set once StopEventLoop runs, so an EventLoop entered afterwards does not start its
        /// loop.
        /// </summary>
        private volatile bool _stopRequested = false;
        private readonly object _stopLock = new object();
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        public event EventHandler<TerminateEventArgs> Terminating;

        public DesktopDslBookmarkScript ExecutingDslScript { get; private set; }

        public ExecutingScriptThreadContext(ManualResetEventSlim scriptThreadStart)
        {
            ExecutingDslScript = new DesktopDslBookmarkScript();
            _scriptThreadStartSlim = scriptThreadStart;
        }

        /// <summary>
        /// Returns false if the loop is still running after ten seconds, polled every 10 ms; either
        /// way Terminating is raised with that result.
        /// </summary>
        public bool StopEventLoop()
        {
            bool result = true;

            _logger.Trace("DSL Event Loop Exiting");

            // Both flags change together under the lock, so EventLoop's check of _stopRequested
            // cannot fall between them.
            lock (_stopLock)
            {
                _stopRequested = true;
                _enableEventLoop = false;
            }

            Stopwatch timeout = new Stopwatch();
            timeout.Start();

            try
            {
                // If EventLoop never started, this flag is already false and the wait ends at
                // once.
                while (_eventLoopRunning)
                {
                    Thread.Sleep(10);
                    if (timeout.ElapsedMilliseconds > 10000)
                    {
                        timeout.Stop();
                        throw new TimeoutException("Timed out while stopping script thread");
                    }
                }
            }
            catch (Exception ex)
            {
                // The timeout is only logged; the caller sees it as a false result.
                _logger.Trace(ex, Logging.LoggerMessageCode.NoExtraInformation);
                result = false;
            }

            Terminating?.Invoke(this, new TerminateEventArgs(result));

            return result;
        }

        private void EventLoop()
        {
            _logger.Trace($"DSL event loop started Vault: {ExecutingDslScript.ExecutionContext.LaunchedFromVault} Bookmark: {ExecutingDslScript.ExecutionContext.CurrentBookmarkModel?.DataSetInstanceId} Hash: {ExecutingDslScript.ExecutionContext.GetHashCode()}");

            // A stop that arrives before this point leaves the loop disabled, and the loop body
            // never runs.
            lock (_stopLock)
            {
                _enableEventLoop = !_stopRequested;
            }

            _eventLoopRunning = true;
            
            // Baseline caption; only later changes from this value count.
            string foregroundWindowText = Win32Helper.GetWindowText(ExecutingDslScript.ExecutionContext.MainWindowHandle);

            while (_enableEventLoop)
            {
                if (ExecutingDslScript.ExecutionContext.PollForeground)
                { 
                    string compareFgInastanceWindowText = Win32Helper.GetWindowText(ExecutingDslScript.ExecutionContext.MainWindowHandle);

                    // Example: the caption goes from "A" to "B", so the script is offered "B"
                    // once; with "B" as the new baseline, nothing fires again until the caption
                    // changes.
                    if (compareFgInastanceWindowText != foregroundWindowText)
                    {
                        _logger.Trace("Polling foreground, caption now " + compareFgInastanceWindowText);

                        ExecutingDslScript.TryToResumeWhenWindow( compareFgInastanceWindowText, ExecutingDslScript.ExecutionContext.MainWindowHandle );
                         
                        foregroundWindowText = compareFgInastanceWindowText;
                    }
                }

                // A thread joining itself can never finish, so this acts as a 250 ms wait between
                // polls.
                Thread.CurrentThread.Join(250);
            }

            _eventLoopRunning = false;

            _logger.Trace("DSL event loop stopped");
        }

        /// <summary>
        /// Blocks the calling thread for as long as the event loop runs. The guard skips the whole
        /// run while a loop is already enabled.
        /// </summary>
        public void RunScriptAndStartEventLoop()
        {
            if (!(_enableEventLoop))
            {
                // Signalled before the audit call and script execution, so a waiter is released
                // even if those steps later fail.
                _scriptThreadStartSlim?.Set();
                _logger.Info($"Starting script for '{ExecutingDslScript.BookmarkModel.Title}'  ID {ExecutingDslScript.BookmarkModel.DataSetInstanceId}");

                // Record that we started the script
                AuditHelper.CreateAuditEvent(
                    Properties.Settings.Default.CalmeMexApiUrl,
                    new AuditEntryModel()
                    {
                        AuditEntryTypeId = (int)AuditAction.Executed,
                        OutcomeLabel = "Started",
                        OutcomeSuccess = true,
                        TargetLabel = ExecutingDslScript.BookmarkModel.Title,
                        TargetRootTable = "DataSetInstance",
                        TargetRootId = ExecutingDslScript.BookmarkModel.DataSetInstanceId,
                        When = DateTime.UtcNow

                    },
                    Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult3.SystemUserIdentifier,
                    Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult3.SessionIdentifier,
                    Model.Common.DesktopClient.ApplicationState.Current.UserContext.LoginResult3.UserSessionId
                    );

                // The loop is entered only when execution reports success and the script's context
                // asks to stay resident.
                if (StartScript() && ExecutingDslScript.ExecutionContext.MustStayResident)
                {
                    EventLoop();
                }
            }
        }

        /// <summary>
        /// Copies the bookmark and its vault origin into the script's execution context; call it
        /// before running the script, which reads that context.
        /// </summary>
        public void AddOrUpdateBookmark(Bookmarks.ExecutingDesktopBookmarkModel executingBookmarkModel)
        {
            ExecutingDslScript.ExecutionContext.LaunchedFromVault = executingBookmarkModel.LaunchedFromVault;
            ExecutingDslScript.ExecutionContext.CurrentBookmarkModel = executingBookmarkModel.Bookmark;
        }

        private bool StopHookMonitorContextThread()
        {
            _logger.Trace("Stopping Hook Monitor thread");

            return true;
        }


        private bool StartScript()
        {
            // Lets a process exit end this context through Terminating without StopEventLoop.
            ExecutingDslScript.ExecutionContext.ProcessScriptExited += ExecutionContext_ProcessScriptExited;

            return ExecuteScript();
        }

        /// <summary>
        /// Logs the script source along with its compilation or runtime errors. The result from
        /// ExecuteScript is returned unchanged, whatever errors were logged.
        /// </summary>
        private bool ExecuteScript()
        {
            bool result = ExecutingDslScript.ExecuteScript();

            // Saved so the Sentry setting can be put back to its earlier value after the error
            // logging below.
            bool enableSentryIo = _logger.WriteToSentryIo;

            // the enhanced desktop logger will automatically write script compilation and runtime errors to Sentry.io 
            // we do not need this, so disable for this block of code
            _logger.WriteToSentryIo = false;

            if (ExecutingDslScript.HasCompilationErrors)
            {
                _logger.Error("Script for bookmark '" + ExecutingDslScript.BookmarkModel.Title + "' has compilation errors, details below");
                _logger.Info("Script Begins:--------------------------------------\r\n" + ExecutingDslScript.BookmarkModel.Script + "\r\nScript Ends:  --------------------------------------");
                foreach (string error in ExecutingDslScript.CompilationErrors)
                {
                    _logger.Error("Error - '" + error + "'");
                }
            }

            if (ExecutingDslScript.HasRuntimeError)
            {
                _logger.Error("Script for bookmark '" + ExecutingDslScript.BookmarkModel.Title + "' has a runtime error, details below");
                _logger.Info("Script Begins:--------------------------------------\r\n" + ExecutingDslScript.BookmarkModel.Script + "\r\nScript Ends:  --------------------------------------");
                _logger.Error(ExecutingDslScript.LastRuntimeError.FormattedTechnicalMessage ?? "");
            }

            // Reset the flag to what it was at the time we entered this method
            _logger.WriteToSentryIo = enableSentryIo;

            return result;
        }

        /// <summary>
        /// Treats the script's process exit as a successful termination.
        /// </summary>
        private void ExecutionContext_ProcessScriptExited(object sender, Process e)
        {
            Terminating?.Invoke(this, new TerminateEventArgs(true));
        }
    }

    /// <summary>
    /// Carries whether termination succeeded: false only when StopEventLoop timed out waiting for
    /// the loop.
    /// </summary>
    public class TerminateEventArgs : EventArgs
    {
        public bool Result { get; set; }

        public TerminateEventArgs()
        {
        }

        public TerminateEventArgs(bool result)
        {
            Result = result;
        }
    }
}
