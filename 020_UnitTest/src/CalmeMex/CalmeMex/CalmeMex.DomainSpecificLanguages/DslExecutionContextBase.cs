/*
 * Holds the text, variables and error state of one DSL script, and wraps the compile and run steps
 * that derived classes supply. CompileScript and ExecuteScript each reset the error state, call
 * their abstract step, and turn any escaping exception into a message, so callers get a bool
 * instead of an exception. The two error listeners write syntax errors into the same ErrorMessages
 * and HasErrors. Runtime errors go through HandleRuntimeError, which records the rule that was
 * executing.
 */
using System;
using System.Collections.Generic;
using Antlr4.Runtime;
using CalmeMex.Logging;

namespace CalmeMex.DomainSpecificLanguages
{
    public abstract class DslExecutionContextBase
    {
        protected abstract void DoScriptCompilation();

        protected abstract void RunScript();

        protected abstract void OnTermination();

        public string ScriptText { get; set; }

        public Dictionary<string, object> Variables { get; set; }

        public ParserRuleContext ExecutingRule { get; set; }

        public bool Terminated { get; set; }

        public RuntimeErrorDetails LastError { get; set; }

        public bool HasErrors { get; set; }

        public List<string> ErrorMessages { get; set; }

        public string AllErrorMessages
        {
            get
            {
                // Messages are joined with CRLF, so the messages "a" and "b" give "a\r\nb". A null
                // list gives an empty string.
                if (ErrorMessages != null) return string.Join("\r\n", ErrorMessages);
                return "";
            }
        }

        public OnErrorOption ErrorOption { get; set; }

        public bool InformUserOnError { get; set; }

        protected DslBridgeBase DslBridge { get; set; }

        protected DslExecutionContextBase(DslBridgeBase dslBridge)
        {
            DslBridge = dslBridge;
            Variables = new Dictionary<string, object>();
            ErrorMessages = new List<string>();
        }

        public string FormattedErrorMessage 
        {get;
            protected set;
        }

        public bool CompileScript()
        {
            HasErrors = false;
            // The list is replaced, not cleared. The listeners look up ErrorMessages through the
            // context on every error, so they add to the new list.
            ErrorMessages = new List<string>();

            try
            {
                DoScriptCompilation();
            }
            catch (Exception ex)
            {
                HasErrors = true;
                ErrorMessages.Add(ex.Message);
            }

            // Returns true only if neither the step nor a listener set HasErrors.
            return (!HasErrors);
        }

        public bool ExecuteScript()
        {
            HasErrors = false;
            // Running the script also discards any compile messages, so afterwards the list holds
            // only execution errors.
            ErrorMessages = new List<string>();

            try
            {
                RunScript();
            }
            catch (Exception ex)
            {
                HasErrors = true;
                ErrorMessages.Add(ex.Message);
            }

            return (!HasErrors);
        }

        public bool MustStayResident { get; set; }

        public void TerminateScript()
        {
            // The flag is set before OnTermination runs, so the override already sees Terminated
            // as true.
            Terminated = true;
            OnTermination();
        }

        public virtual void HandleRuntimeError(string errorMessage)
        {
            // ExecutingRule must be set, because the constructor reads its start token.
            LastError = new RuntimeErrorDetails(ExecutingRule, errorMessage);
            FormattedErrorMessage = "There has been an error running the script.\r\n\r\nThe error details are:\r\n\r\n" + LastError.FormattedTechnicalMessage;
        }
    }
}
