/*
 * Every member forwards to the object in ExecutionContext, so script text, compile and run calls,
 * and all error state live in that one execution context.
 */
using System.Collections.Generic;

namespace CalmeMex.DomainSpecificLanguages
{
    public abstract class DslBridgeBase
    {
        /// <summary>
        /// This has no default value, and every member dereferences it. A derived bridge must
        /// assign it before any other member is used.
        /// </summary>
        protected DslExecutionContextBase ExecutionContext { get; set; }

        public string ScriptText
        {
            get => ExecutionContext.ScriptText;
            set => ExecutionContext.ScriptText = value;
        }

        public RuntimeErrorDetails LastRuntimeError => ExecutionContext.LastError;

        public bool HasRuntimeError => ExecutionContext.LastError != null;

        public bool HasCompilationErorrs => ExecutionContext.HasErrors;

        public List<string> CompilationErrors => ExecutionContext.ErrorMessages;

        public string AllCompilationErrors => ExecutionContext.AllErrorMessages;

        public bool ExecuteScript()
        {
            return ExecutionContext.ExecuteScript();
        }

        public bool CompileScript()
        {
            return ExecutionContext.CompileScript(); 
        }
    }
}
