/*
 * Tracks processes that desktop scripts care about in two static bags. One holds processes
 * launched by StartProcess and the other holds processes reported through AddOsStartedProcess, and
 * each entry pairs the Process with a filename looked up through GlobalState. An Exited handler
 * attached when a process is added removes it from both bags, clears its cached details in
 * GlobalState and notifies DslScriptController. Name lookups search script-started entries first,
 * then OS-started ones, and then fall back to the process that owns the foreground window.
 */
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Windows.Native.Win32;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalmeMex.DesktopAgent.WindowsService.DesktopDsl
{
    public static class DesktopDslProcessHelper
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Filled only by StartProcess via AddScriptStartedProcess; ProcessWasStartedByVault and
        /// FindAgentStartedProcessContaining read only this bag. On exit the field is reassigned to
        /// a filtered copy rather than having the entry removed in place.
        /// </summary>
        private static ConcurrentBag<CachedProcess> _scriptStartedProcesses = new ConcurrentBag<CachedProcess>();
        /// <summary>
        /// Filled by AddOsStartedProcess, which DslScriptController calls for foreground windows
        /// whose process no running script owns.
        /// </summary>
        private static ConcurrentBag<CachedProcess> _osStartedProcesses = new ConcurrentBag<CachedProcess>();

        /// <summary>
        /// Entries are deduplicated by Process reference with ==, so two distinct Process objects
        /// for the same PID would both be stored. If the filename lookup throws, no entry is added.
        /// </summary>
        private static void AddScriptStartedProcess(Process process, bool morphsOrSingleInstance)
        {
            try
            {
                if (!_scriptStartedProcesses.Any(p => p.Process == process))
                {
                    var cachedProcess = new CachedProcess { Process = process, FileName = GlobalState.Instance.GetProcessFilename(process) };
                    _scriptStartedProcesses.Add(cachedProcess);
                    // For processes that may morph or are single instance, no Exited handler is
                    // attached, and StartProcess also leaves EnableRaisingEvents off. Such entries
                    // therefore stay in the bag after the launched process exits.
                    if (!morphsOrSingleInstance)
                    {
                        process.Exited += Process_Exited;
                    }
                }
            }
            catch (Exception ex)
            {
                // Access-denied failures, recognised by message text, are logged at trace level.
                // Every other exception is logged at info level, and no exception reaches the
                // caller either way.
                if (ex.Message.Contains("Access is denied"))
                {
                    _logger.Trace("Process access denied, this is ok");
                    return;
                }
                _logger.Info(ex, "Error adding script started process");
            }
        }

        /// <summary>
        /// Skips processes that are already cached or have already exited. Like
        /// AddScriptStartedProcess, it swallows exceptions and only logs them.
        /// </summary>
        public static void AddOsStartedProcess(Process process)
        {
            try
            {
                if (!_osStartedProcesses.Any(p => p.Process == process) && !process.HasExited)
                {
                    string filename = GlobalState.Instance.GetProcessFilename(process);
                    var cachedProcess = new CachedProcess { Process = process, FileName = filename };
                    _osStartedProcesses.Add(cachedProcess);
                    // Exited is raised only when EnableRaisingEvents is true, so without this line
                    // the handler attached next would never run and the entry would never leave
                    // the bag.
                    process.EnableRaisingEvents = true;
                    process.Exited += Process_Exited;
                    _logger.Trace(string.Format("Cached OS process stored: {0}", cachedProcess.FileName));
                }
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("Access is denied"))
                {
                    _logger.Trace("Process access denied, this is ok");
                    return;
                }
                _logger.Info(ex, "Error adding OS started process");
            }
        }

        /// <summary>
        /// Shared exit handler for both bags. Counts are taken before the bags are rebuilt so the
        /// log shows before/after sizes; for example, "(3/2)" means one script-started entry was
        /// dropped. The controller is notified before the entry is removed from either bag.
        /// </summary>
        private static void Process_Exited(object sender, EventArgs e)
        {
            if (sender is Process process)
            {
                var osStartedCount = _osStartedProcesses.Count;
                var scriptStartedCount = _scriptStartedProcesses.Count;
                DslScriptController.Current.NotifyProcessExited(process);
                _scriptStartedProcesses = new ConcurrentBag<CachedProcess>(_scriptStartedProcesses.Where(p => p.Process != process));
                _osStartedProcesses = new ConcurrentBag<CachedProcess>(_osStartedProcesses.Where(p => p.Process != process));
                GlobalState.Instance.RemoveProcessDetailsFromCache(process.Id);
                _logger.Info(string.Format("Process ID {0} exited, # Script Started ({1}/{2}), # OS Started ({3}/{4})", process.Id, scriptStartedCount, _scriptStartedProcesses.Count, osStartedCount, _osStartedProcesses.Count));
            }
        }

        /// <summary>
        /// True for any script-started entry with this PID, including morphing or single-instance
        /// entries whose process has already exited but were never removed.
        /// </summary>
        public static bool ProcessWasStartedByVault(int processId)
        {
            return _scriptStartedProcesses.Any(p => p.Process.Id == processId);
        }

        public static Process FindAgentStartedProcessContaining(string processNameOrFilePath)
        {
            return FindProcessContaining(_scriptStartedProcesses, processNameOrFilePath);
        }

        public static Process FindOsStartedProcessContaining(string processNameOrFilePath)
        {
            return FindProcessContaining(_osStartedProcesses, processNameOrFilePath);
        }

        /// <summary>
        /// Runs two passes, each a case-insensitive substring test that skips exited processes. The
        /// first pass checks ProcessName and the second checks the cached FileName. For example,
        /// "notepad" matches ProcessName "notepad" in the first pass, while a full path such as
        /// "c:\tools\notepad.exe" can only match in the second pass. The first hit in bag
        /// enumeration order is returned. Any exception, including one from a null argument, is
        /// logged and gives null.
        /// </summary>
        private static Process FindProcessContaining(ConcurrentBag<CachedProcess> bagToSearch, string processNameOrFilePath)
        {
            try
            {
                string lowerName = processNameOrFilePath.ToLowerInvariant();

                var matchingCachedProcesses = bagToSearch.Where(p => !p.Process.HasExited && p.Process.ProcessName.ToLowerInvariant().Contains(lowerName)).ToList();
                if (matchingCachedProcesses.Count > 0)
                {
                    _logger.Trace(string.Format("Found process by name ({0})", processNameOrFilePath));
                    return matchingCachedProcesses.First().Process;
                }

                matchingCachedProcesses = bagToSearch.Where(p => !p.Process.HasExited && p.FileName.ToLowerInvariant().Contains(lowerName)).ToList();
                if (matchingCachedProcesses.Count > 0)
                {
                    _logger.Trace(string.Format("Found process by file name ({0})", processNameOrFilePath));
                    return matchingCachedProcesses.First().Process;
                }
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, string.Format("Exception in FindProcessContaining for {0}", processNameOrFilePath));
            }
            return null;
        }

        /// <summary>
        /// Checks that the file exists, builds the start info, starts the process and registers it
        /// in the script-started bag. It then waits up to timeout milliseconds for the process to
        /// exit or show a main window.
        /// </summary>
        public static StartProcessResult StartProcess(DesktopDslBridge dslBridge, string executableName, string arguments, string workingDirectory, int timeout)
        {
            var result = new StartProcessResult();
            try
            {
                // File.Exists does not search PATH, so a bare name that resolves only through PATH
                // is reported as not found.
                result.FileNotFound = !File.Exists(executableName);
                if (result.FileNotFound)
                {
                    result.Ok = false;
                    result.ErrorMessage = string.Format("Target EXE not found on PC: {0}", executableName);
                    _logger.Error(result.ErrorMessage);
                    return result;
                }
                var startInfo = new ProcessStartInfo()
                {
                    Arguments = arguments,
                    FileName = executableName,
                };
                if (!string.IsNullOrEmpty(workingDirectory))
                {
                    _logger.Trace(string.Format("Setting StartIn folder to {0}", workingDirectory));
                    startInfo.WorkingDirectory = workingDirectory; // use 'startin' folder
                }

                // When the execution context says the process can morph or the app is single
                // instance, exit events stay off, no Exited handler is attached, and success no
                // longer requires this process to own a window.
                var processMaySpawn = dslBridge.ExecutionContext.ProcessCanMorph || dslBridge.ExecutionContext.AppIsSingleInstance;

                _logger.Trace(string.Format("Starting process for [{0}] args [{1}]", executableName, arguments));
                result.Process = new Process();
                result.Process.StartInfo = startInfo;
                result.Process.EnableRaisingEvents = !processMaySpawn;

                result.Process.Start();

                _logger.Trace(string.Format("Adding script started process ID {0}", result.Process?.Id));
                AddScriptStartedProcess(result.Process, processMaySpawn);

                var cts = new CancellationTokenSource();
                var token = cts.Token;

                // Wait(timeout) returns false if the polling task has not ended within timeout
                // milliseconds. Cancelling then makes the loop break at its next 100 ms check. For
                // example, a timeout of 5000 allows about 50 polls. A timeout sets Ok to false
                // even for processes that may spawn.
                if (!Task.Run(() =>
                    {
                        while (!result.Process.HasExited && result.Process.MainWindowHandle == IntPtr.Zero)
                        {
                            if (token.IsCancellationRequested)
                                break;
                            Thread.Sleep(100);
                        }
                    }, token).Wait(timeout))
                {
                    _logger.Debug(string.Format("StartProcess Window handle {0} for {1} after timeout of {2}ms", result.Process.MainWindowHandle, executableName, timeout));
                    cts.Cancel();
                    result.Ok = false;
                    result.ErrorMessage = string.Format("Timeout waiting for main window handle for {0}", executableName);
                }
                else
                {
                    // Once polling has ended, a spawning process counts as success even if it has
                    // already exited. A non-spawning process that exited before showing a window
                    // gives Ok false with no ErrorMessage set.
                    result.Ok = processMaySpawn || (!result.Process.HasExited && result.Process.MainWindowHandle != IntPtr.Zero);
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as from Process.Start, gives Ok false, and the message is
                // prefixed with "OnStartProcess:".
                result.Ok = false;
                result.ErrorMessage = "OnStartProcess:" + ex.Message;
                _logger.Debug(ex, string.Format("Exception in StartProcess for {0}", executableName));
            }
            return result;
        }

        /// <summary>
        /// On any exception this returns a zero rectangle at the origin, which callers cannot tell
        /// apart by value from a real zero-size result.
        /// </summary>
        public static Rectangle GetApplicationBounds(IntPtr hApplicationWindow)
        {
            try
            {
                var bounds = Win32Helper.GetApplicationBounds(hApplicationWindow);
                _logger.Trace(string.Format("Get bounds for hWnd {0} is {1}", hApplicationWindow, bounds));
                return bounds;
            }
            catch (Exception ex)
            {
                _logger.Debug(string.Format("Error getting bounds for foreground window: {0}", ex.Message));
            }
            return new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// Searches script-started processes first. Only when allowOsLaunch is true does it go on
        /// to OS-started processes and then the foreground process.
        /// </summary>
        public static Process FindProcessByName(ProcessMatchOptions matchOptions, bool allowOsLaunch)
        {
            _logger.Trace(string.Format("Looking for process containing {0}", matchOptions.ExecutableFilename));
            Process process = FindAgentStartedProcessContaining(matchOptions.ExecutableFilename);
            if (process != null)
            {
                _logger.Trace(string.Format("FindProcessByName - Found Agent Started - {0}", process.Id));
            }
            if (process == null && true == allowOsLaunch)
            {
                process = FindOsStartedProcessContaining(matchOptions.ExecutableFilename);
                if (process != null)
                {
                    _logger.Trace(string.Format("FindProcessByName - Found OS Started - {0}", process.Id));
                }
                else
                {
                    process = ForegroundProcessIfMatch(matchOptions);
                    if (process != null)
                    {
                        _logger.Trace(string.Format("ForgroundProcessIfMatch - Found process ID {0}", process.Id));
                    }
                }
            }
            return process;
        }

        /// <summary>
        /// The caption-attribute check sits outside the try, so that NotSupportedException reaches
        /// the caller. Otherwise this returns the foreground window's process when its caption
        /// matches, and null when there is no foreground window, no match, or an exception.
        /// </summary>
        public static Process FindProcessByCaption(ProcessMatchOptions matchOptions, bool allowOsLaunch)
        {
            if (matchOptions.IsCaptionAttributeMatch)
            {
                throw new NotSupportedException("Finding process by caption matching to bookmark attribute not supported yet.");
            }
            try
            {
                IntPtr hForegroundWin = Win32Helper.GetForegroundWindow();
                if (hForegroundWin == IntPtr.Zero)
                {
                    return null;
                }
                string caption = Win32Helper.GetWindowText(hForegroundWin);
                if (!matchOptions.IsMatchFor(caption))
                {
                    return null;
                }
                int processId = Win32Helper.GetProcessIdOfHandle(hForegroundWin);
                return Process.GetProcessById(processId);
            }
            catch (Exception ex)
            {
                _logger.Info(ex, string.Format("Exception trying to find process by caption for options {0}", matchOptions.ToString()));
                return null;
            }
        }

        /// <summary>
        /// For filename matches, this tests the lowercased main-module path and then the lowercased
        /// process name against ExecutableFilename. For caption-constant matches it tests the
        /// window text, and any other match kind gives null. Any exception, for instance from
        /// reading MainModule, is logged at trace level and gives null.
        /// </summary>
        public static Process ForegroundProcessIfMatch(ProcessMatchOptions matchOptions)
        {
            if (matchOptions.IsCaptionAttributeMatch)
            {
                throw new NotSupportedException("Finding process by caption matching to bookmark attribute not supported yet.");
            }
            try
            {
                IntPtr hForegroundWin = Win32Helper.GetForegroundWindow();
                if (hForegroundWin == IntPtr.Zero)
                {
                    return null;
                }
                var foregroundProcess = Process.GetProcessById((int)Win32Helper.GetProcessIdOfHandle(hForegroundWin));
                if (matchOptions.IsFilenameMatch)
                {
                    if (foregroundProcess.MainModule.FileName.ToLowerInvariant().Contains(matchOptions.ExecutableFilename))
                    {
                        return foregroundProcess;
                    }
                    else if (foregroundProcess.ProcessName.ToLowerInvariant().Contains(matchOptions.ExecutableFilename))
                    {
                        return foregroundProcess;
                    }
                }
                else if (matchOptions.IsCaptionConstantMatch)
                {
                    string caption = Win32Helper.GetWindowText(hForegroundWin);
                    if (matchOptions.IsMatchFor(caption))
                    {
                        return foregroundProcess;
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                _logger.Trace(string.Format("Exception trying to find process by caption for options {0}", ex.Message));
                return null;
            }
        }
    }
}
