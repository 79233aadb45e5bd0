/*
 * Runs a desktop script by parsing its text with an ANTLR lexer and parser, then walking the parse
 * tree with a visitor that is given this context, the bridge and the logger. The context holds the
 * targeting state the script works against: the target process, window handles and bounds, the
 * selected control, and the list of pending WhenWindow entry points. Runtime errors are recorded
 * through the base class, and on the Terminate option a RuntimeTerminationException unwinds the
 * visitor back to RunScript, which swallows it. ResumeExecution reuses the visitor created by the
 * last RunScript, so RunScript must have reached the visit step first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Bookmarks;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript
{
    public class DesktopDslExecutionContext : DslExecutionContextBase
    {
        private readonly ILogger _logger;
        private readonly DesktopDslBridge _desktopDslBridge;
        private DesktopDslScriptVisitor _visitor;

        #region Event management

        public event EventHandler<Process> ProcessScriptExited;

        #endregion

        #region Astractions

        /// <summary>
        /// Caches the process's main window handle on first use. A zero cache means the process is
        /// asked again on the next read. Reading Process.MainWindowHandle can throw, for example
        /// after the process exits; that is logged and read as zero.
        /// </summary>
        public nint MainWindowHandle
        {
            get
            {
                try
                {
                    if (_hWndTarget == IntPtr.Zero)
                        _hWndTarget = ScriptProcess?.MainWindowHandle ?? IntPtr.Zero;
                    return _hWndTarget;
                }
                catch (Exception e)
                {
                    _logger.Trace("Error accessing process MainWindowHandle: " + e.Message);
                    return IntPtr.Zero;
                }
            }
            set
            {
                _hWndTarget = value;
            }
        }

        public nint WhenWindowHandle
        {
            // Falls back to the main window until a WhenWindow handle has been set. Setting zero
            // restores the fallback.
            get => _whenWindowHandle == IntPtr.Zero ? MainWindowHandle : _whenWindowHandle;
            set => _whenWindowHandle = value;
        }
        public Rectangle MainWindowBounds { get; set; } 

        public DesktopBookmarkModel CurrentBookmarkModel { get; set; }
        public bool LaunchedFromVault { get; set; }
        public bool PollForeground { get; set; } // Script to check when target process is in foreground
        public bool ProcessCanMorph { get; set; } // Can jump process?
        public bool ProcessHasMorphed { get; set; } // Has jumped process?
        public string WaitProcessFilename { get; set; }
        public bool AppIsSingleInstance { get; set; }
        public List<WhenWindowEntryPoint> WaitingWhenWindows { get; set; } 
        /// <summary>
        /// Hides the base ScriptText, so PrepareParser parses the bookmark's script whenever a
        /// bookmark with a script is loaded.
        /// </summary>
        public new string ScriptText => CurrentBookmarkModel?.Script ?? base.ScriptText;
        public nint SelectedControlHandle { get; set; }
        public Rectangle SelectedControlBounds { get; set; }

        #endregion

        #region Private

        private IntPtr _hWndTarget = IntPtr.Zero;
        private IntPtr _whenWindowHandle = IntPtr.Zero;

        #endregion

        #region Constructor

        /// <summary>
        /// New contexts terminate on the first runtime error by default and start with an empty
        /// WhenWindow list.
        /// </summary>
        public DesktopDslExecutionContext(DesktopDslBridge desktopBridge, ILogger logger) : base(desktopBridge)
        {
            _desktopDslBridge = desktopBridge;
            _logger = logger;
            ErrorOption = OnErrorOption.Terminate;
            WaitingWhenWindows = new List<WhenWindowEntryPoint>();
            
            MustStayResident = true;
        }

        #endregion

        #region Private Methods

        private DesktopScriptParser PrepareParser()
        {
            var inputStream = new AntlrInputStream(ScriptText);
            var lexer = new DesktopScriptLexer(inputStream);
            // Removes ANTLR's default console listener so lexer and parser errors reach listeners
            // bound to this context instead.
            lexer.RemoveErrorListeners();
            lexer.AddErrorListener(new ExecutionContextTokenErrorListener(this));
            var tokenStream = new CommonTokenStream(lexer);
            var parser = new DesktopScriptParser(tokenStream);
            parser.RemoveErrorListeners();
            parser.AddErrorListener(new ExecutionContextParserErrorListener(this));

            return parser;
        }

        /// <summary>
        /// Returns null if the parser throws; the exception text is then recorded and HasErrors is
        /// set.
        /// </summary>
        private IParseTree GetParseTree()
        {
            IParseTree tree = null;
            try
            {
                var parser = PrepareParser();
                tree = parser.script();

            }
            catch (Exception e)
            {

                HasErrors = true;
                ErrorMessages.Add(e.Message);
            }

            return tree;
        }

        #endregion

        #region Overrides

        protected override void DoScriptCompilation()
        {
            // Compilation only parses to collect errors. The tree is discarded, and RunScript
            // parses again.
            GetParseTree();
        }

        protected override void RunScript()
        {
            try
            {
                // Prepare list of events to wait for as we run the script
                WaitingWhenWindows = new List<WhenWindowEntryPoint>();
                ScriptProcess = null;


                // Prepare parser
                var tree = GetParseTree();
                // If errors, terminate
                if (HasErrors)
                {
                    return;
                }
                // Prepare visitor
                _visitor = new DesktopDslScriptVisitor(this, _desktopDslBridge, _logger);
                // Run the script 
                _visitor.Visit(tree);

            }
            catch (RuntimeTerminationException re)
            {
                // A termination thrown by HandleRuntimeError or HandleRuntimeWarning ends here, so
                // RunScript returns normally after a halt.
                if (HasErrors)
                {
                    var errorMessage= new StringBuilder();
                    errorMessage.AppendLine(re.TerminatingError.FormattedTechnicalMessage);
                    foreach (var error in ErrorMessages)
                        errorMessage.AppendLine(error);
                }
            }
            catch (Exception e)
            {

                // Any other exception is recorded as a script error instead of propagating to the
                // caller.
                HasErrors = true;
                ErrorMessages.Add(e.Message);
            }
        }

        protected override void OnTermination()
        {
            // Logs before the list is cleared so the process name is still available.
            _logger.Trace("Script terminated for process '" + ScriptProcess?.ProcessName+"'");
            WaitingWhenWindows.Clear();
            ScriptProcess = null;
        }

        public void HandleRuntimeError(string message, Exception ex)
        {
            var messageText = new StringBuilder();
            messageText.AppendLine(ex.Message);
            messageText.AppendLine(ex.ToString());
            messageText.AppendLine(ex.StackTrace);
            // Walks the whole inner-exception chain. For example, an exception wrapping A, which
            // wraps B, produces the outer section plus two "Inner Exception:" sections, for A then
            // B.
            for (var innerEx = ex; innerEx.InnerException != null; innerEx = innerEx.InnerException)
            {
                messageText.AppendLine("Inner Exception:");
                messageText.AppendLine(innerEx.InnerException.Message);
                messageText.AppendLine(innerEx.InnerException.ToString());
                messageText.AppendLine(innerEx.InnerException.StackTrace);
            }   
            HandleRuntimeError(message + " "+messageText);
        }

        public override void HandleRuntimeError(string errorMessage)
        {
            // The base records the error, and LastError is then passed below as the terminating
            // error.
            base.HandleRuntimeError(errorMessage);
            if (InformUserOnError)
            {
                var caption = "Error Running Desktop Script";    
                _desktopDslBridge.FireOnAlertError(errorMessage,caption);
            }
            // Throwing here unwinds the visitor mid-statement. Callers inside the visitor must not
            // catch RuntimeTerminationException, or the halt is lost.
            if (ErrorOption == OnErrorOption.Terminate)
            {
                Terminated = true;
                throw new RuntimeTerminationException("Terminal error running script, see TerminatingError for details.", LastError);
            }
        }

        /// <summary>
        /// Shows an info alert when asked, then halts by throwing if the context is set to
        /// terminate on error.
        /// </summary>
        public void HandleRuntimeWarning(bool alertUser, string caption, string message, OnErrorOption errorOption)
        {   
            if (alertUser)
                _desktopDslBridge.FireOnAlertInfo(message, caption);

            if (ErrorOption == OnErrorOption.Terminate)
            {
                Terminated = true;
                throw new RuntimeTerminationException("Script halted");
            }
        }
        
        #endregion
        
        #region Targeting

        private Process _scriptProcess;
        
        public Process ScriptProcess
        {
            get
            {
                return _scriptProcess;
            }
            set
            {
                // Assigning null or the same process leaves the current subscription unchanged.
                if (value == null || ReferenceEquals(value, _scriptProcess))
                    return;
                if (_scriptProcess != null)
                    _scriptProcess.Exited -= ScriptProcess_Exited;
                _scriptProcess = value;
                _scriptProcess.EnableRaisingEvents = true; // Event will not fire without this!
                _scriptProcess.Exited += ScriptProcess_Exited;
            }
        }

        /// <summary>
        /// Process.Exited is raised on a thread-pool thread unless a SynchronizingObject is set, so
        /// subscribers may run off the script's thread.
        /// </summary>
        private void ScriptProcess_Exited(object sender, EventArgs e)
        {
            var exitedProcess = (Process)sender;
            _logger.Trace($"ScriptProcess exited {exitedProcess.Id}");
            ProcessScriptExited?.Invoke(this, exitedProcess);
        }

        #endregion

        #region Special Cases

        /// <summary>
        /// Resume execution of a script when a window appears
        /// </summary>
        /// <param name="entryPoint"></param>
        public void ResumeExecution(WhenWindowEntryPoint entryPoint)
        {
            // A WhenWindow entry point without a code block cannot be resumed.
            if (entryPoint?.BlockStartingRule == null)
                throw new ArgumentNullException(
                    "entryPoint.BlockStartingRule", "No code block exists for the WhenWindow statement");
            // Should we run the script?
            if (entryPoint.SingleShot == false || entryPoint.IsFirstRun(WhenWindowHandle))
            {
                // Reset control focus handle for WhenWindow script
                SelectedControlHandle = IntPtr.Zero;
                // Set handle to the event window
                entryPoint.WhenWindowHandle = WhenWindowHandle;
                // Runs only the WhenWindow block, using the visitor from the last RunScript. That
                // field is null if RunScript stopped before creating it.
                _visitor.VisitConditionalStatementBlock(entryPoint.BlockStartingRule);
            }
            else
            {
                // Reached only for single-shot entries already run for this window.
                _logger.Trace($"WhenWindow: Execution prevented, SingleShot is {entryPoint.SingleShot}");
            }
        }

        #endregion
    }
}
