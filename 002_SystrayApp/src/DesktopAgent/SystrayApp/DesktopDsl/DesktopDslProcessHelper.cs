/*
 * Keeps two thread-safe caches of running processes keyed by process ID: processes launched by
 * scripts through StartProcess, and processes handed in through AddOsStartedProcess. Each cache
 * entry stores the executable file name, looked up once when the entry is added. When a cached
 * process raises Exited, the script controller is notified and the ID is removed from both caches.
 * Name lookups search the script cache first, then the OS cache, then the current foreground
 * window. One shared instance is reached through Instance.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using CalmeMex.Windows.Native;
using System.Drawing;
using CalmeMex.Logging;
using CalmeMex.DomainSpecificLanguages.DesktopScript;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.DesktopAgent.SystrayApp.Helpers;
using CalmeMex.DesktopAgent.SystrayApp.SystemMonitor;

namespace CalmeMex.DesktopAgent.SystrayApp.DesktopDsl;
public sealed class DesktopDslProcessHelper {
    private readonly ILogger _logger;
    private readonly IWin32Helper _win32Helper;
    private readonly IDslScriptController _dslScriptController;

    /// <summary>
    /// Built on the first read of Instance, using the concrete logger, the Win32 wrapper and the
    /// current script controller. Lazy's default mode runs this factory only once even under
    /// concurrent first access. The private constructor leaves Instance as the only way to get an
    /// object.
    /// </summary>
    private static readonly Lazy<DesktopDslProcessHelper> _instance = new Lazy<DesktopDslProcessHelper>(
        () => new DesktopDslProcessHelper(
            new EnhancedDesktopLogger(),
            new WrappedWin32Helper(),
            DslScriptController.Current));


    public static DesktopDslProcessHelper Instance => _instance.Value;

    /// <summary>
    /// Written by StartProcess, read by the lookups, and trimmed by Exited handlers that run on
    /// other threads.
    /// </summary>
    private readonly ConcurrentDictionary<int, CachedProcess> _scriptStartedProcesses = new();
    private readonly ConcurrentDictionary<int, CachedProcess> _osStartedProcesses = new();

    private DesktopDslProcessHelper(ILogger logger, IWin32Helper win32Helper, IDslScriptController dslScriptController) {
        _logger = logger;
        _win32Helper = win32Helper;
        _dslScriptController = dslScriptController;
    }

    /// <summary>
    /// ContainsKey followed by TryAdd means that if two callers race on the same ID, only the one
    /// whose TryAdd succeeds subscribes to Exited. For morphing or single-instance launches no
    /// handler is attached, so this entry is not removed by its own exit event.
    /// </summary>
    private void AddScriptStartedProcess(MockableProcess process, bool morphsOrSingleInstance) {
        try {
            if (!_scriptStartedProcesses.ContainsKey(process.Id)) {
                CachedProcess cachedProcess = new() {
                    Process = process,
                    FileName = _win32Helper.GetProcessFileName(process)
                };
                var added = _scriptStartedProcesses.TryAdd(cachedProcess.Process.Id, cachedProcess);
                if (added && !morphsOrSingleInstance) {
                    process.Exited += Process_Exited;
                }
            }
        }
        catch (Exception ex) {
            // The exception is classified by its message text. Any message containing this phrase
            // is logged at Trace, and every other failure is logged at Info. In both cases the
            // process is simply left out of the cache.
            if (ex.Message.Contains("Access is denied")) {
                _logger.Trace("Process access denied, this is ok");
            } else {
                _logger.Info(ex, "Error adding script started process");
            }
        }
    }

    public void AddOsStartedProcess(MockableProcess process) {
        try {
            // Already-exited processes are skipped. Raising events is switched on before
            // subscribing so the Exited handler actually fires.
            if (!_osStartedProcesses.ContainsKey(process.Id) && !process.HasExited) {
                CachedProcess cachedProcess = new() {
                    Process = process,
                    FileName = _win32Helper.GetProcessFileName(process)
                };
                var added = _osStartedProcesses.TryAdd(cachedProcess.Process.Id, cachedProcess);
                if (added) {
                    process.EnableRaisingEvents = true;
                    process.Exited += Process_Exited;
                    _logger.Trace("Cached OS process stored: " + cachedProcess.FileName);
                }
            }
        }
        catch (Exception ex) {
            if (ex.Message.Contains("Access is denied")) {
                _logger.Trace("Process access denied, this is ok");
            } else {
                _logger.Info(ex, "Error adding OS started process");
            }
        }
    }

    /// <summary>
    /// Senders that are not a Process are logged and ignored.
    /// </summary>
    private void Process_Exited(object? sender, EventArgs e) {
        Process processInstance = sender as Process;
        if (processInstance == null) {
            _logger.Trace("Process_Exited called with null or non Process instance");
            return;
        }
        ProcessExited(processInstance);
    }

    /// <summary>
    /// Counts are taken before removal so the log shows before/after pairs, for example "(3/2)"
    /// when one of three script-started processes exits. The controller is notified before removal,
    /// so during that call ProcessWasStartedByVault still returns true for this ID. Both caches are
    /// cleared because the ID may sit in either.
    /// </summary>
    private void ProcessExited(MockableProcess mockableProcess) {
        var orginalOsCount = _osStartedProcesses.Count;
        var orginalAgentCount = _scriptStartedProcesses.Count;
        _dslScriptController.NotifyProcessExited(mockableProcess);
        _scriptStartedProcesses.TryRemove(mockableProcess.Id, out _);
        _osStartedProcesses.TryRemove(mockableProcess.Id, out _);
        _logger.Info($"Process ID {mockableProcess.Id} exited, # Script Started ({orginalAgentCount}/{_scriptStartedProcesses.Count}), # OS Started ({orginalOsCount}/{_osStartedProcesses.Count})");
    }

    /// <summary>
    /// Checks the script-started cache only.
    /// </summary>
    public bool ProcessWasStartedByVault(int processId) {
        return _scriptStartedProcesses.ContainsKey(processId);
    }
    public MockableProcess? FindAgentStartedProcessContaining(string processNameOrFilePath) {
        return FindProcessContaining(_scriptStartedProcesses, processNameOrFilePath);
    }

    public MockableProcess? FindOsStartedProcessContaining(string processNameOrFilePath) {
        return FindProcessContaining(_osStartedProcesses, processNameOrFilePath);
    }

    /// <summary>
    /// Runs two case-insensitive substring passes over live entries: first on ProcessName, then on
    /// the cached full file name. "note" matches ProcessName "notepad" in the first pass.
    /// "c:\windows\notepad.exe" fails that pass because ProcessName has no path, then matches in
    /// the second. An empty search string matches the first live entry. Dictionary order is not
    /// defined, so with several matches the winner is not fixed.
    /// </summary>
    private MockableProcess? FindProcessContaining(ConcurrentDictionary<int, CachedProcess> collectionToSearch, string processNameOrFilePath) {
        try {
            var lowerName = processNameOrFilePath.ToLowerInvariant();
            var foundprocess = collectionToSearch.Values
                .FirstOrDefault(o => !o.Process.HasExited && o.Process.ProcessName.ToLowerInvariant().Contains(lowerName));
            if (foundprocess != null) {
                _logger.Trace("Found process by name (" + processNameOrFilePath + ")");
                return foundprocess.Process;
            }

            foundprocess = collectionToSearch.Values
                .FirstOrDefault(o => !o.Process.HasExited && o.FileName.ToLowerInvariant().Contains(lowerName));
            if (foundprocess != null) {
                _logger.Trace("Found process by file name (" + processNameOrFilePath + ")");
                return foundprocess.Process;
            }
        }
        catch (Exception ex) {
            // Any exception, including a null search string or a HasExited failure on one entry,
            // ends the whole search and returns null.
            _logger.Debug(ex, "Exception in FindProcessContaining for " + processNameOrFilePath);
        }


        return null;
    }


    /// <summary>
    /// Fails fast when File.Exists is false. Because the path is checked relative to the current
    /// directory, a bare name that would resolve through PATH is reported as not found. Otherwise
    /// it starts the process, caches it, and waits up to timeout milliseconds for a main window.
    /// </summary>
    public StartProcessResult StartProcess(DesktopDslBridge dslBridge, string executableName, string arguments, string workingDirectory, int timeout) {
        var result = new StartProcessResult();

        try {
            result.FileNotFound = !File.Exists(executableName);
            if (result.FileNotFound) {
                result.Ok = false;
                result.ErrorMessage = "Target EXE not found on PC: " + executableName;
                _logger.Error(result.ErrorMessage);
                return result;
            }

            var startInfo = new ProcessStartInfo {
                Arguments = arguments,
                FileName = executableName
            };

            if (!string.IsNullOrEmpty(workingDirectory)) {
                _logger.Trace("Setting StartIn folder to " + workingDirectory);
                startInfo.WorkingDirectory = workingDirectory;
            }

            // A morphing or single-instance app may pass its work to another process and exit. For
            // these, exit events stay off and success does not depend on getting a window.
            var morphsOrSingleInstance = dslBridge.ExecutionContext.ProcessCanMorph || dslBridge.ExecutionContext.AppIsSingleInstance;
            _logger.Trace($"Starting process for [{executableName}] args [{arguments}]");

            result.Process = new Process();
            result.Process.StartInfo = startInfo;
            // Must be set before Start so the Exited subscription made while caching can fire.
            result.Process.EnableRaisingEvents = morphsOrSingleInstance == false;
            result.Process.Start();

            _logger.Trace($"Adding script started process ID {result.Process?.Id}");
            // Caching happens before the wait so lookups made during the wait already see the new
            // process.
            AddScriptStartedProcess(result.Process, morphsOrSingleInstance);

            var source = new CancellationTokenSource();
            var cancellationToken = source.Token;

            // Polls every 100 ms until the process exits or gains a main window handle.
            var task = Task.Run(() => {
                while (!result.Process.HasExited && result.Process.MainWindowHandle == IntPtr.Zero) {
                    if (cancellationToken.IsCancellationRequested) {
                        break;
                    }
                    Thread.Sleep(100);
                }
            }, cancellationToken);

            // Example: with timeout 5000 the loop gets about 50 polls. A timeout of -1 waits
            // indefinitely. On timeout the token stops the loop at its next check, while the
            // process keeps running and stays cached.
            if (!task.Wait(timeout)) {
                _logger.Debug($"StartProcess Window handle {result.Process.MainWindowHandle} for {executableName} after timeout of {timeout}ms");
                source.Cancel();
                result.Ok = false;
                result.ErrorMessage = "Timeout waiting for main window handle for " + executableName;
            } else {
                // The loop ended either because the process exited or because a handle appeared. A
                // morphing app that exits right after handing off therefore still yields Ok =
                // true.
                var processGotMainHandle = !result.Process.HasExited && result.Process.MainWindowHandle != IntPtr.Zero;
                result.Ok = (morphsOrSingleInstance) || (processGotMainHandle);
                if (!result.Ok) {
                    if (result.Process.HasExited) {
                        // ExitCode is readable here because the process has exited.
                        result.ErrorMessage = $"Process '{executableName}' started but exited immediately (exit code: {result.Process.ExitCode})";
                        _logger.Info(result.ErrorMessage);
                    } else {
                        result.ErrorMessage = $"Process '{executableName}' started but main window handle is not available";
                        _logger.Info(result.ErrorMessage);
                    }
                }
            }
        }
        catch (Exception ex) {
            // Failures from Start or from reading process state land here with the exception
            // message in ErrorMessage.
            result.Ok = false;
            result.ErrorMessage = "OnStartProcess: "  + ex.Message;
            _logger.Error(ex, "Exception in StartProcess for " + executableName);
            if(string.IsNullOrWhiteSpace(result.ErrorMessage)) {
                result.ErrorMessage = "OnStartProcess: Unknown error";
            }
        }
        return result;
    }

    // https://msdn.microsoft.com/en-us/library/windows/desktop/ms633519(v=vs.85).aspx
    public Rectangle GetApplicationBounds(IntPtr hApplicationWindow) {
        // Returns a 0×0 rectangle at the origin on failure, which callers cannot tell apart from a
        // window that really has zero size.
        try {
            var rect = _win32Helper.GetApplicationBounds(hApplicationWindow);
            _logger.Trace($"Get bounds for hWnd {hApplicationWindow} is {rect}");
            return rect;
        }
        catch (Exception ex) {
            _logger.Debug("Error getting bounds for foreground window: " + ex.Message);
        }
        return new Rectangle(0, 0, 0, 0);
    }

    /// <summary>
    /// Without allowOsLaunch, only script-launched processes are considered. With it, the OS cache
    /// and then the foreground window are tried in turn.
    /// </summary>
    public MockableProcess? FindProcessByName(ProcessMatchOptions matchOptions, bool allowOsLaunch) {
        _logger.Trace("Looking for process containing " + matchOptions.ExecutableFilename);
        MockableProcess? result = FindAgentStartedProcessContaining(matchOptions.ExecutableFilename);
        if (result != null) {
            _logger.Trace($"FindProcessByName - Found Agent Started - {result.Id}");
        }
        if (result == null & allowOsLaunch) {
            result = FindOsStartedProcessContaining(matchOptions.ExecutableFilename);
            if (result != null) {
                _logger.Trace($"FindProcessByName - Found OS Started - {result.Id}");
            } else {
                result = ForegroundProcessIfMatch(matchOptions);
                if (result != null) {
                    _logger.Trace($"ForgroundProcessIfMatch - Found process ID {result.Id}");
                }
            }
        }

        return result;
    }

    public Process? FindProcessByCaption(ProcessMatchOptions matchOptions, bool allowOsLaunch) {
        // Thrown outside the try block, so it reaches the caller instead of turning into null.
        if (matchOptions.IsCaptionAttributeMatch) {
            throw new NotSupportedException("Finding process by caption matching to bookmark attribute not supported yet.");
        }
        try {
            var foregroundWindow = _win32Helper.GetForegroundWindow();
            if (foregroundWindow == IntPtr.Zero) {
                return null;
            }
            var foregroundCaption = _win32Helper.GetWindowText(foregroundWindow);
            if (!matchOptions.IsMatchFor(foregroundCaption)) {
                return null;
            }
            // Returns the foreground process only when its window caption matches.
            return Process.GetProcessById(_win32Helper.GetProcessIdOfHandle(foregroundWindow));
        }
        catch (Exception ex) {
            _logger.Info(ex, "Exception trying to find process by caption for options " + matchOptions.ToString());
        }
        return null;
    }

    public MockableProcess? ForegroundProcessIfMatch(ProcessMatchOptions matchOptions) {
        // Only the foreground window is examined, and no cache is used.
        if (matchOptions.IsCaptionAttributeMatch) {
            throw new NotSupportedException("Finding process by caption matching to bookmark attribute not supported yet.");
        }
        try {
            nint foregroundWindow = _win32Helper.GetForegroundWindow();
            if (foregroundWindow == IntPtr.Zero) {
                return null;
            }

            MockableProcess foreGroundProcess = Process.GetProcessById(_win32Helper.GetProcessIdOfHandle(foregroundWindow));

            var checkName = matchOptions.ExecutableFilename.ToLowerInvariant();
            // For a filename match, the full main module path is checked first and the process
            // name second. If MainModule throws, the catch returns null and the name check never
            // runs.
            if (matchOptions.IsFilenameMatch) {
                if (foreGroundProcess.MainModule.FileName.ToLowerInvariant().Contains(checkName)) {
                    return foreGroundProcess;
                }
                if (foreGroundProcess.ProcessName.ToLowerInvariant().Contains(checkName)) {
                    return foreGroundProcess;
                }
            } else if (matchOptions.IsCaptionConstantMatch) {
                var foregroundCaption = _win32Helper.GetWindowText(foregroundWindow);
                if (matchOptions.IsMatchFor(foregroundCaption)) {
                    return foreGroundProcess;
                }
            }
            // Match kinds other than filename or constant caption always end here with null.
            return null;
        }
        catch (Exception ex) {
            _logger.Trace("Exception trying to find process by caption for options " + ex.Message);
        }
        return null;
    }
}
