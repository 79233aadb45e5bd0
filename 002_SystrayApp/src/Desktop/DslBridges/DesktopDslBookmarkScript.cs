/*
 * Connects a desktop script engine to Windows. The constructor subscribes private handlers to the
 * events of a DesktopDslBridge, and the bridge calls them while ExecuteScript runs. The handlers
 * start or find processes, bring windows forward, select controls, send keys, text and clicks, and
 * pick, unlock, re-password or save bookmarks. All of them read and write the single
 * DesktopDslExecutionContext owned by the bridge, so a handler usually leaves its result there
 * (window handles, bounds, the current bookmark) for later handlers. TryToResumeWhenWindow is the
 * public way in for resuming a script parked on a WhenWindow rule once a matching window appears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalmeMex.Crypto;
using CalmeMex.DesktopAgent.SystrayApp.Bookmarks;
using CalmeMex.DesktopAgent.SystrayApp.Controls;
using CalmeMex.DesktopAgent.SystrayApp.Helpers;
using CalmeMex.DomainSpecificLanguages;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Models;
using CalmeMex.Windows.Native;
using CalmeMex.Windows.Native.Helpers;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl
{
    /// <summary>
    /// Wraps one DesktopDslBridge and exposes its compile and execute results, while supplying the
    /// Windows-side behaviour for each script command through event handlers.
    /// </summary>
    public class DesktopDslBookmarkScript {

        /// <summary>
        /// Serves as the WaitForInputIdle limit in OnSendKeys. OnLaunchUrl also passes it as the
        /// start timeout for the default browser.
        /// </summary>
        private const int WaitForInputIdleMs = 10000;

        /// <summary>
        /// Created in the constructor and never replaced, so every handler in this instance works
        /// against the same bridge and execution context.
        /// </summary>
        private readonly DesktopDslBridge _dslBridge;

        public DesktopDslExecutionContext ExecutionContext => _dslBridge.ExecutionContext;

        public RuntimeErrorDetails LastRuntimeError => _dslBridge.LastRuntimeError;

        public bool HasRuntimeError => _dslBridge.HasRuntimeError;

        public bool HasCompilationErrors => _dslBridge.HasCompilationErorrs;

        public List<string> CompilationErrors => _dslBridge.CompilationErrors;

        /// <summary>
        /// Reads and writes straight through to ExecutionContext.CurrentBookmarkModel. The
        /// selection, unlock and popup handlers replace that reference during execution, so the
        /// value read back after a run can be a different object from the one assigned before it.
        /// </summary>
        public DesktopBookmarkModel BookmarkModel
        {
            get => _dslBridge.ExecutionContext.CurrentBookmarkModel;
            set
            {
                _dslBridge.ExecutionContext.CurrentBookmarkModel = value;
            }
        }

        /// <summary>
        /// True once the bridge's execution context reports Terminated; nothing in this class sets
        /// that flag.
        /// </summary>
        public bool HasCompleted => ExecutionContext.Terminated;

        /// <summary>
        /// The static _logger is initialised before this constructor runs, so it can be handed to
        /// the bridge here.
        /// </summary>
        public DesktopDslBookmarkScript()
        {
            _dslBridge = new DesktopDslBridge(_logger);

            // _logger is static, so turning off Sentry reporting here affects every instance that
            // shares this logger, not just this one.
            _logger.WriteToSentryIo = false;

            // Each bridge event is bound to the handler of the same role below. The interactive
            // bookmark selection event goes to OnUseManualPopup.
            _dslBridge.OnAlertError += OnAlertError;
            _dslBridge.OnAlertInfo += OnAlertInfo;
            _dslBridge.OnLogError += OnLogError;
            _dslBridge.OnLogInfo += OnLogInfo;
            _dslBridge.OnStartProcess += OnStartProcess;
            _dslBridge.OnWaitProcess += OnWaitProcess;
            _dslBridge.OnBringToForeground += OnBringToForeground;
            _dslBridge.OnLaunchUrl += OnLaunchUrl;
            _dslBridge.OnSendKeys += OnSendKeys;
            _dslBridge.OnSendKeysConstant += OnSendKeysConstant;
            _dslBridge.OnKnownKey += OnKnownKey;
            _dslBridge.OnSendText += OnSendText;
            _dslBridge.OnSelectControl += OnSelectControl;
            _dslBridge.OnLeftClick += OnLeftClick;
            _dslBridge.OnFetchCredentials += OnFetchCredentials;
            _dslBridge.OnSelectBookmarks += OnSelectBookmarks;
            _dslBridge.OnInteractiveSelectBookmark += OnUseManualPopup;
            _dslBridge.OnNewPassword += OnNewPassword;
            _dslBridge.OnSaveChanges += OnSaveChanges;
        }

        /// <summary>
        /// Returns the bridge's compile outcome. On failure, the messages are available through
        /// CompilationErrors and HasCompilationErrors.
        /// </summary>
        public bool CompileScript()
        {
            return _dslBridge.CompileScript();
        }

        /// <summary>
        /// Returns the bridge's run outcome. While it runs, the bridge raises the events wired in
        /// the constructor, so the handlers below execute inside this call.
        /// </summary>
        public bool ExecuteScript()
        {
            return _dslBridge.ExecuteScript();
        }

        // Implement handlers for the events.

        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Shows the script's message as an information notification and logs it at info level with
        /// the caption first.
        /// </summary>
        private void OnAlertInfo(string message, string caption)
        {
            AgentUiApplicationContext.Current.ShowInfoNotificationMessage(caption, message);
            _logger.Info($"AlertInfo from script: \"{caption}\" -- \"{message}\".");
        }

        /// <summary>
        /// Shows the script's message as an error notification. The log entry is still written at
        /// info level.
        /// </summary>
        private void OnAlertError(string message, string caption)
        {
            AgentUiApplicationContext.Current.ShowErrorNotificationMessage(caption, message);
            _logger.Info($"AlertError from script: \"{caption}\" -- \"{message}\".");
        }

        /// <summary>
        /// Shows a modal dialog that edits the current bookmark. Unless the app runs in local cache
        /// mode, it then writes the edited bookmark back into the shared bookmark list.
        /// </summary>
        private void OnFetchCredentials()
        {
            using (CredentialEntryForm dialog = new CredentialEntryForm(ExecutionContext.CurrentBookmarkModel))
            {
                dialog.ShowDialog();
            }

            // In local cache mode the edited values stay only on
            // ExecutionContext.CurrentBookmarkModel and are not pushed to the shared list.
            if (!GlobalState.Instance.RunningInLocalCacheMode)
            {
                // Now update the stored copy of the bookmark.
                Thread updateBookmarkThread = new Thread(() =>
                {
                    // Finds the stored bookmark by DataSetInstanceId. If none matches, nothing is
                    // replaced and the edits are not stored.
                    IBookmarkModel bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(o => o.DataSetInstanceId == ExecutionContext.CurrentBookmarkModel.DataSetInstanceId);
                    if (bookmark != null)
                    {
                        int index = GlobalState.Instance.Bookmarks.IndexOf(bookmark);
                        // Replace returns a task, and Wait blocks the helper thread until the
                        // store update completes, so the update has finished when Join returns.
                        GlobalState.Instance.Bookmarks.Replace(index, ExecutionContext.CurrentBookmarkModel).Wait();
                    }
                });
                // Start then Join keeps the handler synchronous. The update runs on a fresh thread
                // that carries no synchronization context from the caller.
                updateBookmarkThread.Start();
                updateBookmarkThread.Join();
            }
        }

        private void OnLogInfo(string message)
        {
            _logger.Info("Script Message: " + message);
        }

        private void OnLogError(string message)
        {
            _logger.Error("Script Message: " + message);
        }

        /// <summary>
        /// Starts a process for the script. If the started process has already exited and the
        /// context allows morphing or single-instance behaviour, it looks for a running process
        /// that matches the bookmark's target instead.
        /// </summary>
        private StartProcessResult OnStartProcess(string executableName, string arguments, string workingDirectory, int timeout)
        {
            var result = DesktopDslProcessHelper.Instance.StartProcess(_dslBridge, executableName, arguments, workingDirectory, timeout);

            // A failed start is passed back unchanged, with whatever error the helper set.
            if (!result.Ok)
            {
                return result;
            }

            // A process that exits right after starting usually handed off to another instance.
            // Without a morph or single-instance flag, the exited process is still returned as the
            // result.
            if (result.Process.HasExited)
            {
                if (ExecutionContext.ProcessCanMorph || ExecutionContext.AppIsSingleInstance)
                {
                    // The desired process has morphed or is primed to be a single instance application, it might have been started by a previous launch or manually.
                    ExecutionContext.ProcessHasMorphed = true;
                    _logger.Trace($"Process{(ExecutionContext.ProcessHasMorphed ? " morphed" : "")}{(ExecutionContext.AppIsSingleInstance ? " single instance" : "")} so now looking for {ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename}.");

                    // Look for an existing process that matches the attributes of the bookmark (exe filename, title).
                    var processMatchOptions = new ProcessMatchOptions();
                    processMatchOptions.ExecutableFilename = ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename;
                    processMatchOptions.Timeout = timeout;

                    var candidateProcesses = new List<Process>();

                    foreach (var p in Process.GetProcesses())
                    {
                        try
                        {
                            // The match is a substring test against the lower-cased full module
                            // path. OnLaunchUrl lower-cases TargetProcessOrFilename so that a
                            // browser path can match here. Reading MainModule throws for processes
                            // this user cannot open, and the empty catch simply skips those.
                            if (p.MainModule.FileName.ToLowerInvariant().Contains(ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename))
                            {
                                _logger.Trace($"- Trying to get bounds for process ID {p.Id}.");
                                var bounds = DesktopDslProcessHelper.Instance.GetApplicationBounds(p.MainWindowHandle);

                                // Processes whose main window bounds have zero width or height are
                                // treated as windowless and left out. For example, a background
                                // helper with bounds 0×0 is skipped.
                                if (bounds.Width == 0 || bounds.Height == 0)
                                {
                                    _logger.Trace($"- Bounds 0 so ignoring for process ID {p.Id}.");
                                    continue;
                                }

                                _logger.Trace($"- Morph candidate process ID {p.Id}");
                                candidateProcesses.Add(p);
                            }
                        }
                        catch
                        {
                        }
                    }

                    try
                    {
                        // Also adds processes whose process name equals the target. A process
                        // found by both searches appears twice in the list.
                        candidateProcesses.AddRange
                        (
                            Process.GetProcessesByName(ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename)
                        );
                    }
                    catch (Exception ex)
                    {
                        _logger.Trace(ex, "Filtering process by name.");
                    }

                    try
                    {
                        // Logging only: MainModule can throw here too, and the catch stops logging
                        // for the remaining candidates without changing the list.
                        foreach (var process in candidateProcesses)
                        {
                            _logger.Trace($"- Morph Candidate: {process.Id}: {process.MainModule.FileName}.");
                        }
                    }
                    catch
                    {
                    }

                    // When nothing is found, only ErrorMessage is set. Ok and Process keep the
                    // values from the original start.
                    if (!candidateProcesses.Any())
                    {
                        result.ErrorMessage = "Did not find morphed process.";
                        _logger.Info(result.ErrorMessage);
                    }
                    else
                    {
                        // Only vault launches switch to a candidate. For other launches,
                        // result.Process remains the exited process even when candidates were
                        // found.
                        if (ExecutionContext.LaunchedFromVault)
                        {
                            result.Process = MorphVaultStartToRunningScript(candidateProcesses, ExecutionContext.CurrentBookmarkModel);

                            // MorphVaultStartToRunningScript returns null only when it has no
                            // process to use, and that turns the whole start into a failure.
                            result.Ok = result.Process != null;
                        }
                    }

                    // Logs 0 as the ID when result.Process is null.
                    _logger.Trace($"Morphing or SI so using process with ID {result.Process?.Id ?? 0} instead.");
                }
            }

            return result;
        }

        /// <summary>
        /// Called with a window's caption and handle. Every waiting WhenWindow entry whose caption
        /// pattern matches that caption, and whose size and control rules pass, is resumed once the
        /// window becomes visible.
        /// </summary>
        public void TryToResumeWhenWindow(string windowCaption, IntPtr hApplicationWindow)
        {
            // WhenWindowCaption is used as a case-insensitive regular expression and matched
            // against the actual caption. For example, a pattern "^Login" matches the caption
            // "login - App".
            var matchedWhenWindows = ExecutionContext.WaitingWhenWindows.Where(p => Regex.IsMatch(windowCaption, p.WhenWindowCaption, RegexOptions.IgnoreCase)).ToList();

            _logger.Trace($"TryResumeWhenWindow has {matchedWhenWindows.Count} pending WhenWindows for '{windowCaption}' hWnd {hApplicationWindow}.");
            
            // Entries are handled in order, and more than one entry can be resumed for the same
            // window.
            foreach (var entry in matchedWhenWindows)
            {
                if (EntryPointMatchesForegroundWindow(entry, hApplicationWindow))
                {
                    // Resume the script now chosen as running for the defined WhenWindow handler.
                    _logger.Trace("Entry point matches, resuming when window.");
                    // The handle and bounds are stored before the visibility wait, so they stay
                    // set even when the wait times out and the entry is not resumed.
                    ExecutionContext.WhenWindowHandle = hApplicationWindow;
                    ExecutionContext.MainWindowBounds = DesktopDslProcessHelper.Instance.GetApplicationBounds(hApplicationWindow);

                    // Ensure the foreground window is truly ready for keyboard/mouse input
                    var cts = new CancellationTokenSource();
                    CancellationToken token = cts.Token;
                    // Polls visibility every 200 ms. A visible window ends the task at once, and
                    // an error while polling ends it early through the catch, which also counts as
                    // success below.
                    var waiter = Task.Run(() => 
                    {
                        try
                        {
                            bool visible = Win32Helper.IsWindowVisible(hApplicationWindow);

                            _logger.Trace("..." + (visible ? "visible" : "invisible") + ".");
                            while (!visible)
                            {
                                // Did the initial Task want to abort?
                                if (token.IsCancellationRequested)
                                {
                                    break;
                                }

                                Thread.Sleep(200);

                                visible = Win32Helper.IsWindowVisible(hApplicationWindow);
                                _logger.Trace("..." + (visible ? "visible" : "invisible") + ".");
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Trace(ex, "TryToResumeWhenWindow: Error detecting window visibility.");
                        }
                    }
                    , token);

                    // Waits at most entry.TimeoutMs. On timeout the token stops the polling loop
                    // at its next check, and the entry is left waiting.
                    if (!waiter.Wait(entry.TimeoutMs))
                    {
                        cts.Cancel();
                        _logger.Trace($"Failed while waiting for window {hApplicationWindow} to become visible with a {entry.TimeoutMs}ms timeout");
                    }
                    else
                    {
                        _logger.Trace($"Success while waiting for window {hApplicationWindow} to become visible with a {entry.TimeoutMs}ms timeout");
                        // Resuming happens only after the wait returns in time, so input sent by
                        // the resumed script targets a visible window.
                        ExecutionContext.ResumeExecution(entry);
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a window meets an entry's rules. Each set size limit must hold. Then, if
        /// the entry names a control class, a matching child control must exist.
        /// </summary>
        private bool EntryPointMatchesForegroundWindow(WhenWindowEntryPoint entryPoint, IntPtr hWndForeground)
        {
            var sizeOfForegroundWindow = Win32Helper.GetApplicationBounds(hWndForeground);

            // Each clause pairs a null check with a comparison, because && binds tighter than ||.
            // Unset limits are skipped. For example, with MaximumHeight 600 and a window 700 high,
            // the result is false; equal values pass.
            if (entryPoint.WindowSizeConstraintOptions.MaximumHeight != null && sizeOfForegroundWindow.Height > entryPoint.WindowSizeConstraintOptions.MaximumHeight || 
                entryPoint.WindowSizeConstraintOptions.MinimumHeight != null && sizeOfForegroundWindow.Height < entryPoint.WindowSizeConstraintOptions.MinimumHeight ||
                entryPoint.WindowSizeConstraintOptions.MinimumWidth != null && sizeOfForegroundWindow.Width < entryPoint.WindowSizeConstraintOptions.MinimumWidth ||
                entryPoint.WindowSizeConstraintOptions.MaximumWidth != null && sizeOfForegroundWindow.Width > entryPoint.WindowSizeConstraintOptions.MaximumWidth)
            {
                return false;
            }

            // WindowControlClass.NONE means the entry has no control rule, so the size check alone
            // decides.
            if (entryPoint.ControlSelectOptions.ControlClass == WindowControlClass.NONE)
            {
                return true;
            }

            return WindowsControlHelper.FindChildControlMatchingSelectOptions(entryPoint.ControlSelectOptions, hWndForeground) != IntPtr.Zero;
        }

        /// <summary>
        /// Polls every 200 ms for a process that matches by filename or by caption, up to
        /// matchOptions.Timeout milliseconds. Returns the process or null, and for the main script
        /// process it records the process filename in the context.
        /// </summary>
        private Process OnWaitProcess(ProcessMatchOptions matchOptions, bool isMainScriptProcess)
        {
            var cts = new CancellationTokenSource();
            CancellationToken token = cts.Token;
            var waiter = Task.Run(() =>
            {
                Process process = null;
                // The loop sleeps before each lookup, so the first lookup happens about 200 ms
                // after the call. A Timeout shorter than that returns null.
                while (process == null)
                {
                    // Did the initial Task want to abort?
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    Thread.Sleep(200);

                    // IsFilenameMatch chooses the lookup. Both lookups receive the current
                    // bookmark's AllowOsLaunch flag.
                    if (matchOptions.IsFilenameMatch)
                    {
                        process = (Process)DesktopDslProcessHelper.Instance.FindProcessByName(matchOptions, _dslBridge.ExecutionContext.CurrentBookmarkModel.AllowOsLaunch);
                    }
                    else
                    {
                        process = DesktopDslProcessHelper.Instance.FindProcessByCaption(matchOptions, _dslBridge.ExecutionContext.CurrentBookmarkModel.AllowOsLaunch);
                    }
                }
                return process;
            }
            );

            // Either wait for the Task to finish and returns its return value or for the timeout to occur.
            var wait = waiter.Wait(matchOptions.Timeout);

            _logger.Trace("OnWaitProcess: Find process " + (wait ? "completed" : "didn't complete") + " in time.");

            // Return if timed-out, no process was found.
            if (!wait)
            {
                cts.Cancel();
                return null;
            }

            Process proc = waiter.Result;

            try
            {
                if (proc != null)
                { 
                    // Only the main script process updates WaitProcessFilename. The bounds read
                    // after it are used for logging only.
                    if (isMainScriptProcess)
                    {
                        _dslBridge.ExecutionContext.WaitProcessFilename = Win32Helper.GetProcessFileName(proc);

                        _logger.Trace("Found process filename: " + _dslBridge.ExecutionContext.WaitProcessFilename + ".");

                        var bounds = Win32Helper.GetApplicationBounds(proc.MainWindowHandle);

                        _logger.Trace($"Window top left ({bounds.Left}, {bounds.Top}) and size ({bounds.Width}, {bounds.Height}).");
                    }
                }
                else
                {
                    _logger.Trace("Found process was null.");
                }
            }
            catch (Win32Exception win32Exception)
            {
                // Probably happens due to the window disappearing on the other hand. We should trap the exception.
                _logger.Info($"Non-fatal Win32Exception '{win32Exception.Message}' for GetApplicationBounds({proc.MainWindowHandle}).");
            }

            return proc;
        }

        /// <summary>
        /// Brings the target process's main window forward using the method chosen by
        /// options.Option. On success it stores the window bounds in SelectedControlBounds for
        /// later coordinate-based commands.
        /// </summary>
        private void OnBringToForeground(BringToForegroundOptions options)
        {
            try
            {
                bool result = false;

                string methodUsed;
                // An Option value with no case here leaves result false, so no bounds are stored.
                // Only Auto reports which method it used.
                switch (options.Option)
                {
                    case BringToForegroundOption.Auto:
                        result = Win32Helper.SetWindowAsForegroundAndWait(options.Process.MainWindowHandle, options.TimeoutMs, out methodUsed);
                        _logger.Trace($"BringToForeground Auto used method {methodUsed} with result {result}.");
                        break;

                    case BringToForegroundOption.Switch:
                        result = Win32Helper.SetWindowAsForegroundAndWaitSwitch(options.Process.MainWindowHandle, options.TimeoutMs);
                        break;

                    case BringToForegroundOption.ThreadLink:
                        result = Win32Helper.SetWindowAsForegroundAndWaitThreadLinked(options.Process.MainWindowHandle, options.TimeoutMs);
                        break;

                    case BringToForegroundOption.AltTab:
                        result = Win32Helper.SetWindowAsForegroundAndWaitAltTab(options.Process.MainWindowHandle, options.TimeoutMs);
                        break;

                    case BringToForegroundOption.MinRest:
                        result = Win32Helper.SetWindowAsForegroundAndWaitShowWindow(options.Process.MainWindowHandle, options.TimeoutMs);
                        break;

                    case BringToForegroundOption.Restore:
                        result = Win32Helper.SetWindowAsForegroundAndWaitHotkeyRestore(options.Process.MainWindowHandle, options.TimeoutMs);
                        break;
                }

                // Bounds are read only after a successful switch. Reading them can throw if the
                // window has just closed, and that error is logged as non-fatal.
                if (result)
                {
                    try
                    {
                        ExecutionContext.SelectedControlBounds = Win32Helper.GetApplicationBounds(options.Process.MainWindowHandle);
                        _logger.Trace($"Window top left ({ExecutionContext.SelectedControlBounds.Left}, {ExecutionContext.SelectedControlBounds.Top}) and size ({ExecutionContext.SelectedControlBounds.Width}, {ExecutionContext.SelectedControlBounds.Height}).");
                    }
                    catch (Win32Exception win32Exception)
                    {
                        // Probably happens due to the window disappearing on the other hand. We should trap the exception.
                        _logger.Info($"Non-fatal Win32Exception '{win32Exception.Message}' for GetApplicationBounds({options.Process.MainWindowHandle}).");
                    }
                }

                _logger.Trace($"BringToForeground {options.Option} - Result: {result} Handle: {options.Process.MainWindowHandle} Process ID: {options.Process.Id}.");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "OnBringToForeground handler.");
            }
        }

        /// <summary>
        /// Sends a SendKeys string either to whatever window is in the foreground or to the stored
        /// WhenWindow handle. Errors are logged at info level and never passed to the script. The
        /// return value is always null.
        /// </summary>
        private string OnSendKeys(string sendTextString, bool anyWindow)
        {
            try
            {
                if (anyWindow)
                {
                    // With anyWindow, the keys go to the current foreground window without
                    // checking which application owns it.
                    var handle = Win32Helper.GetForegroundWindow();
                    var handleText = Win32Helper.GetForegroundWindowText();

                    _logger.Info($"Sending keys to current foreground window with handle {handle} and caption '{handleText}'.");

                    // Wait for the application to indicate idle (processed its window messages).
                    Process proc = null;
                    try
                    {
                        // The owning process is looked up from the window handle. If that fails,
                        // proc stays null and the keys are sent without the idle wait.
                        proc = Process.GetProcessById(Win32Helper.GetProcessIdOfHandle(handle));
                    }
                    catch
                    {
                    }

                    if (proc != null)
                    {
                        _logger.Trace("Waiting for input idle on " + proc.ProcessName + ".");
                        // Blocks until the process's input queue is idle, for up to
                        // WaitForInputIdleMs. A timeout is only logged and the keys are still
                        // sent. If WaitForInputIdle throws, the outer catch logs it and no keys
                        // are sent.
                        if (!proc.WaitForInputIdle(WaitForInputIdleMs))
                        {
                            _logger.Info("Given up waiting for input idle on " + proc.ProcessName + ".");
                        }
                    }
                    else
                    {
                        _logger.Trace("Unable to get a process by ID resolved from its handle.");
                    }

                    System.Windows.Forms.SendKeys.SendWait(sendTextString);
                }
                else
                {
                    _logger.Trace($"Sending keys to window {_dslBridge.ExecutionContext.WhenWindowHandle} with caption '{Win32Helper.GetWindowText(_dslBridge.ExecutionContext.WhenWindowHandle)}'.");

                    // Give the window 200ms to become the foreground window, else do not proceed with command.
                    var result = Win32Helper.SetWindowAsForegroundAndWait(_dslBridge.ExecutionContext.WhenWindowHandle, 200, out _);
                    if (result)
                    {
                        // Wait for the application to indicate idle (processed its window messages).
                        Process proc = null;
                        try
                        {
                            proc = Process.GetProcessById(Win32Helper.GetProcessIdOfHandle(_dslBridge.ExecutionContext.WhenWindowHandle));
                        }
                        catch
                        {
                        }

                        if (proc != null)
                        {
                            _logger.Trace("Waiting for input idle on " + proc.ProcessName + ".");
                            if (!proc.WaitForInputIdle(WaitForInputIdleMs))
                            {
                                _logger.Info("Given up waiting for input idle on " + proc.ProcessName + ".");
                            }
                        }
                        else
                        {
                            _logger.Trace("Unable to get a process by ID resolved from its handle.");
                        }

                        System.Windows.Forms.SendKeys.SendWait(sendTextString);
                    }
                    else
                    {
                        _logger.Info("Target window not detected to be foreground window, keys not sent.");
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Info("Error sending keys to process: " + ex.Message + ".");
            }

            return null;
        }

        /// <summary>
        /// Converts a literal string from the script into SendKeys syntax; the result is returned
        /// to the bridge rather than sent.
        /// </summary>
        private string OnSendKeysConstant(string rawSendTextString)
        {
            return SendKeysHelper.PrepareStringForSendKeys(rawSendTextString);
        }

        /// <summary>
        /// Maps a known-key token from the script's lexer to its SendKeys code.
        /// </summary>
        private string OnKnownKey(string lexerToken)
        {
            return SendKeysHelper.DeriveSendKeyForKnownKey(lexerToken);
        }

        /// <summary>
        /// Sends text straight to the given window handle without changing the foreground window.
        /// </summary>
        private void OnSendText(IntPtr hWnd, string text)
        {
            Win32Helper.SendTextToWindow(hWnd, text);
        }

        /// <summary>
        /// Opens a URL in the default browser by starting the browser executable with the URL as
        /// its arguments. Morphing is switched on because the launched browser may pass the URL to
        /// an instance that is already running and then exit.
        /// </summary>
        private StartProcessResult OnLaunchUrl(string urlPath)
        {
            StartProcessResult result = new StartProcessResult();

            var browserPath = BrowserHelper.GetDefaultBrowserPath();

            // A null or empty browser path fails before any context values change.
            if (string.IsNullOrEmpty(browserPath))
            {
                result.Ok = false;
                result.ErrorMessage = "No default browser found.";
                return result;
            }

            // The lower-cased path is set before OnStartProcess so that its morph search, which
            // compares lower-cased module paths, can match the browser.
            ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename = browserPath.ToLowerInvariant();
            ExecutionContext.ProcessCanMorph = true;
            result = OnStartProcess(browserPath, urlPath, "", WaitForInputIdleMs);

            if (!result.Ok)
            {
                return result;
            }

            // Bounds are read only when the result process is still running. After a morph, that
            // is the candidate process rather than the one just launched.
            if (!result.Process.HasExited)
            {
                ExecutionContext.MainWindowBounds = DesktopDslProcessHelper.Instance.GetApplicationBounds(result.Process.MainWindowHandle);
            }

            return result;
        }

        /// <summary>
        /// Finds the child control in the given window that matches the options, gives it focus and
        /// stores its handle and bounds for later commands.
        /// </summary>
        private bool OnSelectControl(ControlSelectOptions controlSelectOptions, IntPtr hWndWindowToSearch)
        {
            // The handle is stored even when no control is found, so SelectedControlHandle becomes
            // IntPtr.Zero in that case.
            ExecutionContext.SelectedControlHandle = WindowsControlHelper.FindChildControlMatchingSelectOptions(controlSelectOptions, hWndWindowToSearch);

            if (ExecutionContext.SelectedControlHandle == IntPtr.Zero)
            {
                return false;
            }

            WindowsControlHelper.SetFocusTo(ExecutionContext.SelectedControlHandle);

            ExecutionContext.SelectedControlBounds = Win32Helper.GetApplicationBounds(ExecutionContext.SelectedControlHandle);

            return true;
        }

        /// <summary>
        /// Clicks the left mouse button at the given coordinates; no window or control check is
        /// made.
        /// </summary>
        private void OnLeftClick(int x, int y)
        {
            Win32Helper.MouseLeftClick(x, y);
        }
        
        /// <summary>
        /// Creates a random password from the bookmark template's password policy and rotates it
        /// into the current bookmark. Without a policy it returns null and leaves the bookmark
        /// unchanged.
        /// </summary>
        private string OnNewPassword()
        {
            var passwordPolicy = ExecutionContext.CurrentBookmarkModel.Template?.PasswordPolicy;

            if (passwordPolicy == null)
            {
                return null;
            }

            // The policy's MaxLength is passed as the generated key's length, together with the
            // required character classes and the permitted special characters.
            var newPassword = KeyDerivation.GenerateRandomKey(passwordPolicy.MaxLength, passwordPolicy.RequireUppercase, passwordPolicy.RequireLowercase, passwordPolicy.RequireNumeric, passwordPolicy.RequireSpecial, passwordPolicy.PermittedSpecialCharacters);

            // The timestamp is built from two separate UtcNow reads, in the long date and time
            // formats of the current culture.
            ExecutionContext.CurrentBookmarkModel.PasswordLastChanged = DateTime.UtcNow.ToLongDateString() + " " + DateTime.UtcNow.ToLongTimeString();
            ExecutionContext.CurrentBookmarkModel.NewPassword = newPassword;
            // OldPassword must take Password before Password is overwritten on the next line;
            // swapping the two would lose the previous password.
            ExecutionContext.CurrentBookmarkModel.OldPassword = ExecutionContext.CurrentBookmarkModel.Password;
            ExecutionContext.CurrentBookmarkModel.Password = newPassword;

            return newPassword;
        }

        /// <summary>
        /// Writes the current bookmark back into the shared bookmark list, using the same blocking
        /// helper-thread pattern as OnFetchCredentials, and skips this in local cache mode.
        /// </summary>
        private void OnSaveChanges()
        {
            if (!GlobalState.Instance.RunningInLocalCacheMode)
            {
                // Now update the stored copy of the bookmark.
                Thread updateBookmarkThread = new Thread(() =>
                {
                    IBookmarkModel bookmark = GlobalState.Instance.Bookmarks.FirstOrDefault(o => o.DataSetInstanceId == ExecutionContext.CurrentBookmarkModel.DataSetInstanceId);
                    if (bookmark != null)
                    {
                        int index = GlobalState.Instance.Bookmarks.IndexOf(bookmark);
                        GlobalState.Instance.Bookmarks.Replace(index, ExecutionContext.CurrentBookmarkModel).Wait();
                    }
                });
                updateBookmarkThread.Start();
                updateBookmarkThread.Join();
            }
        }

        /// <summary>
        /// Takes processes matched after a vault launch. If another running script already owns one
        /// of them, this vault launch merges into that script; otherwise the first candidate is
        /// used.
        /// </summary>
        private Process MorphVaultStartToRunningScript(List<Process> processes, DesktopBookmarkModel launchedBookmarkModel)
        {
            // Finds an executing script whose ScriptProcess ID is among the candidates. A script
            // with no ScriptProcess is compared as ID 0.
            var existingThread = GlobalState.Instance.ExecutingScriptThreadContexts.Keys.FirstOrDefault(p => processes.Select(s => s.Id).Contains(p.ExecutingDslScript.ExecutionContext.ScriptProcess?.Id ?? 0));
            if (existingThread == null)
            {
                _logger.Trace("Morph script: No running script found for processes.");

                // With no owning script, the first candidate in list order is used, which puts
                // filename matches before name matches.
                if (processes.Any())
                {
                    _logger.Trace($"Using first matching process ID {processes.First().Id}.");
                    return processes.First();
                }

                // Vault script was the first to execute.
                return null;
            }

            _logger.Trace("Morphing into existing process/script.");
            // The existing script takes over the vault's bookmark and is marked as vault-launched.
            // The process returned is that script's own ScriptProcess.
            existingThread.ExecutingDslScript.ExecutionContext.CurrentBookmarkModel = launchedBookmarkModel;
            existingThread.ExecutingDslScript.ExecutionContext.LaunchedFromVault = true;
            return existingThread.ExecutingDslScript.ExecutionContext.ScriptProcess;
        }

        /// <summary>
        /// Shows a modal picker of bookmarks for the current template, parented to the script's
        /// main window. On success the chosen, and if needed unlocked, bookmark becomes current; it
        /// returns false when nothing is found, chosen or unlocked.
        /// </summary>
        private bool OnUseManualPopup(InteractiveSelectBookmarkOptions options, string restrictTo, string messageToUser, bool allowBackgroundWindow)
        {
            // Look for a bookmark whose DataSetInstanceTemplate has an entry point that matches the ExecutionContext.WhenWindowHandle,
            // then look up bookmarks for that template and offer each one as a user choice, setting ExecutionContext.CurrentBookmarkModel appropriately.
            try
            {
                // Remember this window for the dialog to use as its parent.
                if (ExecutionContext.MainWindowHandle == IntPtr.Zero)
                {
                    ExecutionContext.MainWindowHandle = Win32Helper.GetForegroundWindow();
                }

                ExecutionContext.MainWindowBounds = Win32Helper.GetApplicationBounds(ExecutionContext.MainWindowHandle);
                _logger.Info($"ManualPopup foreground window {ExecutionContext.MainWindowHandle} ({ExecutionContext.MainWindowBounds}).");
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Error getting foreground window in OnUseManualPopup.");
            }

            var relevantBookmarks = new List<DesktopBookmarkModel>();

            // Outside a vault launch, candidates come from all desktop bookmarks that fit the
            // script's process. A vault launch offers only the bookmark it was launched with.
            if (!ExecutionContext.LaunchedFromVault)
            {
                var matchingBookmarks = GlobalState.Instance.Bookmarks.DesktopBookmarks().CandidatesForProcess(ExecutionContext.ScriptProcess, false);

                if (!matchingBookmarks.Any())
                {
                    _logger.Trace("OnUseManualPopup found no bookmarks for template " + ExecutionContext.CurrentBookmarkModel.Template.Name + ".");
                    return false;
                }

                relevantBookmarks = matchingBookmarks.ToList();
            }
            else
            {
                relevantBookmarks.Add(ExecutionContext.CurrentBookmarkModel);
            }

            // The list is narrowed to bookmarks with the same template ID as the current bookmark
            // before the dialog shows it.
            using (var dialog =
                new ForcedCredentialSelectionForm(relevantBookmarks.Where(s => s.DataSetInstanceTemplateId == ExecutionContext.CurrentBookmarkModel.DataSetInstanceTemplateId).ToList(),
                    options, restrictTo, messageToUser, allowBackgroundWindow, ExecutionContext.MainWindowHandle))
            {
                this.CentreOnTarget(dialog, ExecutionContext.MainWindowBounds);
                dialog.ShowDialog();
                // Closing the dialog without a choice sets the current bookmark to null, and the
                // check below then returns false.
                ExecutionContext.CurrentBookmarkModel = dialog.ChosenBookmark;
            }

            if (ExecutionContext.CurrentBookmarkModel == null)
            {
                _logger.Trace("No matching bookmarks for app.");
                return false;
            }

            // Is the selected bookmark locked? Then we must prompt for a password to unlock it.
            if (ExecutionContext.CurrentBookmarkModel.LockedBy == BookmarkLockMethod.Password)
            {
                var bookmarkModel = GlobalState.UnlockBookmark(ExecutionContext.CurrentBookmarkModel);
                if (bookmarkModel != null)
                {
                    ExecutionContext.CurrentBookmarkModel = bookmarkModel;
                }
                else
                {
                    _logger.Trace($"User selected bookmark ID {ExecutionContext.CurrentBookmarkModel.DataSetInstanceId} wasn't unlocked.");
                    return false;
                }
            }

            _logger.Info($"User selected bookmark ID {ExecutionContext.CurrentBookmarkModel.DataSetInstanceId} for template {ExecutionContext.CurrentBookmarkModel.Template.Name}.");

            // Clearing the vault flag means later selections in this run may ask the user again
            // when several bookmarks match.
            ExecutionContext.LaunchedFromVault = false;

            return true;
        }

        /// <summary>
        /// Picks the bookmark the script will use from unlocked desktop bookmarks that fit the
        /// script's process and share the current template. Without match options it takes the only
        /// match or asks the user; with them it matches against the WhenWindow's caption.
        /// </summary>
        private bool OnSelectBookmarks(BookmarkMatchOptions bookmarkMatchOptions)
        {
            _logger.Trace($"ON-SELECT-BOOKMARKS: ExeCntxt.ScriptProcess {ExecutionContext.ScriptProcess.Id} desktop template '{ExecutionContext.CurrentBookmarkModel.Template.Name}'.");

            // Bookmarks with the System lock flag are excluded before matching, whatever other
            // flags they carry.
            var matchingBookmarks = 
                GlobalState.Instance.Bookmarks.DesktopBookmarks().Where(b => !b.LockedBy.HasFlag(BookmarkLockMethod.System))
                    .CandidatesForProcess(ExecutionContext.ScriptProcess, false)
                        .Where(b => b.Template.DataSetInstanceTemplateId == ExecutionContext.CurrentBookmarkModel.Template.DataSetInstanceTemplateId);
            
            if (!matchingBookmarks.Any())
            {
                _logger.Trace("OnSelectBookmarks found no bookmarks for template " + ExecutionContext.CurrentBookmarkModel.Template.Name + ".");
                return false;
            }

            var bookmarks = matchingBookmarks.ToList();

            DesktopBookmarkModel chosenBookmark = null;

            if (bookmarkMatchOptions == null)
            {
                chosenBookmark = SelectOnlyOrUserChosenBookmark(bookmarks);
            }
            else
            {
                _logger.Debug($"Launched from Vault {ExecutionContext.LaunchedFromVault} # bookmarks {bookmarks.Count}.");
                chosenBookmark = SelectBookmarkWithMatchingOptions(bookmarkMatchOptions, bookmarks);
            }

            // The current bookmark is replaced even when no match was chosen, so a false return
            // leaves it null.
            ExecutionContext.CurrentBookmarkModel = chosenBookmark;

            if (chosenBookmark == null)
            {
                _logger.Trace($"No matching bookmarks to {bookmarkMatchOptions}.");
                return false;
            }

            // Is the selected bookmark locked? Then we must prompt for a password to unlock it.
            if (ExecutionContext.CurrentBookmarkModel.LockedBy == BookmarkLockMethod.Password)
            {
                var bookmarkModel = GlobalState.UnlockBookmark(ExecutionContext.CurrentBookmarkModel);
                if (bookmarkModel != null)
                {
                    ExecutionContext.CurrentBookmarkModel = bookmarkModel;
                }
                else
                {
                    _logger.Trace($"User selected bookmark ID {ExecutionContext.CurrentBookmarkModel.DataSetInstanceId} wasn't unlocked.");
                    return false;
                }
            }

            _logger.Info($"User selected bookmark ID {chosenBookmark.DataSetInstanceId} for template {ExecutionContext.CurrentBookmarkModel.Template.Name}.");

            ExecutionContext.LaunchedFromVault = false;

            return true;
        }

        /// <summary>
        /// Keeps the bookmarks whose chosen attribute matches the WhenWindow's caption, then
        /// resolves the kept list to one bookmark.
        /// </summary>
        private DesktopBookmarkModel SelectBookmarkWithMatchingOptions(BookmarkMatchOptions bookmarkMatchOptions, List<DesktopBookmarkModel> bookmarks)
        {
            // Select the bookmarks that conform to the bookmarkMatchOptions derived from the window's control query
            var windowText = Win32Helper.GetWindowText(ExecutionContext.WhenWindowHandle);
            var selectedBookmarks = new List<DesktopBookmarkModel>();

            foreach (var bookmark in bookmarks)
            {
                string fieldToMatch;
                // An attribute with no case here matches against an empty string.
                switch (bookmarkMatchOptions.Attribute)
                {
                    case BookmarkAttribute.bmAppArgument:
                        fieldToMatch = bookmark.CommandLineArguments;
                        break;
                    case BookmarkAttribute.bmAppPath:
                        fieldToMatch = bookmark.PathToApp;
                        break;
                    case BookmarkAttribute.bmEnc1:
                        fieldToMatch = bookmark.ExtraEncrypted1;
                        break;
                    case BookmarkAttribute.bmEnc2:
                        fieldToMatch = bookmark.ExtraEncrypted2;
                        break;
                    case BookmarkAttribute.bmNotes:
                        fieldToMatch = bookmark.Notes;
                        break;
                    case BookmarkAttribute.bmTitle:
                        fieldToMatch = bookmark.Title;
                        break;
                    case BookmarkAttribute.bmUserName:
                        fieldToMatch = bookmark.Username;
                        break;
                    default:
                        fieldToMatch = string.Empty;
                        break;
                }

                // Overwrite the match options with a new pattern to match against the chosen bookmark's field content.
                bookmarkMatchOptions.ControlContentPattern = fieldToMatch;
                if (bookmarkMatchOptions.IsMatchFor(windowText))
                {
                    selectedBookmarks.Add(bookmark);
                }
            }

            return SelectOnlyOrUserChosenBookmark(selectedBookmarks);
        }

        /// <summary>
        /// Asks the user only when more than one bookmark remains and the run was not launched from
        /// the vault. Otherwise it returns the first bookmark, or null for an empty list.
        /// </summary>
        private DesktopBookmarkModel SelectOnlyOrUserChosenBookmark(List<DesktopBookmarkModel> bookmarks)
        {
            if (bookmarks.Count > 1 && !ExecutionContext.LaunchedFromVault)
            {
                return UserSelectsBookmark(bookmarks);
            }

            return bookmarks.FirstOrDefault();
        }

        /// <summary>
        /// Shows a modal choice dialog over the main window's bounds and returns the chosen
        /// bookmark, or null when the user makes no choice.
        /// </summary>
        private DesktopBookmarkModel UserSelectsBookmark(List<DesktopBookmarkModel> bookmarks)
        {
            _logger.Trace($"{bookmarks.Count} bookmarks found for script, user to select one.");

            DesktopBookmarkModel returnBookmarkModel;

            using (var dialog = new CredentialSelectionForm(bookmarks))
            {
                this.CentreOnTarget(dialog, ExecutionContext.MainWindowBounds);
                dialog.ShowDialog();
                returnBookmarkModel = dialog.ChosenBookmark;
            }

            if (returnBookmarkModel == null)
            {
                // This is reached only with more than one bookmark, so First() always has an
                // element to report.
                _logger.Info($"No user selected for app '{bookmarks.First().Title}' with {bookmarks.Count} options, so doing nothing.");
            }

            return returnBookmarkModel;
        }

        /// <summary>
        /// Centres the form over the target rectangle, and leaves its position alone when the
        /// target has zero width or height.
        /// </summary>
        private void CentreOnTarget(Form form, Rectangle target)
        {
            if (target.Width == 0 || target.Height == 0)
            {
                return;
            }

            _logger.Trace($"Centering dialog over ({target.Left}, {target.Top}) ({target.Width}, {target.Height}).");

            form.StartPosition = FormStartPosition.Manual;
            // Integer division centres it. For example, a target with Left 100 and Width 800 and a
            // form 400 wide gives Left 100 + (800 − 400) / 2 = 300. A form wider than the target
            // starts to the left of it.
            form.Left = target.Left + ((target.Width - form.Width) / 2);
            form.Top = target.Top + ((target.Height - form.Height) / 2);
        }
    }
}
