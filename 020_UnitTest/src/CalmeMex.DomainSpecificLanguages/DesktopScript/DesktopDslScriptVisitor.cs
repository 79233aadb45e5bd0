/*
 * Runs a parsed desktop-automation script by walking its ANTLR parse tree, with each override
 * evaluating one grammar rule. Value rules (string constants, concatenations, integers, bookmark
 * fields, mouse coordinates) return strings, ints, enums or option objects to the rule that
 * visited them. Command rules combine those values and hand the actual desktop work (starting
 * processes, sending keys, clicking, showing alerts, choosing bookmarks) to DesktopDslBridge.
 * State that must outlive one statement lives in DesktopDslExecutionContext: the running rule, the
 * script's process and window handle, the selected control, the OnError policy and the queued
 * WhenWindow blocks. Statement order therefore matters. StartProcess or WaitProcess sets the
 * process that a later WaitProcess or BringToForeground reads, and OnError sets the policy that
 * later errors meet.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Antlr4.Runtime.Misc;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript
{
    /// <summary>
    /// The visitor returns object so that each rule can yield its own runtime type. Callers cast
    /// what they get back, so the type a value rule returns is part of its contract with the rules
    /// that use it. Handled failures return null or false; success returns a value or true.
    /// </summary>
    public class DesktopDslScriptVisitor : DesktopScriptBaseVisitor<object>
    {
        /// <summary>
        /// Used only for trace, debug, info and warning output. No logging result affects control
        /// flow.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Receives every side effect the script asks for. Call sites written with ?. skip the call
        /// when it is null, and those that produce a value then yield null. The other call sites
        /// dereference it directly.
        /// </summary>
        private DesktopDslBridge DesktopDslBridge { get; set; }

        /// <summary>
        /// Shared mutable state read and written by almost every Visit method. The visitor keeps
        /// nothing else between statements.
        /// </summary>
        private DesktopDslExecutionContext ExecutionContext { get; set; }

        /// <summary>
        /// Stores the three collaborators as given. No argument is checked here.
        /// </summary>
        public DesktopDslScriptVisitor(DesktopDslExecutionContext executionContext,
            DesktopDslBridge desktopDslBridge, ILogger logger)
        {
            ExecutionContext = executionContext;
            DesktopDslBridge = desktopDslBridge;
            _logger = logger;
        }

        /// <summary>
        /// Removes the surrounding double quotes from a quoted token and collapses each doubled
        /// quote into one. For example, the raw text "say ""hi""" becomes say "hi". If the text
        /// does not match the pattern, Groups[1].Value is the empty string, so the result is ""
        /// rather than null.
        /// </summary>
        public override object VisitStringConstant([NotNull] DesktopScriptParser.StringConstantContext context)
        {
            try
            {
                // The anchors and the greedy .* keep inner quotes inside the capture. Without
                // RegexOptions.Singleline, '.' does not match '\n', so a constant that spans lines
                // fails to match and yields "".
                const string QUOTED_PATTERN = @"^""(.*)""$";
                string rawText = context.GetText();
                // The doubled-quote replacement runs only after the outer quotes are removed, so
                // the delimiters themselves are never merged with an escaped quote.
                string stringValue = Regex.Match(rawText, QUOTED_PATTERN).Groups[1].Value.Replace(@"""""", @"""");
                return stringValue;
            }
            catch (RuntimeTerminationException)
            {
                // Termination is passed up untouched so that it unwinds the whole walk. Every
                // other exception is reported through the context, and the method returns a
                // failure value. Most Visit methods below repeat this pair of handlers.
                throw;
            }
            catch (Exception ex)
            {
                // The context decides what a reported error leads to. This method then yields
                // null, which a caller casting to string receives as a null string.
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Visits each string parameter in source order and joins the results with no separator.
        /// For example, the parts "Hello " and a bookmark title of "Mail" give "Hello Mail". With
        /// no parts the result is "". A part that yields null adds nothing, because
        /// StringBuilder.Append of a null string appends nothing.
        /// </summary>
        public override object VisitConcatenatedStringParameter(
            [NotNull] DesktopScriptParser.ConcatenatedStringParameterContext context)
        {
            try
            {
                var concatentatedValue = new StringBuilder();
                foreach (DesktopScriptParser.StringParameterContext stringParameterContext in context.stringParameter())
                {
                    // Every child rule must yield a string or null here. Any other type makes the
                    // cast throw, and the generic handler below reports it.
                    string nextValue = (string)Visit(stringParameterContext);
                    concatentatedValue.Append(nextValue);
                }

                string concatenatedString = concatentatedValue.ToString();

                return concatenatedString;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Parses the token text with int.TryParse using the current culture and returns the value
        /// boxed as an int. Text outside the int range, such as 3000000000, fails to parse and is
        /// reported, and the method returns null. A caller that unboxes that null with (int) then
        /// throws inside its own try block.
        /// </summary>
        public override object VisitInteger([NotNull] DesktopScriptParser.IntegerContext context)
        {
            try
            {
                string integerString = context.GetText();
                if (int.TryParse(integerString, out int result))
                {
                    return result;
                }

                ExecutionContext.HandleRuntimeError(integerString + " is not a valid integer value.");
                return null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Evaluates the message, traces it and forwards it to the bridge's info log. It returns
        /// null on success and false after a handled error.
        /// </summary>
        public override object VisitLogInfo([NotNull] DesktopScriptParser.LogInfoContext context)
        {
            try
            {
                // Set before the message is evaluated. A child rule that also sets ExecutingRule
                // replaces it with itself while it runs.
                ExecutionContext.ExecutingRule = context;
                string logMessage =
                    (string) Visit(context.concatenatedStringParameter());

                _logger.Trace("LogInfo - " + logMessage);
                // Does nothing when no bridge is present, and the statement still counts as done.
                DesktopDslBridge?.FireOnLogInfo(logMessage);
                return null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Matches LogInfo, but the message goes to the bridge's error log.
        /// </summary>
        public override object VisitLogError([NotNull] DesktopScriptParser.LogErrorContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string logMessage =
                    (string) Visit(context.concatenatedStringParameter());

                _logger.Trace("LogError - " + logMessage);
                DesktopDslBridge?.FireOnLogError(logMessage);
                return null;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The message is required and the caption is optional. Both are passed to the bridge as an
        /// informational alert, and the method returns true unless an exception was handled.
        /// </summary>
        public override object VisitAlertInfo([NotNull] DesktopScriptParser.AlertInfoContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string message =
                    (string) Visit(context.alertMessage());

                // The child is visited only when it exists. ANTLR's Visit dereferences the tree it
                // is given, so visiting an absent child would throw. Many methods below use the
                // same null check.
                var captionObject = context.alertCaption() == null ? null : Visit(context.alertCaption());
                string caption = captionObject == null ? null : (string)captionObject;

                _logger.Trace("AlertInfo - Caption: " + caption + "  Message: " + message);

                DesktopDslBridge?.FireOnAlertInfo(message, caption);
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Matches AlertInfo, but it raises the bridge's error-style alert.
        /// </summary>
        public override object VisitAlertError([NotNull] DesktopScriptParser.AlertErrorContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string message =
                    (string) Visit(context.alertMessage());

                var captionObject = context.alertCaption() == null ? null : Visit(context.alertCaption());
                string caption = captionObject == null ? null : (string)captionObject;

                _logger.Trace("AlertError - Caption: " + caption + "  Message: " + message);

                DesktopDslBridge?.FireOnAlertError(message, caption);
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Pauses the script for the given milliseconds, or 1000 ms when no timeout is written. A
        /// script line with 250 sleeps 250 ms.
        /// </summary>
        public override object VisitWait([NotNull] DesktopScriptParser.WaitContext context)
        {
            try
            {
                const int defaultTimeout = 1000;
                int timeout = defaultTimeout;
                if (context.timeoutMilliseconds() != null)
                {
                    // Unboxes the integer rule's result. If that rule failed and returned null,
                    // the unboxing throws and is reported through the generic handler.
                    timeout = (int)Visit(context.timeoutMilliseconds());
                }

                _logger.Trace($"Waiting for {timeout}ms");
                // Blocks the thread running the visitor, so the whole script waits. Thread.Sleep
                // treats -1 as an infinite wait and throws for other negative values, which the
                // handler below would report.
                Thread.Sleep(timeout);
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets the error policy that later statements run under. The policy stays in force until
        /// another OnError statement changes it.
        /// </summary>
        public override object VisitOnError([NotNull] DesktopScriptParser.OnErrorContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                // Set from the presence of ALERT_USER alone, so an OnError without that keyword
                // turns user alerts off.
                ExecutionContext.InformUserOnError = context.ALERT_USER() != null;
                // A statement with neither TERMINATE nor CONTINUE keeps this Terminate default.
                OnErrorOption errorOption = OnErrorOption.Terminate;

                if (context.TERMINATE() != null)
                {
                    errorOption = OnErrorOption.Terminate;
                }
                else if (context.CONTINUE() != null)
                {
                    errorOption = OnErrorOption.Continue;
                }

                ExecutionContext.ErrorOption = errorOption;
                _logger.Trace($"OnError Option: {errorOption}  Alert User: {ExecutionContext.InformUserOnError}");
                // The option is also returned to the caller, boxed, in addition to being stored in
                // the context.
                return errorOption;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Prepares a path or command for the current machine: first the 32-bit Program Files
        /// rewrite, then environment-variable expansion. The order matters. The bitness step sees
        /// only the literal text, so a path that gains "Program Files (x86)" only through expansion
        /// is not rewritten.
        /// </summary>
        private string AmendFilePathForEnvironment(string processNameOrFilePath)
        {
            if (string.IsNullOrEmpty(processNameOrFilePath))
            {
                // An empty string becomes null as well, so an empty argument or folder reaches the
                // bridge as no value at all.
                return null;
            }

            string amendedPath = AmendFilePathForOsBitness(processNameOrFilePath);
            amendedPath = AmendFilePathForSystemShortcuts(amendedPath);

            return amendedPath;
        }

        /// <summary>
        /// On a 32-bit OS, a path containing "Program Files (x86)" has every " (x86)" removed. For
        /// example, C:\Program Files (x86)\Tool\tool.exe becomes C:\Program Files\Tool\tool.exe. On
        /// a 64-bit OS, or when the text does not contain that case-sensitive phrase, the input is
        /// returned unchanged.
        /// </summary>
        private string AmendFilePathForOsBitness(string processNameOrFilePath)
        {
            string amendedPath = processNameOrFilePath;

            if (Environment.Is64BitOperatingSystem == false
                && processNameOrFilePath.Contains("Program Files (x86)"))
            {
                _logger.Info("Running on 32 bit OS, so changing Program Files path");

                amendedPath = processNameOrFilePath.Replace(" (x86)", "");
            }

            return amendedPath;
        }

        private string AmendFilePathForSystemShortcuts(string processNameOrFilePath)
        {
            // Replaces each %NAME% with that variable's value, for example %TEMP%\a.log becomes
            // the current temp folder followed by \a.log. Variables that are not defined are left
            // as written.
            string amendedPath = Environment.ExpandEnvironmentVariables(processNameOrFilePath);

            return amendedPath;
        }

        /// <summary>
        /// Evaluates the executable, arguments and start folder, and normalises each for the
        /// environment. It records the morph and single-instance flags and the bookmark's target
        /// process. Then it either accepts a launch that the OS already performed or asks the
        /// bridge to start the process. A successful start stores the process and its main window
        /// in the context for later statements.
        /// </summary>
        public override object VisitStartProcess([NotNull] DesktopScriptParser.StartProcessContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string filenameOrCommand =
                    (string) Visit(context.executableName());

                // Amended before the emptiness check further down, so an empty name becomes null
                // there and is rejected.
                filenameOrCommand = AmendFilePathForEnvironment(filenameOrCommand);

                DesktopScriptParser.CommandArgumentContext appArgumentContext = context.commandArgument();

                var appArgumentStringValue = new StringBuilder();
                if (appArgumentContext != null)
                {
                    // Argument parts are joined with no separator. For example, "-u " followed by
                    // a username value of user1 gives "-u user1".
                    foreach (DesktopScriptParser.RuntimeValueSourceContext runtimeValueSourceContext in appArgumentContext.runtimeValueSource())
                    {
                        string nextValue = (string)Visit(runtimeValueSourceContext);
                        appArgumentStringValue.Append(nextValue);
                    }
                }

                // null means no argument was written, and "" means the parts evaluated to nothing.
                // The amendment on the next line maps both to null.
                string appArgument = appArgumentContext == null ? null : appArgumentStringValue.ToString();

                // Arguments go through the same bitness and %VAR% treatment as paths, so
                // environment variables inside argument text are expanded too.
                appArgument = AmendFilePathForEnvironment(appArgument);

                DesktopScriptParser.StartInContext startInContext = context.startIn();
                var startInArgumentStringValue = new StringBuilder();
                if (startInContext != null)
                {
                    var startInContextValue = (string)Visit(context.startIn());
                    startInArgumentStringValue.Append(startInContextValue);
                }

                // Distinguishes an absent start folder (null) from one that evaluates to empty
                // text. As with the arguments, the amendment then turns empty text into null.
                string startInArg = context.startIn() == null ? null : startInArgumentStringValue.ToString();

                startInArg = AmendFilePathForEnvironment(startInArg);

                // Both flags persist in the context. WhenWindow reads AppIsSingleInstance together
                // with ProcessHasMorphed to decide whether to schedule its block.
                ExecutionContext.ProcessCanMorph = context.morphs() != null;
                ExecutionContext.AppIsSingleInstance = context.singleInstance() != null;

                // Check if morphed executablename has been specified, otherwise just use the main one
                ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename =
                    context.morphedExecutableName() == null
                        ? filenameOrCommand
                        : (string) Visit(context.morphedExecutableName());

                // A morphed name has not been amended yet, so it gets the bitness and %VAR%
                // treatment here. When the main name was copied, it passes through a second time.
                // That changes nothing unless the first pass left % signs or " (x86)" in it.
                ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename =
                    AmendFilePathForEnvironment(ExecutionContext.CurrentBookmarkModel.TargetProcessOrFilename);

                // Default start timeout passed to the bridge when the script gives none.
                const int defaultMs = 4000;
                object timeout = context.timeoutMilliseconds() == null ? null : Visit(context.timeoutMilliseconds());
                // With no timeout clause this is 4000. A clause of 8000 gives 8000.
                int milliseconds = timeout == null ? defaultMs : (int)timeout;

                _logger.Trace(
                    $"Start - {filenameOrCommand} Args: '{appArgument}' AllowOS: {ExecutionContext.CurrentBookmarkModel.AllowOsLaunch} Morphs: {ExecutionContext.ProcessCanMorph} SI: {ExecutionContext.AppIsSingleInstance} Vault: {ExecutionContext.LaunchedFromVault} Timeout: {milliseconds}");

                // Whitespace-only names are rejected as well as null ones.
                if (string.IsNullOrWhiteSpace(filenameOrCommand))
                {
                    ExecutionContext.HandleRuntimeError("An executable name or path must be provided");
                    return false;
                }

                // When the script was not launched from the vault, nothing is started here. The OS
                // launch is accepted only when the bookmark allows OS launch, and the script then
                // moves on with ScriptProcess unchanged. A following primary WaitProcess therefore
                // searches for the process if none is known yet.
                if (!ExecutionContext.LaunchedFromVault)
                {
                    if (ExecutionContext.CurrentBookmarkModel.AllowOsLaunch == false)
                    {
                        ExecutionContext.HandleRuntimeError(
                            "Having both 'Launched from Vault' and 'Allow OS Launch' settings false is invalid.");
                        return false;
                    }

                    _logger.Info("Process started in OS - template allows this so moving to next script line.");
                    return true;
                }

                // If there is no bridge, the response is null and the null check below reports it.
                StartProcessResult response =
                    DesktopDslBridge?.FireOnStartProcess(filenameOrCommand, appArgument, startInArg, milliseconds);
                // This block only logs. The Process null check keeps the trace from dereferencing
                // a missing process.
                if (response?.Process != null)
                {
                    _logger.Trace($"Process started {(response == null ? "No" : "Yes")} exited {(response.Process.HasExited ? "Yes" : "No")} with Success: {response?.Ok} ProcId: {response?.Process?.Id} Main Window: {response?.Process?.MainWindowHandle}");
                }
                else
                {
                    _logger.Trace("Process started returned null process");
                }

                if (response == null)
                {
                    ExecutionContext.HandleRuntimeError("Error, no response trying to start '" + filenameOrCommand + "'");
                    return false;
                }

                if (response.Ok)
                {
                    // Storing the process here makes a later primary WaitProcess skip its search,
                    // and gives BringToForeground its target.
                    ExecutionContext.ScriptProcess = response.Process;
                    // Reading MainWindowHandle can throw, for instance once the process has
                    // exited. The exception is only logged, and the context keeps its previous
                    // handle.
                    try
                    {
                        ExecutionContext.MainWindowHandle = response.Process.MainWindowHandle;
                    }
                    catch (Exception ex)
                    {
                        _logger.Trace($"Non fatal error accessing process {response.Process.Id}'s MainWindowHandle: {ex.Message}");
                    }
                }
                else
                {
                    // Cleared before the failure is reported, so the user-alert setting from an
                    // earlier OnError ALERT_USER does not apply to this failure. The flag stays
                    // false for later statements until another OnError sets it. The not-found path
                    // asks for its own alert through the warning's first argument.
                    ExecutionContext.InformUserOnError = false;
                    if (response.FileNotFound)
                    {
                        // For a bookmark titled Editor, the caption is "Editor Not Found" and the
                        // message is "Editor does not appear to be installed on your computer.",
                        // with the Terminate option.
                        ExecutionContext.HandleRuntimeWarning(true, ExecutionContext.CurrentBookmarkModel.Title + " Not Found",
                            ExecutionContext.CurrentBookmarkModel.Title +
                            " does not appear to be installed on your computer.",
                            OnErrorOption.Terminate);
                    }
                    else
                    {
                        ExecutionContext.HandleRuntimeError("Error '" + response.ErrorMessage + "' trying to start '" +
                                                            filenameOrCommand + "'");
                    }

                    return false;
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Uses the overload that takes a label and the exception itself, rather than a
                // message built from ex.Message.
                ExecutionContext.HandleRuntimeError("StartProcess", ex);
                return false;
            }
        }

        /// <summary>
        /// Finds the process the script should drive, using match options built by
        /// VisitProcessMatchOptions. A primary wait reuses a process that is already known. A wait
        /// marked secondary always searches, and its result replaces ScriptProcess. The method
        /// returns true once a process is held and false after reporting a failure.
        /// </summary>
        public override object VisitWaitProcess([NotNull] DesktopScriptParser.WaitProcessContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                bool isPrimary = context.secondary() == null;

                // The as cast turns anything that is not ProcessMatchOptions, such as the null or
                // false returned by that rule's error paths, into null. Every such failure
                // therefore ends in the check below.
                var options = context.processMatchOptions() == null
                    ? null
                    : Visit(context.processMatchOptions()) as ProcessMatchOptions;

                if (options == null)
                {
                    ExecutionContext.HandleRuntimeError("No valid options specified for WaitProcess");
                    return false;
                }

                // The caption form leaves ExecutableFilename null, which this helper returns
                // unchanged. A filename built by the executable form is already amended, so here
                // it passes through the same steps again.
                options.ExecutableFilename = AmendFilePathForEnvironment(options.ExecutableFilename);
                
                const int defaultTimeout = 10000;
                object timeout = context.timeoutMilliseconds() == null ? null : Visit(context.timeoutMilliseconds());
                // Without a timeout clause the bridge gets 10000 ms.
                options.Timeout = timeout == null ? defaultTimeout : (int)timeout;

                // The && binds before the ||. A secondary wait always searches. A primary wait
                // searches only when no process is stored yet, so after a successful StartProcess
                // or LaunchUrl a primary WaitProcess does nothing.
                if (isPrimary && ExecutionContext.ScriptProcess == null || isPrimary == false)
                {
                    _logger.Trace("WaitProcess " + (isPrimary ? "" : "SECONDARY") + " - Looking for - " + options.ToString());
                    // Called without a null check on the bridge. The returned process, possibly
                    // null, overwrites whatever was stored before.
                    ExecutionContext.ScriptProcess = DesktopDslBridge.FireWaitProcess(options, isPrimary);
                }
                else
                {
                    _logger.Trace("Skipping WaitProcess because data already available.");
                }

                // Covers a search that returned null. A skipped search cannot reach this branch,
                // because skipping requires a stored process.
                if (ExecutionContext.ScriptProcess == null)
                {
                    ExecutionContext.HandleRuntimeError("Process not found that matches " + options.ToString());

                    return false;
                }

                // Kept in its own try because reading MainWindowHandle can throw. A failure while
                // logging must not fail the statement.
                try
                {
                    _logger.Trace(
                        $"WaitProcess - Found MainWindowHandle: {ExecutionContext.ScriptProcess?.MainWindowHandle}");
                    _logger.Trace(
                        $"            - Process Filename: {ExecutionContext.WaitProcessFilename} - Allow OS Launch: {ExecutionContext.CurrentBookmarkModel.AllowOsLaunch}");
                }
                catch (Exception ex)
                {
                    _logger.Trace("Exception logging WaitProcess result : " + ex.Message);
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                _logger.Trace("Runtime Termination Exception rethrown in VisitWaitProcess");
                throw;
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "VisitWaitProcess caught Exception");
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Maps the option keyword to an enum value. Tokens are checked in the order Switch,
        /// ThreadLink, AltTab, MinRest, Restore, and no option token gives Auto. There is no try
        /// block here, so an exception reaches the caller's handler.
        /// </summary>
        public override object VisitBringToForegroundOptions([NotNull] DesktopScriptParser.BringToForegroundOptionsContext context)
        {
            if (context.BTF_SWITCH() != null)
            {
                return BringToForegroundOption.Switch;
            }

            if (context.BTF_THREAD_LINK() != null)
            {
                return BringToForegroundOption.ThreadLink;
            }

            if (context.BTF_ALT_TAB() != null)
            {
                return BringToForegroundOption.AltTab;
            }

            if (context.BTF_MIN_REST() != null)
            {
                return BringToForegroundOption.MinRest;
            }

            if (context.BTF_RESTORE() != null)
            {
                return BringToForegroundOption.Restore;
            }

            return BringToForegroundOption.Auto;
        }

        /// <summary>
        /// Builds bring-to-foreground options from the keyword, the stored script process and a
        /// timeout, then hands them to the bridge. ScriptProcess may still be null here, and the
        /// bridge receives it as it is.
        /// </summary>
        public override object VisitBringToForeground([NotNull] DesktopScriptParser.BringToForegroundContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                
                var options = new BringToForegroundOptions();
                
                options.Option =
                    (BringToForegroundOption) Visit(context.bringToForegroundOptions());
                
                options.Process = ExecutionContext.ScriptProcess;

                const int defaultTimeout = 10000;
                // The default timeout depends on the option: AltTab gets 0 and every other option
                // gets 10000. The next lines let an explicit clause replace either value. For
                // example, AltTab with no clause gives 0, and Restore with 500 gives 500.
                options.TimeoutMs = options.Option == BringToForegroundOption.AltTab ? 0 : defaultTimeout;
                object timeout = context.timeoutMilliseconds() == null ? null : Visit(context.timeoutMilliseconds());
                options.TimeoutMs = timeout == null ? options.TimeoutMs : (int) timeout;

                _logger.Trace($"BringToForeground - Option: {options.Option} Timeout: {options.TimeoutMs}");

                DesktopDslBridge.FireOnBringToForeground(options);

                return true;
            }
            catch (RuntimeTerminationException)
            {
                _logger.Trace("Runtime Termination Exception rethrown in VisitWaitProcess");
                throw;
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "VisitWaitProcess caught Exception");
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Builds the criteria WaitProcess uses. Without CAPTION, it matches by executable name
        /// with Contains. With CAPTION, it matches text against a bookmark attribute using the
        /// stated string-match mode. Either form must pass IsValid, otherwise the options' own
        /// error message is reported and null is returned. The generic handler returns false
        /// instead, and WaitProcess's as cast treats both alike.
        /// </summary>
        public override object VisitProcessMatchOptions([NotNull] DesktopScriptParser.ProcessMatchOptionsContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;

                var options = new ProcessMatchOptions();

                if (context.CAPTION() == null)
                {
                    options.ContentMatch = StringMatch.Contains;
                    
                    string executableFilename =
                        (string) Visit(context.executableName());
                    // The two amendment steps are called directly rather than through
                    // AmendFilePathForEnvironment, so an empty name is not turned into null here.
                    options.ExecutableFilename = AmendFilePathForOsBitness(executableFilename);
                    options.ExecutableFilename = AmendFilePathForSystemShortcuts(options.ExecutableFilename);
                }
                else
                {
                    string stringMatchText = context.stringMatch() == null ? null : context.stringMatch().GetText();

                    if (string.IsNullOrWhiteSpace(stringMatchText))
                    {
                        options.ContentMatch = StringMatch.Contains;
                    }
                    else if (Enum.TryParse(stringMatchText, out StringMatch stringMatch))
                    {
                        options.ContentMatch = stringMatch;
                    }

                    options.TextToMatch =
                        context.concatenatedStringParameter() == null
                            ? null
                            : (string) Visit(context.concatenatedStringParameter());

                    string bookmarkAttributeText =
                        context.bookmarkAttribute() == null ? null : context.bookmarkAttribute().GetText();

                    // Reset to Unsupported first, so an absent or unparseable attribute is left as
                    // Unsupported for IsValid to judge.
                    options.AttributeToMatch = BookmarkAttribute.Unsupported;
                    
                    if (string.IsNullOrWhiteSpace(bookmarkAttributeText) == false
                        && Enum.TryParse(bookmarkAttributeText, out BookmarkAttribute bookmarkAttribute))
                    {
                        options.AttributeToMatch = bookmarkAttribute;
                    }
                }

                if (options.IsValid() == false)
                {
                    ExecutionContext.HandleRuntimeError(options.ErrorMessage);
                    return null;
                }

                return options;
            }
            catch (RuntimeTerminationException)
            {
                _logger.Trace("Runtime Termination Exception rethrown in VisitProcessMatchOptions");
                throw;
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "VisitProcessMatchOptions caught Exception");
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Joins every key parameter (constants, known keys, modifier combinations, bookmark
        /// attributes) in order into one key string for the bridge. For example, the combination
        /// ctrl+s contributes "^(s)". The anyWindow flag is passed alongside.
        /// </summary>
        public override object VisitSendKeys([NotNull] DesktopScriptParser.SendKeysContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;

                var allKeys = new StringBuilder();
                var anyWindow = context.anyWindow() != null;
                
                foreach (DesktopScriptParser.SendKeysParameterContext sendKeysParameterContext in context.sendKeysParameter
                ())
                {
                    // A parameter that yields null adds nothing, so a failed part drops out of the
                    // key string without stopping the statement.
                    allKeys.Append((string)Visit(sendKeysParameterContext));
                }

                // With no bridge nothing is sent, and the statement still returns true.
                DesktopDslBridge?.FireOnSendKeys(allKeys.ToString(), anyWindow);

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Evaluates the quoted constant and lets the bridge turn it into the key text to send. Its
        /// result replaces the constant, so with no bridge this yields null.
        /// </summary>
        public override object VisitSendKeysConstant([NotNull] DesktopScriptParser.SendKeysConstantContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                var constant = (string) Visit(context.stringConstant());
                constant = DesktopDslBridge?.FireOnSendKeysConstant(constant);

                return constant;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Removes every '+' from the token text, so a token written as "Tab+" reaches the bridge
        /// as "Tab". The bridge's translation is what this rule returns.
        /// </summary>
        public override object VisitKnownKey([NotNull] DesktopScriptParser.KnownKeyContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                string knownKey = context.GetText();
                knownKey = knownKey.Replace("+", "");
                
                knownKey = DesktopDslBridge?.FireOnKnownKey(knownKey);

                return knownKey;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Concatenates the prefix of each modifier in source order, then appends the final key in
        /// parentheses. For example, ctrl+shift+s becomes "^" + "+" + "(s)" = "^+(s)".
        /// </summary>
        public override object VisitModifierCombination([NotNull] DesktopScriptParser.ModifierCombinationContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                var sendKeysStringBuilder = new StringBuilder();

                foreach (DesktopScriptParser.CharModifierContext charModifierContext in context.charModifier())
                {
                    sendKeysStringBuilder.Append((string)Visit(charModifierContext));
                }

                string combinedKeys = "("
                                      + (string)Visit(context.plusPrefixChar()) + ")";

                return sendKeysStringBuilder.ToString() + combinedKeys;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitPlusPrefixChar([NotNull] DesktopScriptParser.PlusPrefixCharContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                string plusPrefixChar;
                if (context.knownKey() != null)
                {
                    // A named key gets the bridge's translation. Any other key uses its raw token
                    // text.
                    plusPrefixChar = (string)Visit(context.knownKey());
                }
                else
                {
                    plusPrefixChar = context.GetText();
                }

                // The '+' removal runs after the bridge's translation too. A plain key written as
                // "+" therefore becomes "", and the combination ends in "()".
                plusPrefixChar = plusPrefixChar.Replace("+", "");

                return plusPrefixChar;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitCharModifier([NotNull] DesktopScriptParser.CharModifierContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                // Lower-casing makes the match case-insensitive. For example, "CTRL+" becomes
                // "ctrl" and maps to "^".
                string modifierText = context.GetText().Replace("+", "").ToLowerInvariant();
                string sendKeysPrefix;
                switch (modifierText)
                {
                    case "alt":
                        sendKeysPrefix = "%";
                        break;

                    case "ctrl":
                        sendKeysPrefix = "^";
                        break;

                    case "shift":
                        sendKeysPrefix = "+";
                        break;

                    default:
                        // An unrecognised modifier contributes an empty prefix, so it is silently
                        // dropped from the combination.
                        sendKeysPrefix = "";
                        break;
                }

                return sendKeysPrefix;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Sends the evaluated text to the currently selected control. When none is selected
        /// (IntPtr.Zero, which is also the state after UnSelect), the text is only logged as not
        /// sent, and the statement still succeeds.
        /// </summary>
        public override object VisitSendText([NotNull] DesktopScriptParser.SendTextContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string textToSend = (string) Visit(context.concatenatedStringParameter());

                if (ExecutionContext.SelectedControlHandle == IntPtr.Zero)
                {
                    _logger.Info("Tried to send text to a null window - text not sent.");
                }
                else
                {
                    DesktopDslBridge?.FireOnSendText(ExecutionContext.SelectedControlHandle, textToSend);
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The conditional block runs only when the script was launched from the vault. Otherwise
        /// the block is skipped as a whole, and the statement returns true either way.
        /// </summary>
        public override object VisitWhenVaultLaunch([NotNull] DesktopScriptParser.WhenVaultLaunchContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                if (ExecutionContext.LaunchedFromVault)
                {
                    _logger.Trace("Running WhenVaultLaunch block for bookmark " + ExecutionContext.CurrentBookmarkModel.Title);
                    Visit(context.conditionalStatementBlock());
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Does not run its block now. It records the block, caption, control and size criteria,
        /// timeout and repeat mode as a WhenWindow entry point and queues it in the context for
        /// later execution. The caption is required, and missing control or size clauses become
        /// default option objects.
        /// </summary>
        public override object VisitWhenWindow([NotNull] DesktopScriptParser.WhenWindowContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                //  ----------------------------------------------------------------------------------------------
                //  Ignore whenWindow blocks for single instance apps
                //  ----------------------------------------------------------------------------------------------
                if (ExecutionContext.ProcessHasMorphed  && ExecutionContext.AppIsSingleInstance)
                {
                    _logger.Debug("Not scheduling WhenWindows for single instance app");
                    ExecutionContext.MustStayResident = false;
                    return true;
                }

                // The as cast leaves null in the entry point if the child yields something other
                // than ControlSelectOptions, such as false or null from an error path.
                var controlSelectOptions = context.controlSelectOptions() == null
                    ? new ControlSelectOptions()
                    : Visit(context.controlSelectOptions()) as ControlSelectOptions;

                var sizeConstraintOptions = context.windowSizeConstraints() == null
                    ? new WindowSizeConstraintOptions()
                    : Visit(context.windowSizeConstraints()) as WindowSizeConstraintOptions;

                // The block is single-shot unless the everyTime clause is present.
                bool whenWindowIsSingleShot = context.everyTime() == null;
                var whenWindowEntryPoint = new WhenWindowEntryPoint
                {
                    BlockStartingRule = context.conditionalStatementBlock(),
                    WhenWindowCaption = (string) Visit(context.windowCaption()),
                    ControlSelectOptions = controlSelectOptions,
                    WindowSizeConstraintOptions = sizeConstraintOptions,
                    SingleShot = whenWindowIsSingleShot
                };

                if (string.IsNullOrWhiteSpace(whenWindowEntryPoint.WhenWindowCaption))
                {
                    ExecutionContext.HandleRuntimeError("A window caption must be provided");
                    return false;
                }

                // This is a single context flag, so across several WhenWindow statements the last
                // one visited decides whether foreground polling is on.
                ExecutionContext.PollForeground = context.poll() != null;

                object timeout = context.timeoutMilliseconds() == null ? null : Visit(context.timeoutMilliseconds());
                // The per-window timeout defaults to 1000 ms.
                whenWindowEntryPoint.TimeoutMs = timeout == null ? 1000 : (int)timeout; 

                // Entries are queued in the order the statements are visited.
                ExecutionContext.WaitingWhenWindows.Add(whenWindowEntryPoint);
                _logger.Trace($"WhenWindow scheduled for caption '{whenWindowEntryPoint.WhenWindowCaption}' {controlSelectOptions}. Foreground polling is {ExecutionContext.PollForeground}");

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Folds each numeric constraint into minimum or maximum height and width. For example,
        /// HeightHigherThan 200 and WidthLowerThan 800 give MinimumHeight 200 and MaximumWidth 800.
        /// A later constraint of the same kind overwrites an earlier one, and a constraint without
        /// a number is ignored.
        /// </summary>
        public override object VisitWindowSizeConstraints([NotNull] DesktopScriptParser.WindowSizeConstraintsContext context)
        {
            var constraintsOptions = new WindowSizeConstraintOptions();
            foreach(DesktopScriptParser.WindowSizeConstraintContext constraintContext in context.windowSizeConstraint())
            {
                if (constraintContext.unsignedInteger() != null)
                {
                    var range = (int) Visit(constraintContext.unsignedInteger());
                    // The qualifier rule returns null when no token matches. Casting that null to
                    // the enum throws, and with no try block here the exception reaches
                    // WhenWindow's handler.
                    var qualifier = (WindowSizeConstraintQualifier) VisitWindowSizeConstraintQualifier(
                        constraintContext.windowSizeConstraintQualifier());
                    switch (qualifier)
                    {
                        case WindowSizeConstraintQualifier.HeightHigherThan:
                            constraintsOptions.MinimumHeight = range;
                            break;

                        case WindowSizeConstraintQualifier.HeightLowerThan:
                            constraintsOptions.MaximumHeight = range;
                            break;

                        case WindowSizeConstraintQualifier.WidthHigherThan:
                            constraintsOptions.MinimumWidth = range;
                            break;

                        case WindowSizeConstraintQualifier.WidthLowerThan:
                            constraintsOptions.MaximumWidth = range;
                            break;
                    }
                }
            }

            return constraintsOptions;
        }

        /// <summary>
        /// Maps the qualifier token to the enum value and returns null when none of the four tokens
        /// is present.
        /// </summary>
        public override object VisitWindowSizeConstraintQualifier([NotNull] DesktopScriptParser.WindowSizeConstraintQualifierContext context)
        {
            if (context.HEIGHT_HIGHER_THAN() != null)
            {
                return WindowSizeConstraintQualifier.HeightHigherThan;
            }

            if (context.HEIGHT_LOWER_THAN() != null)
            {
                return WindowSizeConstraintQualifier.HeightLowerThan;
            }

            if (context.WIDTH_HIGHER_THAN() != null)
            {
                return WindowSizeConstraintQualifier.WidthHigherThan;
            }

            if (context.WIDTH_LOWER_THAN() != null)
            {
                return WindowSizeConstraintQualifier.WidthLowerThan;
            }

            return null;
        }

        /// <summary>
        /// Builds control search options: control class, string-match mode, content pattern, index
        /// and an optional hexadecimal control id. A missing class is reported only after the other
        /// parts have been evaluated, and an invalid class is reported at once. Both return false.
        /// </summary>
        public override object VisitControlSelect([NotNull] DesktopScriptParser.ControlSelectContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                var controlSelectOptions = new ControlSelectOptions();

                string controlClass = context.controlClass() == null ? null : context.controlClass().GetText();

                if (string.IsNullOrWhiteSpace(controlClass))
                {
                    // default is unspecified control class
                    controlSelectOptions.ControlClass = WindowControlClass.NONE;
                }
                else if (Enum.TryParse(controlClass, out WindowControlClass parsedControlClass))
                {
                    controlSelectOptions.ControlClass = parsedControlClass;
                }
                else if (controlClass.StartsWith("Control"))
                {
                    controlSelectOptions.ControlClass = WindowControlClass.Custom;
                    controlSelectOptions.CustomControlClass = controlClass.Replace("Control", "");
                }
                else
                {
                    ExecutionContext.HandleRuntimeError("The supplied control class is not valid");
                    return false;
                }

                string stringMatch = context.stringMatch() == null ? null : context.stringMatch().GetText();
                if (string.IsNullOrWhiteSpace(stringMatch))
                {
                    controlSelectOptions.ContentMatch = StringMatch.Contains;
                }
                else
                {
                    // Enum.Parse throws on unknown text, so an invalid match mode ends in the
                    // generic handler with a null result. VisitProcessMatchOptions instead keeps
                    // its default in this case.
                    controlSelectOptions.ContentMatch = (StringMatch) Enum.Parse(typeof(StringMatch), stringMatch);
                }

                var controlContentPattern = context.controlContentPattern() == null
                    ? null
                    : Visit(context.controlContentPattern());
                controlSelectOptions.ControlContentPattern =
                    controlContentPattern == null ? null : (string) controlContentPattern;

                // With no index clause the search uses index 0.
                controlSelectOptions.Index = context.index() == null ? 0 : (int) Visit(context.index());

                if (controlSelectOptions.ControlClass == WindowControlClass.NONE)
                {
                    ExecutionContext.HandleRuntimeError("A control class must be provided for the search");
                    return false;
                }

                // Every "0x" is removed before parsing as hexadecimal, so 0x1F gives 31. An
                // uppercase "0X" is not removed and then fails to parse. Text of eight hex digits
                // at or above 80000000 parses as a negative int, for example FFFFFFFF gives -1.
                string controlId =
                    context.controlId() == null ? null : context.controlId().GetText().Replace("0x", "");

                if (int.TryParse(controlId, System.Globalization.NumberStyles.HexNumber, null, out int hexValue))
                {
                    controlSelectOptions.ControlId = hexValue;
                }
                else
                {
                    // A missing or unparseable id becomes null, not 0.
                    controlSelectOptions.ControlId = null;
                }


                _logger.Trace("Search: " + controlSelectOptions.ToString());

                return controlSelectOptions;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Searches for a control inside the window the current WhenWindow matched, using the built
        /// options or defaults when none are given. A failed search is reported. Any change to the
        /// selected control comes from the bridge.
        /// </summary>
        public override object VisitSelectControl([NotNull] DesktopScriptParser.SelectControlContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                var controlSelectOptions = context.controlSelectOptions() == null
                    ? new ControlSelectOptions()
                    : Visit(context.controlSelectOptions()) as ControlSelectOptions;

                if (DesktopDslBridge.FireOnSelectControl(controlSelectOptions, ExecutionContext.WhenWindowHandle) == false)
                {
                    _logger.Info($"Failed search for {controlSelectOptions}");
                    ExecutionContext.HandleRuntimeError("The control was not found.");
                    return false;
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Clearing the handle makes SendText skip sending, and makes mouse coordinates fall back
        /// to the main window's bounds.
        /// </summary>
        public override object VisitUnSelect([NotNull] DesktopScriptParser.UnSelectContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                ExecutionContext.SelectedControlHandle = IntPtr.Zero;
                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Asks the bridge to choose a bookmark matching the given options. If none is found, a
        /// Terminate warning is raised with the current template name as its caption, and the user
        /// is alerted only when ALERT_USER is present.
        /// </summary>
        public override object VisitSelectBookmark([NotNull] DesktopScriptParser.SelectBookmarkContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                _logger.Debug($"VisitSelectBookmark Vault: {ExecutionContext.LaunchedFromVault} BM: {ExecutionContext.CurrentBookmarkModel?.DataSetInstanceId}");
                // The as cast passes null to the bridge when the match options rule failed and
                // returned false or null.
                var bookmarkMatchOptions = context.bookmarkMatchOptions() == null
                    ? null
                    : Visit(context.bookmarkMatchOptions()) as BookmarkMatchOptions;

                var alertOnError = context.ALERT_USER() != null;
                
                // Read before the bridge runs, so the warning names the template of the bookmark
                // that was current when the statement began.
                string templateName = ExecutionContext.CurrentBookmarkModel?.TemplateName;
                if (DesktopDslBridge.FireOnSelectBookmarks(bookmarkMatchOptions) == false)
                {
                    _logger.Info("Failed to get bookmark");
                    ExecutionContext.HandleRuntimeWarning(alertOnError, templateName,
                        "No bookmark available for this target.",
                        OnErrorOption.Terminate);

                    return false;
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Builds bookmark match criteria. Control text is read only in the non-caption form, the
        /// match mode defaults to Contains, and an attribute is required. Unknown match-mode or
        /// attribute text makes Enum.Parse throw, which the generic handler reports before
        /// returning null.
        /// </summary>
        public override object VisitBookmarkMatchOptions([NotNull] DesktopScriptParser.BookmarkMatchOptionsContext context)
        {
            ExecutionContext.ExecutingRule = context;
            try
            {
                var options = new BookmarkMatchOptions();

                if (context.CAPTION() == null)
                {
                    options.ControlText = (string) Visit(context.bookmarkControlText());
                }

                string stringMatch = context.stringMatch() == null ? null : context.stringMatch().GetText();
                if (string.IsNullOrWhiteSpace(stringMatch))
                {
                    options.ContentMatch = StringMatch.Contains;
                }
                else
                {
                    options.ContentMatch = (StringMatch) Enum.Parse(typeof(StringMatch), stringMatch);
                }

                string bookmarkAttributeText = context.bookmarkAttribute() == null ? null : context.bookmarkAttribute().GetText();
                if (string.IsNullOrWhiteSpace(bookmarkAttributeText))
                {
                    _logger.Info("No bookmark attribute supplied");
                    ExecutionContext.HandleRuntimeError(
                        "You need to specify a bookmark attribute to compare against.");
                    return false;
                }

                options.Attribute = (BookmarkAttribute) Enum.Parse(typeof(BookmarkAttribute), bookmarkAttributeText);

                return options;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Combines the selectOnly, injectPassword and injectUser clauses into flags and asks the
        /// bridge to show a manual selection popup, optionally restricted to a program, with a
        /// message and background-window permission. A missing selection is fatal only when
        /// SelectOnly is set. For example, SelectOnly|InjectPassword with no selection raises the
        /// warning, while InjectUsername alone returns true.
        /// </summary>
        public override object VisitInteractiveSelectBookmark([NotNull] DesktopScriptParser.InteractiveSelectBookmarkContext context)
        {
            ExecutionContext.ExecutingRule = context;
            string prefix = "InteractiveSelectBookmark";
            try
            {
                _logger.Debug("Visit " + prefix);
                
                string templateName = ExecutionContext.CurrentBookmarkModel?.TemplateName;
                var optionsFlags = context.selectOnly() == null
                    ? InteractiveSelectBookmarkOptions.None
                    : InteractiveSelectBookmarkOptions.SelectOnly;

                optionsFlags |= context.injectPassword() == null
                    ? InteractiveSelectBookmarkOptions.None
                    : InteractiveSelectBookmarkOptions.InjectPassword;

                optionsFlags |= context.injectUser() == null
                    ? InteractiveSelectBookmarkOptions.None
                    : InteractiveSelectBookmarkOptions.InjectUsername;

                // With none of the three clauses there is nothing to do. The user is always
                // alerted here, and the statement fails.
                if (optionsFlags == InteractiveSelectBookmarkOptions.None)
                {
                    _logger.Info(prefix + " error - no valid options provided");
                    ExecutionContext.HandleRuntimeWarning(true, templateName,
                        "No valid options provided for " + prefix + ".",
                        OnErrorOption.Terminate);

                    return false;
                }

                string restrictProgram =
                    context.restrictTo() == null ? null : (string) Visit(context.restrictTo());
                bool allowBackgroundWindow = context.allowBackgroundWindow() != null;

                string displayMessage =
                    context.messsageToUser() == null ? null : (string) Visit(context.messsageToUser());

                bool selected = DesktopDslBridge.FireOnUseManualPopup(optionsFlags,
                    restrictProgram, 
                    displayMessage, 
                    allowBackgroundWindow);

                if (selected == false && optionsFlags.HasFlag(InteractiveSelectBookmarkOptions.SelectOnly))
                {
                    _logger.Info(prefix + " failed to get bookmark");
                    ExecutionContext.HandleRuntimeWarning(true, templateName,
                        "No bookmark available for this target.",
                        OnErrorOption.Terminate);

                    return false;
                }


                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The base visit aggregates the children and, under ANTLR's default aggregation, returns
        /// the last child's result, such as the bookmark password. That value then goes through the
        /// same bridge translation as a literal key constant.
        /// </summary>
        public override object VisitSendKeysBookmarkAttribute(
            [NotNull] DesktopScriptParser.SendKeysBookmarkAttributeContext context)
        {
            try
            {
                var constant = (string) base.VisitSendKeysBookmarkAttribute(context);
                constant = DesktopDslBridge?.FireOnSendKeysConstant(constant);

                return constant;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmAppPath([NotNull] DesktopScriptParser.BmAppPathContext context)
        {
            try
            {
                // A missing path is reported, but the value, null or whitespace, is still returned
                // if the error handling returns.
                if (string.IsNullOrWhiteSpace(ExecutionContext.CurrentBookmarkModel.PathToApp))
                {
                    ExecutionContext.HandleRuntimeError("bmAppPath is not specified");
                }

                return ExecutionContext.CurrentBookmarkModel.PathToApp;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmUserName([NotNull] DesktopScriptParser.BmUserNameContext context)
        {
            try
            {
                // Called before the field is read, so whatever the bridge loads into the current
                // bookmark is the value returned. The password and both extra encrypted fields
                // follow the same order.
                DesktopDslBridge.FireOnCheckAndFetchCredentials();
                return ExecutionContext.CurrentBookmarkModel.Username;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmPassword([NotNull] DesktopScriptParser.BmPasswordContext context)
        {
            try
            {
                DesktopDslBridge.FireOnCheckAndFetchCredentials();
                return ExecutionContext.CurrentBookmarkModel.Password;

            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmEnc1([NotNull] DesktopScriptParser.BmEnc1Context context)
        {
            try
            {
                DesktopDslBridge.FireOnCheckAndFetchCredentials();
                return ExecutionContext.CurrentBookmarkModel.ExtraEncrypted1;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmEnc2([NotNull] DesktopScriptParser.BmEnc2Context context)
        {
            try
            {
                DesktopDslBridge.FireOnCheckAndFetchCredentials();
                return ExecutionContext.CurrentBookmarkModel.ExtraEncrypted2;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmTitle([NotNull] DesktopScriptParser.BmTitleContext context)
        {
            try
            {
                // Title, notes, arguments and template fields are read directly, without asking
                // the bridge to fetch credentials first.
                return ExecutionContext.CurrentBookmarkModel.Title;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmNotes([NotNull] DesktopScriptParser.BmNotesContext context)
        {
            try
            {
                return ExecutionContext.CurrentBookmarkModel.Notes;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Asks the bridge for a new password. Null means no policy applies, and an empty string is
        /// rejected. It then checks that the bookmark reflects the change. For example, with
        /// Password p1 and a null OldPassword, a bridge returning p2 that leaves Password p2 and
        /// OldPassword p1 passes. If it left Password p1 and OldPassword null, it fails. Success
        /// returns the new password and failure returns false.
        /// </summary>
        public override object VisitBmNewPassword([NotNull] DesktopScriptParser.BmNewPasswordContext context)
        {
            try
            {
                // Captured before the bridge call so it can be compared with OldPassword
                // afterwards.
                string password = ExecutionContext.CurrentBookmarkModel.Password;
                string newPassword = DesktopDslBridge.FireOnNewPassword();

                if (newPassword == null)
                {
                    _logger.Info("No password policy for template " + ExecutionContext.CurrentBookmarkModel.Title);
                    ExecutionContext.HandleRuntimeError("No password policy defined for " + ExecutionContext.CurrentBookmarkModel.Title);
                    return false;
                }

                if (newPassword == string.Empty)
                {
                    _logger.Info("Empty new password provided for " + ExecutionContext.CurrentBookmarkModel.Title);
                    ExecutionContext.HandleRuntimeError("Empty new password provided for " + ExecutionContext.CurrentBookmarkModel.Title);
                    return false;
                }

                // Fails only when both hold: the bookmark's current password is not the new one,
                // and its old-password field does not match the password read before the call.
                if (newPassword != ExecutionContext.CurrentBookmarkModel.Password 
                    && password != ExecutionContext.CurrentBookmarkModel.OldPassword )
                {
                    _logger.Warn($"Error setting new password for bookmark {ExecutionContext.CurrentBookmarkModel}");
                    ExecutionContext.HandleRuntimeError("Error setting new password.");
                    return false;
                }

                return newPassword;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmOldPassword([NotNull] DesktopScriptParser.BmOldPasswordContext context)
        {
            try
            {
                // Falls back to the current password only when OldPassword is null. An empty
                // OldPassword is returned as it is.
                return ExecutionContext.CurrentBookmarkModel.OldPassword ?? ExecutionContext.CurrentBookmarkModel.Password;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmAppArgument([NotNull] DesktopScriptParser.BmAppArgumentContext context)
        {
            try
            {
                return ExecutionContext.CurrentBookmarkModel.CommandLineArguments;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmTemplateDescription(
            [NotNull] DesktopScriptParser.BmTemplateDescriptionContext context)
        {
            try
            {
                return ExecutionContext.CurrentBookmarkModel.TemplateDescription;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitBmTemplateName(
            [NotNull] DesktopScriptParser.BmTemplateNameContext context)
        {
            try
            {
                return ExecutionContext.CurrentBookmarkModel.TemplateName;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitSaveChanges(
            [NotNull] DesktopScriptParser.SaveChangesContext context)
        {
            try
            {
                // Persisting is left to the bridge. The statement returns true once the call
                // returns.
                ExecutionContext.ExecutingRule = context;
                _logger.Trace("Visiting SaveChanges");
                DesktopDslBridge.FireSaveChanges();

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The base visit yields the offset written in the script, as the last child's result. That
        /// offset is relative to the selected control's left edge when one is selected, and
        /// otherwise to the main window's. For example, a control with Left 300 and offset 15 gives
        /// 315.
        /// </summary>
        public override object VisitMouseX([NotNull] DesktopScriptParser.MouseXContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                int offsetX = (int) base.VisitMouseX(context);
                if (ExecutionContext.SelectedControlHandle != IntPtr.Zero)
                {
                    return ExecutionContext.SelectedControlBounds.Left + offsetX;
                }
                
                return ExecutionContext.MainWindowBounds.Left + offsetX;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Mirrors VisitMouseX using Top. For example, a main window with Top 100 and offset 40
        /// gives 140.
        /// </summary>
        public override object VisitMouseY([NotNull] DesktopScriptParser.MouseYContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                int offsetY = (int) base.VisitMouseY(context);
                if (ExecutionContext.SelectedControlHandle != IntPtr.Zero)
                {
                    return ExecutionContext.SelectedControlBounds.Top + offsetY;
                }
                
                return ExecutionContext.MainWindowBounds.Top + offsetY;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns half the width with integer division, for example 301 gives 150. This is an
        /// offset, not a screen position. When it forms the offset of a mouseX, VisitMouseX adds
        /// Left to it, which gives the horizontal centre.
        /// </summary>
        public override object VisitHorizontalMiddle([NotNull] DesktopScriptParser.HorizontalMiddleContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                if (ExecutionContext.SelectedControlHandle != IntPtr.Zero)
                {
                    return ExecutionContext.SelectedControlBounds.Width / 2;
                }

                return ExecutionContext.MainWindowBounds.Width / 2;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Half the height of the selected control or main window, rounded down in the same way as
        /// the horizontal middle.
        /// </summary>
        public override object VisitVerticalMiddle([NotNull] DesktopScriptParser.VerticalMiddleContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                if (ExecutionContext.SelectedControlHandle != IntPtr.Zero)
                {
                    return ExecutionContext.SelectedControlBounds.Height / 2;
                }

                return ExecutionContext.MainWindowBounds.Height / 2;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        public override object VisitLeftClick([NotNull] DesktopScriptParser.LeftClickContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                // The nullable casts accept the null that a failed coordinate rule returns. A
                // click fires only when both values exist, and otherwise the statement still
                // returns true.
                int? x = (int?) Visit(context.mouseX());
                int? y = (int?) Visit(context.mouseY());

                if (x.HasValue && y.HasValue)
                {
                    _logger.Trace($"Firing left click at ({x}, {y})");
                    DesktopDslBridge.FireOnLeftClick(x.Value, y.Value);
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                ExecutionContext.HandleRuntimeError("Unexpected error: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Opens a URL through the bridge when the script was launched from the vault, and stores
        /// the browser process as the script's process. For a launch started by the OS, it raises a
        /// Terminate warning without alerting the user instead of opening a second browser
        /// instance.
        /// </summary>
        public override object VisitLaunchUrl([NotNull] DesktopScriptParser.LaunchUrlContext context)
        {
            try
            {
                ExecutionContext.ExecutingRule = context;
                string target =
                    (string) Visit(context.browserTarget());

                _logger.Trace("Launch URL " + (ExecutionContext.LaunchedFromVault ? "-vault-" : "-OS-") + ": " + target);

                if (string.IsNullOrWhiteSpace(target))
                {
                    ExecutionContext.HandleRuntimeError("A URL must be provided");
                    return false;
                }

                if (ExecutionContext.LaunchedFromVault == false)
                {

                    _logger.Trace("Launch URL OS process detected - will not start additional script instance");

                    // The warning's first argument is false, so no user alert is requested. If
                    // this call returns, the statement reports success.
                    ExecutionContext.HandleRuntimeWarning(false, $"Stopping Script",
                        $"OS started Launch URL detected",
                        OnErrorOption.Terminate);

                    return true;
                }
                
                StartProcessResult response = DesktopDslBridge?.FireOnLaunchUrl(target);

                _logger.Trace($"Browser Process with result {response?.Ok} Id {response?.Process?.Id}");
                if (response == null)
                {
                    ExecutionContext.HandleRuntimeError("Error, no response trying to launch '" + target + "'");

                    return false;
                }

                if (response.Ok)
                {
                    // The browser process becomes the target for a later primary WaitProcess,
                    // which then skips its search, and for BringToForeground.
                    ExecutionContext.ScriptProcess = response.Process;
                }
                else
                {
                    ExecutionContext.HandleRuntimeError("Error '" + response.ErrorMessage + "' trying to start '" +
                                                        target + "'");
                    return false;
                }

                return true;
            }
            catch (RuntimeTerminationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The error is reported under the same StartProcess label that VisitStartProcess
                // uses.
                ExecutionContext.HandleRuntimeError("StartProcess", ex);
                return false;
            }
        }
    }
}
