/*
 * Runs one desktop automation script through a DesktopDslBridge and supplies the Windows side of
 * every action the script can raise. The constructor subscribes a private handler to each bridge
 * event, and the handlers start or wait for processes, bring windows forward, send keys or text,
 * click, pick controls, ask the user for credentials or a bookmark, and generate passwords. All
 * handlers share state through the bridge's ExecutionContext: window handles and bounds, the
 * current bookmark, the script process and flags such as LaunchedFromVault and ProcessCanMorph.
 * Later handlers read what earlier ones stored there, so the order in which the script fires them
 * matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalmeMex.Data;
using CalmeMex.DesktopAgent.WindowsService.Bookmarks;
using CalmeMex.DesktopAgent.WindowsService.Context;
using CalmeMex.Desktop.Service.Helpers;
using CalmeMex.DomainSpecificLanguages;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Windows.Native.Helpers;
using CalmeMex.Windows.Native.Win32;

namespace CalmeMex.DesktopAgent.WindowsService.DesktopDsl
{
    /// <summary>
    /// Thin wrapper whose public members forward to the bridge, while its private handlers turn
    /// script events into calls to Win32 helpers, the messenger and the global bookmark store.
    /// </summary>
    public class DesktopDslBookmarkScript
    {
        /// <summary>
        /// Created in the constructor and never replaced, so the execution context, errors and
        /// compilation results all come from this one bridge.
        /// </summary>
        private readonly DesktopDslBridge _dslBridge;

        public DesktopDslExecutionContext ExecutionContext
        {
            get { return _dslBridge.ExecutionContext; }
        }

        public RuntimeErrorDetails LastRuntimeError
        {
            get { return _dslBridge.LastRuntimeError; }
        }

        public bool HasRuntimeError
        {
            get { return _dslBridge.HasRuntimeError; }
        }

        /// <summary>
        /// Passes through the bridge member exactly as it is spelled there.
        /// </summary>
        public bool HasCompilationErrors
        {
            get { return _dslBridge.HasCompilationErorrs; }
        }

        public List<string> CompilationErrors
        {
            get { return _dslBridge.CompilationErrors; }
        }

        /// <summary>
        /// Reads and writes the context's current bookmark, which OnSelectBookmarks,
        /// OnUseManualPopup and MorphVaultStartToRunningScript may later replace while the script
        /// runs.
        /// </summary>
        public DesktopBookmarkModel BookmarkModel
        {
            set { _dslBridge.ExecutionContext.CurrentBookmarkModel = value; }
            get { return _dslBridge.ExecutionContext.CurrentBookmarkModel; }
        }

        /// <summary>
        /// The script counts as complete once the execution context reports Terminated.
        /// </summary>
        public bool HasCompleted
        {
            get { return ExecutionContext.Terminated; }
        }

        /// <summary>
        /// Every handler is attached before the instance is returned, so a script compiled and run
        /// afterwards has all its callbacks wired up.
        /// </summary>
        public DesktopDslBookmarkScript()
        {
            _dslBridge = new DesktopDslBridge();
            // _logger is static, so turning off Sentry forwarding here applies to every instance
            // of this class, not only this one.
            _logger.WriteToSentryIo = false;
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
        }

        /// <summary>
        /// Delegates to the bridge; errors are then read back through HasCompilationErrors and
        /// CompilationErrors.
        /// </summary>
        public bool CompileScript()
        {
            return _dslBridge.CompileScript();
        }

        /// <summary>
        /// Delegates to the bridge; runtime failures are read back through HasRuntimeError and
        /// LastRuntimeError.
        /// </summary>
        public bool ExecuteScript()
        {
            return _dslBridge.ExecuteScript();
        }

        /// <summary>
        /// Shows the script's message to the user as an info notification and also records it in
        /// the log.
        /// </summary>
        private void OnAlertInfo(string message, string caption)
        {
            ServiceContext.Current.Messenger.NotifyUser(caption, message,
                Desktop.Service.NamedPipes.Payloads.NotificationType.Info);
            _logger.Info(String.Format("AlertInfo from script: \"{0}\" -- \"{1}\"", caption, message));
        }

        /// <summary>
        /// Same as OnAlertInfo but sends an error notification; the log entry is still written at
        /// Info level.
        /// </summary>
        private void OnAlertError(string message, string caption)
        {
            ServiceContext.Current.Messenger.NotifyUser(caption, message,
                Desktop.Service.NamedPipes.Payloads.NotificationType.Error);
            _logger.Info(String.Format("AlertError from script: \"{0}\" -- \"{1}\"", caption, message));
        }

        /// <summary>
        /// Asks the user for credentials for the current bookmark, then writes that bookmark back
        /// into the global store at the position it already holds.
        /// </summary>
        private void OnFetchCredentials()
        {
            ServiceContext.Current.Messenger.GetCredentialsFromUser(_dslBridge.ExecutionContext.CurrentBookmarkModel);
            // Looks the bookmark up by its current reference before replacing, so the store gets
            // the instance the messenger call worked on.
            var index = GlobalState.Instance.Bookmarks.IndexOf(_dslBridge.ExecutionContext.CurrentBookmarkModel);
            GlobalState.Instance.Bookmarks.Replace(index, _dslBridge.ExecutionContext.CurrentBookmarkModel);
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
        /// Launches the executable, then handles a launched process that exits at once, for example
        /// a launcher that hands off to another process or a single-instance app that passes the
        /// request to a copy already running.
        /// </summary>
        private StartProcessResult OnStartProcess(string executableName, string arguments, string workingDirectory,
            int timeout)
        {
            var launchResult = DesktopDslProcessHelper.StartProcess(_dslBridge, executableName, arguments,
                workingDirectory, timeout);
            // A failed launch goes back to the caller unchanged and skips the morph search.
            if (!launchResult.Ok)
            {
                return launchResult;
            }
            if (launchResult.Process.HasExited)
            {
                // The search only runs when the context says the process may morph or the app is
                // single instance; otherwise the exited process is returned as it is.
                if (ExecutionContext.ProcessCanMorph || ExecutionContext.AppIsSingleInstance)
                {
                    ExecutionContext.ProcessHasMorphed = true;
                    _logger.Trace(string.Format("Process{0}{1} so now looking for {2}",
                        (ExecutionContext.ProcessHasMorphed ? " morphed" : ""),
                        (ExecutionContext.AppIsSingleInstance ? " single instance" : ""),
                        ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename));
                    var morphOptions = new ProcessMatchOptions()
                    {
                        ExecutableFilename = ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename,
                        Timeout = timeout
                    };
                    // "The process does not exist" when HasExited is flaggeed System.InvalidOperationException
                    var foundProcesses = new List<Process>();
                    // First pass: scan every process whose lower-cased main module path contains
                    // the bookmark target. Reading MainModule can throw for processes that have
                    // exited or deny access, so each process sits in its own try and failures are
                    // silently skipped.
                    foreach (var process in Process.GetProcesses())
                    {
                        try
                        {
                            if (process.MainModule.FileName.ToLowerInvariant()
                                .Contains(ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename))
                            {
                                _logger.Trace(string.Format("- Trying to get bounds for proc id {0}", process.Id));

                                var bounds = DesktopDslProcessHelper.GetApplicationBounds(process.MainWindowHandle);
                                // A process whose main window has zero width or height, for
                                // example a background helper with no visible window, is not kept
                                // as a candidate.
                                if (bounds.Width == 0 || bounds.Height == 0)
                                {
                                    _logger.Trace(string.Format("- Bounds 0 so ignoring for proc Id {0}", process.Id));
                                    continue;
                                }
                                _logger.Trace(string.Format("- Morph candidate proc id {0}", process.Id));

                                foundProcesses.Add(process);
                            }
                        }
                        catch
                        {
                        }
                    }

                    // backup
                    try
                    {
                        // Second pass adds processes found by name with the same target string;
                        // this can add entries already found in the first pass.
                        foundProcesses.AddRange(
                            Process.GetProcessesByName(ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename));
                    }
                    catch (Exception e)
                    {
                        _logger.Trace(e, "Filtering process by name");

                    }

                    // Logging only. Reading MainModule can throw here too, so any failure just
                    // ends the logging loop.
                    try
                    {
                        foreach (var foundProc in foundProcesses)
                        {
                            _logger.Trace(string.Format("- Morph Candidate: {0} : {1}", foundProc.Id,
                                foundProc.MainModule.FileName));
                        }
                    }
                    catch
                    {
                    }

                    // With no candidates only ErrorMessage is filled in. Only a vault launch swaps
                    // the process for a candidate. Otherwise the result keeps the launched process
                    // that has exited.
                    if (!foundProcesses.Any())
                    {
                        launchResult.ErrorMessage = "Did not find morphed process";
                        _logger.Info(launchResult.ErrorMessage);
                    }
                    else if (ExecutionContext.LaunchedFromVault)
                    {
                        // Ok follows whether a process was found, so a null from the morph lookup
                        // turns the launch into a failure.
                        launchResult.Process = MorphVaultStartToRunningScript(foundProcesses,
                            ExecutionContext.CurrentBookmarkModel);
                        launchResult.Ok = launchResult.Process != null;
                    }

                    _logger.Trace(string.Format("Morphing or SI so using Process with ID {0} instead",
                        launchResult.Process?.Id ?? 0));
                }
            }
            return launchResult;
        }

        /// <summary>
        /// Called when a window with the given caption and handle appears; resumes each paused
        /// when-window entry point whose caption pattern and control requirement match it.
        /// </summary>
        public void TryToResumeWhenWindow(string windowCaption, IntPtr hApplicationWindow)
        {
            // Look for matching pending 'when-window-*'
            var matchingEntryPoints =
                ExecutionContext.WaitingWhenWindows.Where(p =>
                    Regex.IsMatch(windowCaption, p.WhenWindowCaption, RegexOptions.IgnoreCase))
                    .ToList();
            _logger.Trace(string.Format("TryResumeWhenWindow has {0} pending WhenWindows for '{1}' hWnd {2}",
                matchingEntryPoints.Count, windowCaption, hApplicationWindow));
            foreach (var entryPoint in matchingEntryPoints)
            {
                if (!EntryPointMatchesForegroundWindow(entryPoint, hApplicationWindow))
                {
                    continue;
                }
                _logger.Trace("Entry point matches, resuming when window");
                // Handle and bounds are stored before the visibility wait, so even an entry point
                // that times out leaves them pointing at this window.
                ExecutionContext.WhenWindowHandle = hApplicationWindow;
                ExecutionContext.MainWindowBounds = DesktopDslProcessHelper.GetApplicationBounds(hApplicationWindow);

                // We need to wait for the window to reach a visible state
                var ctx = new CancellationTokenSource();
                var token = ctx.Token;
                // Polls visibility every 200 ms until the window shows or the token is cancelled.
                // An exception is logged and ends the task normally, which Wait then counts as
                // success.
                var task = Task.Run(() =>
                {
                    try
                    {
                        var visible = Win32Helper.IsWindowVisible(hApplicationWindow);
                        _logger.Trace(string.Format("...Visible {0}", visible));
                        while (!visible)
                        {
                            if (token.IsCancellationRequested)
                            {
                                // oops
                                return;
                            }
                            Thread.Sleep(200);
                            visible = Win32Helper.IsWindowVisible(hApplicationWindow);
                            _logger.Trace(string.Format("...Visible {0}", visible));
                        }
                    }
                    catch (Exception e)
                    {
                        _logger.Trace(e, "TryToResumeWhenWindow: Error detecting window visibility");
                    }
                }, token);

                // Waits up to the entry point's own timeout. On timeout the polling task is
                // cancelled and the entry point is skipped, left waiting for a later window.
                var success = task.Wait(entryPoint.TimeoutMs);
                if (!success)
                {
                    ctx.Cancel();
                    continue;
                }

                _logger.Trace(string.Format("Waiting for window {0} to become visible with timeout {1} success = {2}",
                    hApplicationWindow, entryPoint.TimeoutMs, success));
                // Reached only after the window became visible, or the visibility check threw,
                // within the timeout.
                ExecutionContext.ResumeExecution(entryPoint);
            }
        }

        /// <summary>
        /// Decides whether a when-window entry point applies to the window just reported.
        /// </summary>
        private bool EntryPointMatchesForegroundWindow(WhenWindowEntryPoint entryPoint, IntPtr hWndForeground)
        {
            // IntPtr window passed in by the callback #EW must be the foreground window
            if (entryPoint.ControlSelectOptions.ControlClass == WindowControlClass.Window)
            {
                return true;
            }
            // #EW is not a main window but not the child control we're looking for
            return
                WindowsControlHelper.FindChildControlMatchingSelectOptions(entryPoint.ControlSelectOptions,
                    hWndForeground) != IntPtr.Zero;
        }


        /// <summary>
        /// Polls every 200 ms for a process that matches by filename or by caption until one turns
        /// up or matchOptions.Timeout runs out; a timeout of 5000 ms allows about 25 tries.
        /// </summary>
        private Process OnWaitProcess(ProcessMatchOptions matchOptions, bool isMainScriptProcess)
        {
            Process findProcess = null;
            var ctx = new CancellationTokenSource();
            var token = ctx.Token;
            var task = Task.Run(() =>
                {
                    // findProcess is captured by the lambda, so the task and the code after Wait
                    // share it; the task also returns it as its result.
                    while (findProcess == null)
                    {
                        if (token.IsCancellationRequested)
                        {
                            // oops
                            break;
                        }

                        // The first lookup happens only after the first 200 ms sleep.
                        Thread.Sleep(200);
                        if (matchOptions.IsFilenameMatch)
                        {
                            findProcess = DesktopDslProcessHelper.FindProcessByName(matchOptions,
                                _dslBridge.ExecutionContext.CurrentBookmarkModel.AllowOsLaunch);
                        }
                        else
                        {
                            findProcess = DesktopDslProcessHelper.FindProcessByCaption(matchOptions,
                                _dslBridge.ExecutionContext.CurrentBookmarkModel.AllowOsLaunch);
                        }
                    }
                    return findProcess;
                });
            // On timeout the token is cancelled so the polling loop stops at its next check, and
            // null is returned.
            var success = task.Wait(matchOptions.Timeout);
            _logger.Trace(String.Format("OnWaitProcess: Find process completed in time : {0}", success));
            if (!success)
            {
                ctx.Cancel();
                return null;
            }
            findProcess = task.Result;


            if (findProcess != null)
            {
                try
                {
                    // Only the main script process records its filename in the context; the bounds
                    // read after it are logged and not stored.
                    if (isMainScriptProcess)
                    {
                        _dslBridge.ExecutionContext.WaitProcessFilename =
                            GlobalState.Instance.GetProcessFilename(findProcess);
                        _logger.Trace(String.Format("Found Process Filename: {0}",
                            _dslBridge.ExecutionContext.WaitProcessFilename));

                        var rect = Win32Helper.GetApplicationBounds(findProcess.MainWindowHandle);
                        _logger.Trace(String.Format("Window Top Left: ({0}, {1}) Size: ({2}, {3})", rect.Left, rect.Top,
                            rect.Width, rect.Height));
                    }
                }
                catch (Win32Exception e)
                {
                    // (Non fatal) Access is denied to this process.
                    _logger.Info(String.Format("Non fatal Win32Exception '{0}' for GetApplicationBounds({1})",
                        e.Message, findProcess.MainWindowHandle));
                }
            }
            else
            {
                _logger.Trace("Found Process was null");
            }
            return findProcess;
        }

        /// <summary>
        /// Brings the target process's main window to the foreground using the method named in the
        /// options, each given the same timeout.
        /// </summary>
        private void OnBringToForeground(BringToForegroundOptions options)
        {
            try
            {
                var result = false;
                // An option value not listed below leaves result false, so nothing is brought
                // forward and no bounds are stored.
                switch (options.Option)
                {
                    case BringToForegroundOption.Auto:
                        string method;
                        result = Win32Helper.SetWindowAsForegroundAndWait(options.Process.MainWindowHandle,
                            options.TimeoutMs, out method);
                        _logger.Trace(string.Format("BringToForeground Auto used method {0} with result {1}",
                            method, result));
                        break;
                    case BringToForegroundOption.SwitchToThisWindow:
                        result =
                            Win32Helper.SetWindowAsForegroundAndWaitSwitch(options.Process.MainWindowHandle,
                                options.TimeoutMs);
                        break;
                    case BringToForegroundOption.ThreadLink:
                        result = Win32Helper.SetWindowAsForegroundAndWaitThreadLinked(
                            options.Process.MainWindowHandle, options.TimeoutMs);
                        break;
                    case BringToForegroundOption.AltTab:
                        result = Win32Helper.SetWindowAsForegroundAndWaitAltTab(options.Process.MainWindowHandle,
                            options.TimeoutMs);
                        break;
                    case BringToForegroundOption.ShowWindow:
                        result =
                            Win32Helper.SetWindowAsForegroundAndWaitShowWindow(options.Process.MainWindowHandle,
                                options.TimeoutMs);
                        break;
                    case BringToForegroundOption.HotkeyRestore:
                        result =
                            Win32Helper.SetWindowAsForegroundAndWaitHotkeyRestore(options.Process.MainWindowHandle,
                                options.TimeoutMs);
                        break;
                }
                // After a successful switch the main window's bounds are stored as
                // SelectedControlBounds, so later steps use the whole window as the selected area.
                if (result)
                {
                    try
                    {
                        ExecutionContext.SelectedControlBounds =
                            Win32Helper.GetApplicationBounds(options.Process.MainWindowHandle);
                        _logger.Trace(String.Format("Window Top Left: ({0}, {1}) Size: ({2}, {3})",
                            ExecutionContext.SelectedControlBounds.Left,
                            ExecutionContext.SelectedControlBounds.Top, ExecutionContext.SelectedControlBounds.Width,
                            ExecutionContext.SelectedControlBounds.Height));
                    }
                    catch (Win32Exception e)
                    {
                        // (Non fatal) Access is denied to this process.
                        _logger.Info(String.Format("Non fatal Win32Exception '{0}' for GetApplicationBounds({1})",
                            e.Message, options.Process.MainWindowHandle));
                    }
                }
                _logger.Trace(String.Format("BringToForeground {0} - Result: {1} Handle: {2}  Process Id: {3}",
                    options.Option, result, options.Process.MainWindowHandle, options.Process.Id));
            }
            catch (Exception e)
            {
                _logger.Error(e, "OnBringToForeground handler");
            }
        }

        /// <summary>
        /// Sends SendKeys text either to whatever window is in front or to the stored when-window.
        /// It always returns null, and errors are logged rather than rethrown.
        /// </summary>
        private string OnSendKeys(string sendTextString, bool anyWindow)
        {
            try

            {
                // With anyWindow set, keys go to the current foreground window without checking
                // which window it is.
                if (anyWindow)
                {
                    var h = Win32Helper.GetForegroundWindow();
                    // The Win32Helper.GetWindowText() may cause a deadlock if sending keys to some windows.
                    var caption = Win32Helper.GetForegroundWindowText();
                    _logger.Info(String.Format("Sending keys to current foreground window with handle {0} and caption '{1}'", h,
                        caption));
                    SendKeys.SendWait(sendTextString);
                    return null;
                }

                _logger.Trace(String.Format("Sending keys to window {0} with caption '{1}'",
                    _dslBridge.ExecutionContext.WhenWindowHandle,
                    Win32Helper.GetWindowText(_dslBridge.ExecutionContext.WhenWindowHandle)));

                // The when-window gets 200 ms to become the foreground window; if it does not, the
                // keys are dropped rather than typed into another window.
                const int setForegroundTimeoutMs = 200;
                string method;
                if (Win32Helper.SetWindowAsForegroundAndWait(_dslBridge.ExecutionContext.WhenWindowHandle, setForegroundTimeoutMs, out method))
                {
                    SendKeys.SendWait(sendTextString);
                }
                else
                {
                    _logger.Info("Target window not detected to be foreground window, keys not sent.");
                }
            }
            catch (Exception e)
            {
                _logger.Info(String.Format("Error sending keys to process: {0}", e.Message));
            }

            return null;
        }

        /// <summary>
        /// Turns a literal string from the script into SendKeys form through SendKeysHelper; the
        /// rules for that are in the helper.
        /// </summary>
        private string OnSendKeysConstant(string rawSendTextString)
        {
            return SendKeysHelper.PrepareStringForSendKeys(rawSendTextString);
        }

        /// <summary>
        /// Maps a named key token from the script to its SendKeys code through SendKeysHelper.
        /// </summary>
        private String OnKnownKey(String lexerToken)
        {
            return SendKeysHelper.DeriveSendKeyForKnownKey(lexerToken);
        }

        /// <summary>
        /// Sends text straight to the given window handle, without bringing it to the foreground
        /// first.
        /// </summary>
        private void OnSendText(IntPtr hWnd, string text)
        {
            Win32Helper.SendTextToWindow(hWnd, text);
        }

        /// <summary>
        /// Opens a URL in the default browser and sets up the context so that a browser which hands
        /// the URL to an instance already running is followed through the morph search.
        /// </summary>
        private StartProcessResult OnLaunchUrl(string urlPath)
        {
            var launchResult = new StartProcessResult();
            string browserPath = BrowserHelper.GetDefaultBrowserPath();
            if (String.IsNullOrEmpty(browserPath))
            {
                launchResult.Ok = false;
                launchResult.ErrorMessage = "No default browser found";
                return launchResult;
            }
            // Target and ProcessCanMorph are set before launching because OnStartProcess reads
            // both when the launched browser process exits at once.
            ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename = browserPath.ToLowerInvariant();
            ExecutionContext.ProcessCanMorph = true;
            // Uses a fixed 10000 ms timeout for the browser launch.
            launchResult = OnStartProcess(browserPath, urlPath, "", 10000);
            if (!launchResult.Ok)
            {
                return launchResult;
            }
            // Bounds are read only if the returned process is still running; a morphed process
            // that has exited leaves MainWindowBounds unchanged.
            if (!launchResult.Process.HasExited)
            {
                ExecutionContext.MainWindowBounds =
                    DesktopDslProcessHelper.GetApplicationBounds(launchResult.Process.MainWindowHandle);
            }
            return launchResult;
        }

        /// <summary>
        /// Finds the child control that matches the options inside the given window, gives it focus
        /// and records its handle and bounds for later steps.
        /// </summary>
        private bool OnSelectControl(ControlSelectOptions controlSelectOptions, IntPtr hWndWindowToSearch)
        {

            ExecutionContext.SelectedControlHandle =
                WindowsControlHelper.FindChildControlMatchingSelectOptions(controlSelectOptions, hWndWindowToSearch);

            // The handle is stored even when it is zero, so a failed search clears any earlier
            // selection while the old bounds stay.
            if (ExecutionContext.SelectedControlHandle == System.IntPtr.Zero)
            {
                return false;
            }

            WindowsControlHelper.SetFocusTo(ExecutionContext.SelectedControlHandle);
            ExecutionContext.SelectedControlBounds =
                Win32Helper.GetApplicationBounds(ExecutionContext.SelectedControlHandle);
            return true;
        }

        private void OnLeftClick(int x, int y)
        {
            Win32Helper.MouseLeftClick(x, y);
        }

        /// <summary>
        /// Creates a new password from the bookmark template's policy and rotates it into the
        /// current bookmark.
        /// </summary>
        private string OnNewPassword()
        {
            var policy = ExecutionContext.CurrentBookmarkModel.Template?.PasswordPolicy;
            // No template or no policy means no password is created and the bookmark is not
            // touched.
            if (policy == null) return null;
            var newPassword = CalmeMex.Crypto.KeyDerivation.GenerateRandomKey(
                policy.MaxLength,
                policy.RequireUppercase,
                policy.RequireLowercase,
                policy.RequireNumeric,
                policy.RequireSpecial,
                policy.PermittedSpecialCharacters);
            // Stored as the current UTC date and time in long text form.
            ExecutionContext.CurrentBookmarkModel.PasswordLastChanged =
                DateTime.UtcNow.ToLongDateString() + " " + DateTime.UtcNow.ToLongTimeString();
            ExecutionContext.CurrentBookmarkModel.NewPassword = newPassword;
            // OldPassword must copy Password before the next line overwrites it, or the previous
            // password would be lost.
            ExecutionContext.CurrentBookmarkModel.OldPassword = ExecutionContext.CurrentBookmarkModel.Password;
            ExecutionContext.CurrentBookmarkModel.Password = newPassword;
            return newPassword;
        }

        /// <summary>
        /// For a vault launch, looks for a script already running against one of the candidate
        /// processes and hands it the launched bookmark.
        /// </summary>
        private Process MorphVaultStartToRunningScript(List<Process> processes,
            DesktopBookmarkModel launchedBookmarkModel)
        {
            // Candidate processes need additional filtering via the script context to prevent
            //  a process matching the same executable name being incorrectly morphed (wrong username credentials, etc)
            //  the processes will already be filtered by application path
            var matchingContext = GlobalState.Instance.ExecutingScriptThreadContexts.Keys
                .FirstOrDefault(p => processes.Select(s => s.Id).Contains(p.ExecutingDslScript.ExecutionContext.ScriptProcess?.Id ?? 0));
            // With no running script, the first candidate is returned, or null for an empty list.
            if (matchingContext == null)
            {
                _logger.Trace("Morph script: No running script found for processes");
                if (processes.Any())
                {
                    _logger.Trace(string.Format("Using first matching process ID {0}", processes.First().Id));
                    return processes.First();
                }

                return null;
            }

            _logger.Trace("Morphing into existing process/script");
            // The running script takes over the launched bookmark and is marked as launched from
            // the vault, and its process becomes the result.
            matchingContext.ExecutingDslScript.ExecutionContext.CurrentBookmarkModel = launchedBookmarkModel;
            matchingContext.ExecutingDslScript.ExecutionContext.LaunchedFromVault = true;
            return matchingContext.ExecutingDslScript.ExecutionContext.ScriptProcess;
        }

        /// <summary>
        /// Shows the bookmark picker near the main window and makes the chosen bookmark current.
        /// Returns false when there is nothing to offer or nothing is chosen.
        /// </summary>
        private bool OnUseManualPopup(InteractiveSelectBookmarkOptions options, string restrictTo, string messageToUser)
        {
            // is touched in OnSelectBookmarks if LFV
            try
            {
                // With no main window stored yet, the current foreground window is used so the
                // picker has a place to appear.
                if (ExecutionContext.MainWindowHandle == IntPtr.Zero)
                {
                    ExecutionContext.MainWindowHandle = Win32Helper.GetForegroundWindow();
                }
                ExecutionContext.MainWindowBounds =
                    Win32Helper.GetApplicationBounds(ExecutionContext.MainWindowHandle);
                _logger.Info(string.Format("ManualPopup foreground window {0} ({1})", ExecutionContext.MainWindowHandle,
                    ExecutionContext.MainWindowBounds));
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Error getting foreground window in OnUseManualPopup");
            }
            var bookmarks = new List<DesktopBookmarkModel>();

            // Outside a vault launch, the choices are the desktop bookmarks that match the script
            // process.
            if (!ExecutionContext.LaunchedFromVault)
            {
                var candidateBookmarks =
                    GlobalState.Instance.Bookmarks.DesktopBookmarks()
                        .CandidatesForProcess(ExecutionContext.ScriptProcess, false);

                if (!candidateBookmarks.Any())
                {
                    _logger.Trace(
                        String.Format("OnUseManualPopup found no bookmarks for template {0}",
                            ExecutionContext.CurrentBookmarkModel.Template.Name));
                    return false;
                }

                bookmarks = candidateBookmarks.ToList();
            }
            else
            {
                // If we Launched from the Vault this is still the original DSL but launched via a manual popup selection
                //  we must still honor the manual popup request (When LFV we have already selected the bookmark to launch from the popup)
                bookmarks.Add(ExecutionContext.CurrentBookmarkModel);
            }

            // The picker gets the main window's position, size and handle, so it can be placed
            // relative to that window.
            var selectedBookmark =
                ServiceContext.Current.Messenger.GetForcedPreferredBookmarkFromUser(bookmarks, options, restrictTo,
                    messageToUser,
                    ExecutionContext.MainWindowBounds.Left, ExecutionContext.MainWindowBounds.Top,
                    ExecutionContext.MainWindowBounds.Width, ExecutionContext.MainWindowBounds.Height,
                    ExecutionContext.MainWindowHandle);
            // The current bookmark is overwritten even with null, so a cancelled choice leaves no
            // bookmark selected.
            ExecutionContext.CurrentBookmarkModel = selectedBookmark; // history
            if (selectedBookmark == null)
            {
                _logger.Trace(String.Format("No matching bookmarks for app"));
                return false;
            }
            _logger.Info(String.Format("User selected bookmark ID {0} for template {1}",
                selectedBookmark.DataSetInstanceId, ExecutionContext.CurrentBookmarkModel.Template.Name));
            // Clearing the flag means that later selection steps treat this run as normal and may
            // prompt again.
            ExecutionContext.LaunchedFromVault = false;
            return true;
        }

        /// <summary>
        /// Picks the bookmark to use for the script process. Null options mean a copy action, which
        /// asks the user if there is more than one choice; non-null options mean a fill action,
        /// which filters by window caption first.
        /// </summary>
        private bool OnSelectBookmarks(BookmarkMatchOptions bookmarkMatchOptions)
        {
            // Needs ScriptProcess to be set, since its Id is read for logging.
            _logger.Trace(string.Format("ON-SELECT-BOOKMARKS: ExeCntxt.ScriptProcess {0}",
                ExecutionContext.ScriptProcess.Id));
            var candidateBookmarks =
                GlobalState.Instance.Bookmarks.DesktopBookmarks()
                    .CandidatesForProcess(ExecutionContext.ScriptProcess, false);

            if (!candidateBookmarks.Any())
            {
                _logger.Trace(string.Format("OnSelectBookmarks found no bookmarks for template {0}",
                    ExecutionContext.CurrentBookmarkModel.Template.Name));
                return false;
            }

            var bookmarks = candidateBookmarks.ToList();

            DesktopBookmarkModel selectedBookmarkModel;

            // copy vs fill
            if (bookmarkMatchOptions == null)
            {
                // => copy action
                selectedBookmarkModel = SelectOnlyOrUserChosenBookmark(bookmarks);
            }
            else
            {
                _logger.Debug(string.Format("Launched from Vault {0} # bookmarks {1}",
                    ExecutionContext.LaunchedFromVault, bookmarks.Count));
                // => fill action
                // Do we match the attribute in the options to the top window caption?
                selectedBookmarkModel = SelectBookmarkWithMatchingOptions(bookmarkMatchOptions, bookmarks);
            }


            // As in OnUseManualPopup, the current bookmark is replaced even when nothing matched.
            ExecutionContext.CurrentBookmarkModel = selectedBookmarkModel;
            if (selectedBookmarkModel == null)
            {
                _logger.Trace(String.Format("No matching bookmarks to {0}", bookmarkMatchOptions));
                return false;
            }

            _logger.Info(String.Format("User selected bookmark ID {0} for template {1}",
                selectedBookmarkModel.DataSetInstanceId, ExecutionContext.CurrentBookmarkModel.Template.Name));
            ExecutionContext.LaunchedFromVault = false;
            return true;
        }

        /// <summary>
        /// Keeps the bookmarks whose chosen attribute matches the caption of the when-window, then
        /// picks one of them.
        /// </summary>
        private DesktopBookmarkModel SelectBookmarkWithMatchingOptions(BookmarkMatchOptions bookmarkMatchOptions,
            List<DesktopBookmarkModel> bookmarks)
        {
            // Reads the caption once for all bookmarks.
            var caption = Win32Helper.GetWindowText(ExecutionContext.WhenWindowHandle);

            var matchingBookmarks = new List<DesktopBookmarkModel>();
            foreach (DesktopBookmarkModel bookmark in bookmarks)
            {
                string data;
                // The attribute picks which bookmark field becomes the pattern; any unlisted
                // attribute gives an empty pattern.
                switch (bookmarkMatchOptions.Attribute)
                {
                    case BookmarkAttribute.CommandLine:
                        data = bookmark.CommandLineArguments;
                        break;
                    case BookmarkAttribute.ExecutablePath:
                        data = bookmark.PathToApp;
                        break;
                    case BookmarkAttribute.ExtraEncrypted1:
                        data = bookmark.ExtraEncrypted1;
                        break;
                    case BookmarkAttribute.ExtraEncrypted2:
                        data = bookmark.ExtraEncrypted2;
                        break;
                    case BookmarkAttribute.Notes:
                        data = bookmark.Notes;
                        break;
                    case BookmarkAttribute.Title:
                        data = bookmark.Title;
                        break;
                    case BookmarkAttribute.Username:
                        data = bookmark.Username;
                        break;
                    default:
                        data = "";
                        break;
                }
                // The same options object is changed for every bookmark, so after the loop it
                // holds the last bookmark's value.
                bookmarkMatchOptions.ControlContentPattern = data;
                // For example, with Attribute Username the bookmark is kept when IsMatchFor
                // accepts the caption with that bookmark's username as the pattern.
                if (bookmarkMatchOptions.IsMatchFor(caption))
                {
                    matchingBookmarks.Add(bookmark);
                }
            }
            return SelectOnlyOrUserChosenBookmark(matchingBookmarks);
        }

        /// <summary>
        /// No bookmarks gives null, one gives that one, and two or more give the user a choice
        /// unless this is a vault launch, where the first is taken without asking.
        /// </summary>
        private DesktopBookmarkModel SelectOnlyOrUserChosenBookmark(List<DesktopBookmarkModel> bookmarks)
        {
            if (bookmarks.Count > 1 && !ExecutionContext.LaunchedFromVault)
            {
                // Ask user to select from bookmarks
                return UserSelectsBookmark(bookmarks);
            }
            return bookmarks.FirstOrDefault();
        }

        /// <summary>
        /// Only called with more than one bookmark, which First in the cancel branch depends on.
        /// </summary>
        private DesktopBookmarkModel UserSelectsBookmark(List<DesktopBookmarkModel> bookmarks)
        {
            // Show list for user to select
            _logger.Trace(String.Format("{0} bookmarks found for script, user to select one", bookmarks.Count));


            // The list is placed using the stored main window bounds.
            var selectedBookmark =
                ServiceContext.Current.Messenger.GetPreferredBookmarkFromUser(bookmarks,
                    ExecutionContext.MainWindowBounds.Left, ExecutionContext.MainWindowBounds.Top,
                    ExecutionContext.MainWindowBounds.Width, ExecutionContext.MainWindowBounds.Height);

            if (selectedBookmark == null)
            {
                _logger.Info(string.Format("No user selected for app '{0}' with {1} options, so doing nothing",
                    bookmarks.First().Title, bookmarks.Count));
                return null;
            }
            return selectedBookmark;
        }


        /// <summary>
        /// One logger shared by all instances, set up before any constructor runs.
        /// </summary>
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();
    }
}
