/*
 * Holds a bookmark script and its target URL and compiles the script to JavaScript through a
 * private PluginDslJavascriptBridge, which stores the script text, URL, compiled output and
 * errors, while ExactMatchOnly is kept on this class itself.
 */
using CalmeMex.DomainSpecificLanguages.PluginScript;
using CalmeMex.Logging;
using System.Collections.Generic;

namespace CalmeMex.IE.SsoBho.Background
{
    public class PluginDslJavascriptBookmarkScript
    {
        private static ProtectedModeLogger log = ProtectedModeLogger.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName);

        readonly PluginDslJavascriptBridge _dslBridge;

        public bool HasCompilationErrors { get { return _dslBridge.HasCompilationErorrs; } }
        public List<string> CompilationErrors { get { return _dslBridge.CompilationErrors; } }
        public string ScriptText
        {
            get
            {
                return _dslBridge.ScriptText;
            }

            set
            {
                _dslBridge.ScriptText = value;
            }
        }
        public string TargetUrl
        {
            get
            {
                return _dslBridge.TargetUrl;
            }

            set
            {
                _dslBridge.TargetUrl = value;
            }
        }

        public bool ExactMatchOnly { get; set; }

        public PluginDslJavascriptBookmarkScript()
        {
            // Every instance gets its own bridge, set to compile with IE sandbox name spacing.
            _dslBridge = new PluginDslJavascriptBridge()
            {
                CompileWithIESandboxNameSpacing = true
            };
        }

        /// <summary>
        /// Copies only the three settings into a fresh bridge; compiled output and errors are not
        /// carried over, so CompileScript is run on the copy.
        /// </summary>
        public PluginDslJavascriptBookmarkScript(PluginDslJavascriptBookmarkScript copyFrom)
            : this()
        {
            ScriptText = copyFrom.ScriptText;
            TargetUrl = copyFrom.TargetUrl;
            ExactMatchOnly = copyFrom.ExactMatchOnly;
        }

        public bool CompileScript()
        {
            return _dslBridge.CompileScript();
        }

        /// <summary>
        /// Does not compile; returns whatever compiled output the bridge currently holds.
        /// </summary>
        public string GetCompiledScript()
        {
            return _dslBridge.CompiledJavascript;
        }
    }
}
