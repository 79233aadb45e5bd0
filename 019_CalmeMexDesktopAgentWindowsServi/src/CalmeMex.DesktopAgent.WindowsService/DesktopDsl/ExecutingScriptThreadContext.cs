using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using CalmeMex.DesktopAgent.WindowsService.Bookmarks;
using CalmeMex.DesktopAgent.WindowsService.Controls;
using CalmeMex.DomainSpecificLanguages;
using CalmeMex.DomainSpecificLanguages.UserRunTime;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Windows.Native.Win32;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Interfaces;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.DesktopAgent.WindowsService.Properties;
using CalmeMex.Desktop.Service.Helpers;

namespace CalmeMex.DesktopAgent.WindowsService.DesktopDsl
{
    /// <summary>
    ///     Context for a DSL script, containing its execution and the thread that it is executing within
    /// </summary>
    public class ExecutingScriptThreadContext
    {
        /// <summary>
        ///     Shared logger (enhanced version)
        /// </summary>
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        ///     Context's associated script thread
        /// </summary>
        public Thread ScriptRunThread;
        /// <summary>
        ///     Event loop run cycle delay timer, issues Tick after delay
        /// </summary>
        private readonly System.Windows.Forms.Timer _delayLoopStartTimer = new System.Windows.Forms.Timer();
        /// <summary>
        ///     Script thread start lock - an optional manual-reset lock which is to be set when the script is running and cleared
        ///     when the script or its context is to be terminated
        /// </summary>
        private readonly ManualResetEventSlim _scriptThreadStartSlim;

        /// <summary>
        ///     Event raised when thread and possibly script is to be terminated. Second property identifies whether termination
        ///     declared a good outcome
        /// </summary>
        public event EventHandler<bool> Terminating;

        /// <summary>
        ///     Associated script thread was stopped by signalling that the event loop stops, so ensure we can wait for the event
        ///     loop to finished before allowing thread to destruct, because the thread object has a field to notify another thread
        ///     when finishing
        /// </summary>
        private volatile bool _eventLoopRunning;
        /// <summary>
        ///     Signal to event loop that it is to stop
        /// </summary>
        private volatile bool _enableEventLoop;
        /// <summary>
        /// Set under _stopLock together with _enableEventLoop, so a stop that arrives before
        /// EventLoop has begun is still seen when the loop enables itself.
        /// </summary>
        private volatile bool _stopRequested;
        private readonly object _stopLock = new object();

        /// <summary>
        ///     The executing process.
        /// </summary>
        public DesktopDslBookmarkScript ExecutingDslScript { get; private set; }

        /// <summary>
        ///     Actual dictionary of executing contexts
        /// </summary>
        private ConcurrentDictionary<ExecutingScriptThreadContext, object> executingScriptThreadContexts;


        /// <summary>
        ///     Constructor, sets up timer for delayed loop start
        /// </summary>
        /// <param name="scriptThreadStart">An optional manual-reset script thread starter lock</param>
        public ExecutingScriptThreadContext(ManualResetEventSlim scriptThreadStart)
        {
            //Create DSL script instance and its executing context
            ExecutingDslScript = new DesktopDslBookmarkScript();

            _scriptThreadStartSlim = scriptThreadStart;

            // This property must be assigned before the loop is started.
            _delayLoopStartTimer.Enabled = true;
            // Tick is raised through the message loop of the thread that created the timer, so
            // nothing runs until that thread pumps messages. With 20 ms, the first tick comes
            // about 20 ms after that.
            _delayLoopStartTimer.Interval = 20;
            // The handler is attached after Enabled is set. No tick can be dispatched before the
            // constructor returns, so none is lost.
            _delayLoopStartTimer.Tick += _delayLoopStartTimer_Tick;
        }

        /// <summary>
        ///     Tick of the delayed loop start timer, disable it and run the loop and script
        /// </summary>
        /// <param name="sender">Who issued the tick</param>
        /// <param name="e">Event args</param>
        private void _delayLoopStartTimer_Tick(object sender, EventArgs e)
        {
            // Disabled first so the tick acts once. RunScriptAndStartEventLoop can block here
            // inside EventLoop, and a still-enabled timer would tick again and rerun the script
            // after it returns.
            _delayLoopStartTimer.Enabled = false;

            RunScriptAndStartEventLoop();
        }

        /// <summary>
        ///     Main entry point to action a context, kick off timer for delayed loop start
        /// </summary>
        public void InitialiseEventLoop()
        {
            _delayLoopStartTimer.Start();
        }

        /// <summary>
        ///     Stops the thread's associated script, terminates the event loop if it is applicable then invokes termination
        /// </summary>
        /// <returns>Operation success</returns>
        public bool StopEventLoop()
        {
            // Stays true unless waiting for the loop times out or throws.
            var soundOutcome = true;

            _logger.Trace("DSL Event Loop Exiting");

            // Turn off the event loop.
            lock (_stopLock)
            {
                _stopRequested = true;
                _enableEventLoop = false;
            }

            var stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                // EventLoop clears this flag only after it leaves its while loop.
                while (_eventLoopRunning)
                {
                    // Polling was specified, so can wait a while.
                    Thread.Sleep(10);
                    // Polled every 10 ms, so the 10000 ms limit allows about 1000 checks. The loop
                    // itself notices a stop within about one 250 ms wait.
                    if (stopWatch.ElapsedMilliseconds > 10000)
                    {
                        stopWatch.Stop();
                        // Caught just below. It turns into a false outcome rather than escaping,
                        // and Terminating is still raised.
                        throw new TimeoutException("Timed out while stopping script thread");
                    }
                }
            }
            catch (Exception exception)
            {
                _logger.Trace(exception);
                soundOutcome = false;
            }

            // Notify that thread has stopped
            Terminating?.Invoke(this, soundOutcome);

            return soundOutcome;
        }

        /// <summary>
        ///     Runs an event loop which polls the foreground window to resume the script when it becomes active, terminating
        ///     when it loses context and MustStayResident is false (since if it must stay, the process has exited or will not
        ///     leave
        ///     a window so there is no point checking for existence of main window)
        /// </summary>
        private void EventLoop()
        {
            _logger.Trace(
                $"DSL event loop started Vault: {ExecutingDslScript.ExecutionContext.LaunchedFromVault} Bookmark: {ExecutingDslScript.ExecutionContext.CurrentBookmarkModel?.DataSetInstanceId} Hash: {ExecutingDslScript.ExecutionContext.GetHashCode()}");

            // Turn on the event loop.
            lock (_stopLock)
            {
                // Taken under the same lock as StopEventLoop. Without it, this line could turn the
                // loop back on after a stop had already cleared it, and the loop would never exit.
                _enableEventLoop = !_stopRequested;
            }
            _eventLoopRunning = true;

            // Set initial caption
            var oldCaption = Win32Helper.GetWindowText(ExecutingDslScript.ExecutionContext.MainWindowHandle);
            // Starts equal to the caption at loop start, so only later changes trigger a resume.
            var currentCaption = oldCaption;

            while (_enableEventLoop)
            {
                // Read on every pass, so polling can be turned on or off while the loop runs.
                if (ExecutingDslScript.ExecutionContext.PollForeground)
                {
                    currentCaption = Win32Helper.GetWindowText(ExecutingDslScript.ExecutionContext.MainWindowHandle);
                    // The script is resumed only on a change of caption, not on every 250 ms poll.
                    if (currentCaption != oldCaption)
                    {
                        _logger.Trace($"Polling foreground, caption now {currentCaption}");
                        ExecutingDslScript.TryToResumeWhenWindow(currentCaption,
                            ExecutingDslScript.ExecutionContext.MainWindowHandle);
                        oldCaption = currentCaption;
                    }
                }

                // Wait for a while.
                Thread.CurrentThread.Join(250);
            }

            _eventLoopRunning = false;

            _logger.Trace("DSL event loop stopped");
        }


        /// <summary>
        ///     The run script and and start event loop.
        /// </summary>
        public void RunScriptAndStartEventLoop()
        {
            // While the event loop is enabled, a repeated call does nothing.
            if (!_enableEventLoop)
            {
                // Released before the audit and the script run, so a thread waiting on the
                // optional start lock can carry on. A null lock is skipped.
                _scriptThreadStartSlim?.Set();
                _logger.Info(
                    $"Starting script for '{ExecutingDslScript.BookmarkModel.Title}'  ID {ExecutingDslScript.BookmarkModel.DataSetInstanceId}");

                var auditEntry = new AuditEntryModel
                {
                    AuditEntryTypeId = (int)AuditAction.Executed,
                    OutcomeLabel = "Started",
                    OutcomeSuccess = true,
                    TargetLabel = ExecutingDslScript.BookmarkModel.Title,
                    TargetRootTable = "DataSetInstance",
                    TargetRootId = ExecutingDslScript.BookmarkModel.DataSetInstanceId,
                    When = DateTime.UtcNow
                };
                // Records "Started" before the script runs, whatever the script's outcome.
                AuditHelper.CreateAuditEvent(Settings.Default.CalmeMexApiUrl,
                    auditEntry,
                    ApplicationState.Current.UserContext.LoginResult3.SystemUserIdentifier,
                    ApplicationState.Current.UserContext.LoginResult3.SessionIdentifier);

                // EventLoop runs on the calling thread and blocks it until StopEventLoop clears
                // _enableEventLoop. It runs only when the script succeeded and must stay resident.
                if (StartScript())
                    if (ExecutingDslScript.ExecutionContext.MustStayResident)
                        EventLoop();
            }
        }

        /// <summary>
        ///     Updates bookmark execution behaviour properties
        /// </summary>
        /// <param name="executingBookmarkModel">Bookmark being updated</param>
        public void AddOrUpdateBookmark(ExecutingDesktopBookmarkModel executingBookmarkModel)
        {
            // Only these two fields are copied from the bookmark model into the execution context.
            ExecutingDslScript.ExecutionContext.LaunchedFromVault = executingBookmarkModel.LaunchedFromVault;
            ExecutingDslScript.ExecutionContext.CurrentBookmarkModel = executingBookmarkModel.Bookmark;
        }

        /// <summary>
        ///     By convention this function should return False if its work is to fail silently (and therefore any error will
        ///     never be observed)
        /// </summary>
        /// <returns>Execution success</returns>
        private bool StopHookMonitorContextThread()
        {
            // Always reports success.
            _logger.Trace("Stopping Hook Monitor thread");
            return true;
        }

        /// <summary>
        ///     Starts execution of an associated script
        /// </summary>
        /// <returns>Success of script execution</returns>
        private bool StartScript()
        {
            // A process exit raises Terminating with a good outcome, without going through
            // StopEventLoop.
            ExecutingDslScript.ExecutionContext.ProcessScriptExited += ExecutionContext_ProcessScriptExited;

            return ExecuteScript();
        }

        private bool ExecuteScript()
        {
            var scriptSuccess = ExecutingDslScript.ExecuteScript();

            // Sentry output is suspended while the script text and its errors are logged. Those
            // details are written only to the other log targets.
            var memorizedLoggingSentryIo = _logger.WriteToSentryIo;
            _logger.WriteToSentryIo = false;

            if (ExecutingDslScript.HasCompilationErrors)
            {
                _logger.Error(
                    $"Script for bookmark '{ExecutingDslScript.BookmarkModel.Title}' has compilation errors, details below");
                _logger.Info(
                    $"Script Begins:--------------------------------------\r\n{ExecutingDslScript.BookmarkModel.Script}\r\nScript Ends:  --------------------------------------");
                foreach (var e in ExecutingDslScript.CompilationErrors)
                    _logger.Error($"Error - '{e}'");
            }

            if (ExecutingDslScript.HasRuntimeError)
            {
                _logger.Error(
                    $"Script for bookmark '{ExecutingDslScript.BookmarkModel.Title}' has a runtime error, details below");
                _logger.Info(
                    $"Script Begins:--------------------------------------\r\n{ExecutingDslScript.BookmarkModel.Script}\r\nScript Ends:  --------------------------------------");
                _logger.Error($"{ExecutingDslScript.LastRuntimeError.FormattedTechnicalMessage}");
            }

            // Restores the saved value rather than forcing it on.
            _logger.WriteToSentryIo = memorizedLoggingSentryIo;

            // Comes from the script's own execution and is not changed by the logging above.
            return scriptSuccess;
        }


        /// <summary>
        ///     Event handler for when a process associated with a script exits, terminates the script and its event loop (if
        ///     any)
        /// </summary>
        /// <param name="sender">Who issued the termination</param>
        /// <param name="e">Process details</param>
        private void ExecutionContext_ProcessScriptExited(object sender, Process e)
        {
            // Raise the termiation event.
            Terminating?.Invoke(this, true);
        }
    }
}
