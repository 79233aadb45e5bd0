/*
 * Singleton that runs each desktop script bookmark on its own STA thread and keeps the running
 * script contexts in GlobalState.ExecutingScriptThreadContexts, a concurrent dictionary used as a
 * set with unused values. Starting a script blocks the caller until the new thread signals that it
 * has started. A context leaves the set when it raises Terminating or when its thread returns from
 * its event loop. DesktopDslProcessHelper reports process exits through NotifyProcessExited, and
 * foreground-window events arrive through NotifyNewForegroundWindow.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalmeMex.Data;
using CalmeMex.DesktopAgent.WindowsService.Bookmarks;
using CalmeMex.DesktopAgent.WindowsService.SystemMonitor;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Mapping;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.WindowsService.DesktopDsl
{
    public class DslScriptController
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Lazy makes creation thread-safe and one-time, so the constructor's assignment of a fresh
        /// dictionary to GlobalState happens only on the first access to Current.
        /// </summary>
        private static readonly Lazy<DslScriptController> _current =
            new Lazy<DslScriptController>(() => new DslScriptController());

        public static DslScriptController Current
        {
            get { return _current.Value; }
        }

        private DslScriptController()
        {
            GlobalState.Instance.ExecutingScriptThreadContexts = new ConcurrentDictionary<ExecutingScriptThreadContext, object>();
        }

        public bool StartDesktopDslScriptInThread(DesktopBookmarkModel bookmarkModel)
        {
            var executingBookmarkModel = new ExecutingDesktopBookmarkModel(bookmarkModel);
            return StartDesktopDslScriptInThread(executingBookmarkModel);
        }

        /// <summary>
        /// Returns true once the script thread has signalled start; nothing that happens inside the
        /// script changes this result.
        /// </summary>
        public bool StartDesktopDslScriptInThread(ExecutingDesktopBookmarkModel executingBookmarkModel)
        {
            _logger.Trace("Starting Desktop DSL thread");
            CreateNewDesktopDslThread(executingBookmarkModel);
            return true;
        }

        /// <summary>
        /// Terminating is subscribed before the thread starts, so an early termination is still
        /// seen. The using block disposes the reset event right after the wait below returns, so
        /// the context must not touch the event after signalling it.
        /// </summary>
        private void CreateNewDesktopDslThread(ExecutingDesktopBookmarkModel executingBookmarkModel)
        {
            using (var scriptStartedResetEvent = new ManualResetEventSlim())
            {
                var threadContext = new ExecutingScriptThreadContext(scriptStartedResetEvent);

                threadContext.AddOrUpdateBookmark(executingBookmarkModel);

                threadContext.Terminating += ScriptContext_Terminating;

                threadContext.ScriptRunThread = new Thread(StartScriptThread);
                // The apartment state must be set before Start, or the thread would not run as
                // STA.
                threadContext.ScriptRunThread.SetApartmentState(ApartmentState.STA);
                threadContext.ScriptRunThread.Start(threadContext);
                GlobalState.Instance.ExecutingScriptThreadContexts.GetOrAdd(threadContext, new object());


                _logger.Trace("Waiting for script thread to signal start");
                // The wait has no timeout, so the caller stays blocked until the script thread
                // sets the event.
                scriptStartedResetEvent.Wait();
                _logger.Trace("Script thread start signal received");
            }
        }

        /// <summary>
        /// Matches on DataSetInstanceTemplateId and returns the first match. It returns null when
        /// there is no match or when the dictionary is null.
        /// </summary>
        private ExecutingScriptThreadContext GetRunningScriptForBookmark(ExecutingDesktopBookmarkModel bookmarkModel)
        {
            if (null == GlobalState.Instance.ExecutingScriptThreadContexts)
            {
                return null;
            }
            return GlobalState.Instance.ExecutingScriptThreadContexts.Keys.FirstOrDefault(p => p.ExecutingDslScript.ExecutionContext.CurrentBookmarkModel.DataSetInstanceTemplateId == bookmarkModel.Bookmark.DataSetInstanceTemplateId);
        }

        private void ScriptContext_Terminating(object sender, bool e)
        {
            if (!(sender is ExecutingScriptThreadContext scriptRunner))
            {
                return;
            }
            GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(scriptRunner, out _);
        }

        /// <summary>
        /// RunScriptAndStartEventLoop blocks until the script's event loop ends. Removal afterwards
        /// is harmless if Terminating already removed the context, because TryRemove then simply
        /// returns false.
        /// </summary>
        [STAThread]
        private void StartScriptThread(object scriptContextObj)
        {
            _logger.Trace("Script thread started");
            ExecutingScriptThreadContext scriptContext = scriptContextObj as ExecutingScriptThreadContext;
            scriptContext.RunScriptAndStartEventLoop();
            GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(scriptContext, out _);
            _logger.Trace("Script thread exiting");
        }

        /// <summary>
        /// Selects scripts whose ScriptProcess has the exited PID and whose bookmark has
        /// AllowOsLaunch explicitly false; a null anywhere in that chain does not qualify, because
        /// false == null is false. Stopped scripts are not removed from the set here.
        /// </summary>
        public void NotifyProcessExited(Process process)
        {
            _logger.Trace(String.Format("Process exited with ID: {0}", process?.Id.ToString() ?? "null"));
            if (null == GlobalState.Instance.ExecutingScriptThreadContexts || null == process)
            {
                return;
            }
            var foundScripts = GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Where(p =>
            {
                if (null != p.ExecutingDslScript?.ExecutionContext?.ScriptProcess)
                {
                    if (p.ExecutingDslScript?.ExecutionContext?.ScriptProcess?.Id == process.Id)
                    {
                        if (false == p.ExecutingDslScript?.ExecutionContext?.CurrentBookmarkModel?.AllowOsLaunch)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                return false;
            }).ToList();
            _logger.Trace(String.Format("Removing {0} running scripts for the process", foundScripts.Count));
            foreach (var script in foundScripts)
            {
                // A script is stopped unless its process can morph and has not morphed yet. For
                // example, with ProcessCanMorph true and ProcessHasMorphed false, the script keeps
                // running.
                if (!script.ExecutingDslScript.ExecutionContext.ProcessCanMorph ||
                    (script.ExecutingDslScript.ExecutionContext.ProcessHasMorphed))
                {
                    script.StopEventLoop();
                }
            }
        }

        /// <summary>
        /// Returns true when the window goes to a morphed script or to running scripts. Returns
        /// false when the set is null or no script owns the window's process, and in that case the
        /// process is recorded as OS-started.
        /// </summary>
        public bool NotifyNewForegroundWindow(OsEventDetails eventDetails)
        {
            if (null == GlobalState.Instance.ExecutingScriptThreadContexts)
            {
                return false;
            }

            // Looks for a morphed script that has lost its process and whose target name equals
            // this event's filename, compared case-insensitively as whole strings rather than
            // substrings.
            if (GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Any(p =>
                p.ExecutingDslScript.ExecutionContext.ProcessHasMorphed &&
                p.ExecutingDslScript.ExecutionContext.ScriptProcess == null &&
                p.ExecutingDslScript.BookmarkModel.TargetProcessOrFilename.ToLowerInvariant() == eventDetails.ProcessFilename.ToLowerInvariant()))
            {
                _logger.Trace(String.Format("Hooked process wanted by morphed process {0}", eventDetails.ProcessFilename));
                DesktopDslProcessHelper.AddOsStartedProcess(eventDetails.Process);
                return true;
            }
            // This can block the caller for up to about 4 seconds.
            AllowProcessToInitialise();
            var runningScripts = GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Where(p => p.ExecutingDslScript.ExecutionContext.ScriptProcess?.Id == eventDetails.ProcessId).ToList();
            if (!runningScripts.Any())
            {
                _logger.Trace(String.Format("No known running script for process id {0}", eventDetails.ProcessId));
                DesktopDslProcessHelper.AddOsStartedProcess(eventDetails.Process);
                return false;
            }
            try
            {
                var title = Win32Helper.GetWindowText(eventDetails.hApplicationWindow);
                _logger.Trace(String.Format("WhenWindow attempt on window '{0}' with {1} candidates", title, runningScripts.Count));
                foreach (var script in runningScripts)
                {
                    // An exception from any candidate skips the remaining candidates; it is
                    // logged, and the method still returns true.
                    script.ExecutingDslScript.TryToResumeWhenWindow(title, eventDetails.hApplicationWindow);
                }
            }
            catch (Exception ex)
            {
                _logger.Info(String.Format("Error finding WhenWindow: {0}", ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Polls every 100 ms while any script context lacks a ScriptProcess, for at most 4000 ms.
        /// On timeout, contexts still without a process that have not morphed are stopped and
        /// removed from the set. Morphed ones are kept, because NotifyNewForegroundWindow can still
        /// route a matching window to them.
        /// </summary>
        private void AllowProcessToInitialise()
        {
            var cts = new CancellationTokenSource();
            var token = cts.Token;

            var processInitialisation = System.Threading.Tasks.Task.Run(() =>
            {
                int loopCounter = 0;
                while (GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Any(p => null == p.ExecutingDslScript.ExecutionContext?.ScriptProcess))
                {
                    if (token.IsCancellationRequested)
                    {
                        _logger.Info("Cancellation of wait for process received");
                        break;
                    }
                    if (0 == loopCounter)
                    {
                        _logger.Trace("...waiting for process...");
                    }

                    // The counter runs 0,1,…,10 and then back to 0, so the waiting message is
                    // logged on the first pass and then every 11th pass, roughly every 1.1
                    // seconds.
                    loopCounter = (10 != loopCounter) ? loopCounter + 1 : 0;
                    Thread.Sleep(100);
                }
            }, token);
            // Cancelling after a timeout makes the polling task exit at its next check instead of
            // looping on indefinitely.
            var waitComplete = processInitialisation.Wait(4000);
            if (!processInitialisation.IsCompleted)
            {
                cts.Cancel();
            }
            if (!waitComplete)
            {
                foreach (var nullModel in GlobalState.Instance.ExecutingScriptThreadContexts.Keys.Where(p => null == p.ExecutingDslScript.ExecutionContext?.ScriptProcess && p.ExecutingDslScript.ExecutionContext?.ProcessHasMorphed != true).ToList())
                {
                    _logger.Debug(String.Format("Null process detected in running script '{0}'", nullModel?.ExecutingDslScript.ExecutionContext.CurrentBookmarkModel.Title));
                    nullModel.StopEventLoop();
                    GlobalState.Instance.ExecutingScriptThreadContexts.TryRemove(nullModel, out _);
                }
            }
        }

    }
}
