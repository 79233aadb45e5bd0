namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// Bridge to support access to the javascript compiler for 
    /// plugin DSL. This is a special mode of the plugin DSL where
    /// the function calls into the bridge are actually written in 
    /// javascript to be run inside the IE 11 process in-place. 
    /// So no actions are executed, only the output javascript is 
    /// gathered by visiting over the parse tree.
    /// </summary>
    public class PluginDslJavascriptBridge : DslBridgeBase
    {
        public string TargetUrl { get; set; }

        #region "Output parameters"

        /// <summary>
        /// Output Javascript to be ran on the HTML from given URL.
        /// </summary>
        public string CompiledJavascript { get; set; }

        /// <summary>
        /// Controls whether to wrap the generated code with a
        /// call to sandbox.run(...) and use handler variables
        /// from the global functions for use within this context.
        /// </summary>
        public bool CompileWithIESandboxNameSpacing { get; set; }
        #endregion

        public PluginDslJavascriptBridge()
        {
            ExecutionContext = new PluginDslJavascriptCompilationContext(this);
            CompiledJavascript = "";
        }
    }
}
