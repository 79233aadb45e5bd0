/*
 * Runs desktop DSL scripts, each on its own STA thread, and tracks the live ones in a shared
 * concurrent dictionary on GlobalState that serves as a set of script contexts. A start call
 * launches the thread and blocks until the start event is set. A context leaves the set when its
 * thread's run returns, when it raises Terminating, or when it is still without a process after
 * the wait times out. OS notifications of process exit and new foreground windows look up contexts
 * by process id, either to stop their event loops or to hand them the window for a WhenWindow
 * resume.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Win32;
using CalmeMex.Logging;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl {
    public class DslScriptController : IDslScriptController {
        private readonly ILogger _logger;

        /// <summary>
        /// Lazy builds one instance on first access to Current, so the constructor, and the reset
        /// of the shared set, happen only once.
        /// </summary>
        private static readonly Lazy<DslScriptController> _current = new (
            () => new DslScriptController(new EnhancedDesktopLogger()));

        public static DslScriptController Current => _current.Value;

        private DslScriptController(ILogger logger) {
            _logger = logger;
            // The dictionary's values are never read; only its keys matter, as a thread-safe set
            // of running contexts.
            GlobalState.Instance.ExecutingScriptThreadContexts = new ConcurrentDictionary<ExecutingScriptThreadContext, object>();
        }

        public void StartDesktopDslScriptInThread(ExecutingDesktopBookmarkModel executingBookmarkModel) {
            _logger.Trace("Starting Desktop DSL thread");
            using ManualResetEventSlim startEvent = new ManualResetEventSlim();
            var scriptContext = new ExecutingScriptThreadContext(startEvent);
            scriptContext.AddOrUpdateBookmark(executingBookmarkModel);
            scriptContext.Terminating += ScriptContext_Terminating;

            scriptContext.ExecutingDslScript.ExecutionContext.ScriptProcess = executingBookmarkModel.ExecutingProcess;
            scriptContext.ScriptRunThread = new Thread(StartScriptThread);
            // The apartment state has to be set before Start; SetApartmentState throws once the
            // thread is running.
            scriptContext.ScriptRunThread.SetApartmentState(ApartmentState.STA);
            scriptContext.ScriptRunThread.Start(scriptContext);
            GlobalState.Instance.ExecutingScriptThreadContexts.GetOrAdd(scriptContext, new Object());
            _logger.Trace("Waiting for script thread to signal start");
            startEvent.Wait();
            _logger.Trace("Script thread start signal received");
        }

        private void ScriptContext_Terminating(object? sender, TerminateEventArgs e) {
            if (sender is not ExecutingScriptThreadContext scriptContext) {
                return;
            }
            // TryRemove simply returns false if the thread's exit path already removed the
            // context, so double removal is harmless.
            _ = GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(scriptContext, out var _);
        }

        [STAThread]
        private void StartScriptThread(object? scriptContextObj) {
            _logger.Trace("Script thread started");
            var scriptContext = scriptContextObj as ExecutingScriptThreadContext;
            // This call blocks for the thread's whole life, until the event loop is stopped.
            scriptContext.RunScriptAndStartEventLoop();
            _ = GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(scriptContext, out var _);
            _logger.Trace("Script thread exiting");
        }

        public void NotifyProcessExited(Process? process) {
            _logger.Trace("Process exited with ID: " + (process?.Id.ToString() ?? "null"));
            if (GlobalState.Instance.ExecutingScriptThreadContexts == null || process == null) {
                return;
            }

            // ToList takes a snapshot, so stopping loops cannot disturb the enumeration. Bookmarks
            // with AllowOsLaunch set are skipped and keep running after their process exits.
            var foundRunningScripts = GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Where(p => p.ExecutingDslScript?.ExecutionContext?.ScriptProcess != null
                && p.ExecutingDslScript?.ExecutionContext?.ScriptProcess?.Id == process.Id
                && p.ExecutingDslScript?.ExecutionContext?.CurrentBookmarkModel?.AllowOsLaunch != true).ToList();

            _logger.Trace($"Removing {foundRunningScripts.Count} running scripts for the process");

            foreach (var foundRunningScript in foundRunningScripts) {
                // A script whose process can morph keeps running until it has morphed. For
                // example, with ProcessCanMorph true and ProcessHasMorphed false, the loop is left
                // going, because the exiting process is expected to be replaced.
                if (!foundRunningScript.ExecutingDslScript.ExecutionContext.ProcessCanMorph || foundRunningScript.ExecutingDslScript.ExecutionContext.ProcessHasMorphed) {
                    foundRunningScript.StopEventLoop();
                }
            }
        }

        public bool NotifyNewForegroundWindow(OsEventDetails eventDetails) {
            if (GlobalState.Instance.ExecutingScriptThreadContexts == null) {
                return false;
            }

            // A morphed script that has lost its process and targets this executable, compared
            // case-insensitively, claims the new window's process. The method then returns true
            // without doing any WhenWindow handling.
            if (GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Any(p => p.ExecutingDslScript.ExecutionContext.ProcessHasMorphed
                && p.ExecutingDslScript.ExecutionContext.ScriptProcess == null
                && p.ExecutingDslScript.BookmarkModel.TargetProcessOrFilename.ToLowerInvariant() == eventDetails.ProcessFilename.ToLowerInvariant())) {
                _logger.Trace("Hooked process wanted by morphed process " + eventDetails.ProcessFilename);
                DesktopDslProcessHelper.Instance.AddOsStartedProcess(eventDetails.Process);
                return true;
            }

            // This call blocks the caller for up to four seconds while any context still has no
            // process.
            AllowProcessToInitialise();
            var whenWindowScripts = GlobalState.Instance.ExecutingScriptThreadContexts.Keys
                .Where(p => p.ExecutingDslScript.ExecutionContext.ScriptProcess?.Id == eventDetails.ProcessId).ToList();

            // No script owns this process, so it is recorded as OS-started, and false reports the
            // window as unhandled.
            if (!whenWindowScripts.Any()) {
                _logger.Trace($"No known running script for process id {eventDetails.ProcessId}");
                DesktopDslProcessHelper.Instance.AddOsStartedProcess(eventDetails.Process);
                return false;
            }

            try {
                var windowText = Win32Helper.GetWindowText(eventDetails.hApplicationWindow);

                _logger.Trace($"WhenWindow attempt on window '{windowText}' with {whenWindowScripts.Count} candidates");
                foreach (var whenWindowScript in whenWindowScripts) {
                    // Each candidate receives the window title and handle; the matching itself
                    // happens inside TryToResumeWhenWindow.
                    whenWindowScript.ExecutingDslScript.TryToResumeWhenWindow(windowText, eventDetails.hApplicationWindow);
                }
            }
            catch (Exception ex) {
                // Errors are only logged, and the method still returns true, because scripts for
                // the process do exist.
                _logger.Info("Error finding WhenWindow: " + ex.Message);
            }
            return true;
        }

        private void AllowProcessToInitialise() {
            var source = new CancellationTokenSource();
            var cancellationToken = source.Token;
            var task = Task.Run(() => {
                var step = 0;
                // The loop polls every 100 ms. Step cycles from 0 to 10, so the waiting trace is
                // written once every 11 passes, about every 1.1 seconds.
                while (GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Any(p => p.ExecutingDslScript.ExecutionContext?.ScriptProcess == null)) {
                    if (cancellationToken.IsCancellationRequested) {
                        _logger.Info("Cancellation of wait for process received");
                        break;
                    }
                    if (step == 0) {
                        _logger.Trace("...waiting for process...");
                    }
                    step = (step == 10) ? 0 : step + 1;
                    Thread.Sleep(100);
                }
            }, cancellationToken);

            // Wait returns false after 4000 ms if the loop is still running; cancelling then makes
            // the loop break at its next check.
            var waitSucceed = task.Wait(4000);
            if (!task.IsCompleted) {
                source.Cancel();
            }
            if (!waitSucceed) {
                // After a timeout, contexts that still have no process and have not morphed are
                // treated as stale: their loops are stopped and they are removed from the set.
                // Morphed contexts are kept, since they wait for a new process to be claimed in
                // NotifyNewForegroundWindow.
                var nullProcessRunningScripts = GlobalState.Instance.ExecutingScriptThreadContexts.Keys
                    .Where(p => p.ExecutingDslScript.ExecutionContext?.ScriptProcess == null
                        && p.ExecutingDslScript.ExecutionContext?.ProcessHasMorphed != true).ToList();
                foreach (var runningScript in nullProcessRunningScripts) {
                    _logger.Debug("Null process detected in running script '" + runningScript?.ExecutingDslScript.ExecutionContext.CurrentBookmarkModel.Title + "'");
                    if (runningScript != null) {
                        runningScript.StopEventLoop();
                        _ = GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(runningScript, out _);
                    }
                }
            }
        }
    }
}
