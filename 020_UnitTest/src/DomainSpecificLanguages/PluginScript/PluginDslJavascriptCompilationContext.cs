using Antlr4.Runtime.Tree;
using CalmeMex.Logging;
using System;

namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// Used to structure the execution context for the plugin compilation into 
    /// javascript when using the javascript bridge.
    /// This just extends the standard execution context obtain the script text,
    /// prepare the parse tree and walk the tree visiting the method call nodes
    /// and calling the appropriate handlers in the given plugin bridge.
    /// </summary>
    public class PluginDslJavascriptCompilationContext : DslExecutionContextBase
    {
        public string ActiveUrl
        {
            get
            {
                return (DslBridge as PluginDslJavascriptBridge).TargetUrl;
            }
        }

        public PluginDslJavascriptCompilationContext(PluginDslJavascriptBridge pluginBridge) : base(pluginBridge)
        {
            ErrorOption = OnErrorOption.Terminate;
        }

        protected override void RunScript()
        {
            throw new NotImplementedException("Not relevant to Javascript compilation.");
        }

        private PluginScriptParser PrepareParser()
        {
            var inputStream = new Antlr4.Runtime.AntlrInputStream(ScriptText);
            var lexer = new PluginScriptLexer(inputStream);
            var tokenStream = new Antlr4.Runtime.CommonTokenStream(lexer);

            var scriptParser = new PluginScriptParser(tokenStream);

            scriptParser.RemoveErrorListeners();
            scriptParser.AddErrorListener(new ExecutionContextParserErrorListener(this));
            return scriptParser;
        }

        protected override void DoScriptCompilation()
        {
            try
            {
                var scriptParser = PrepareParser();

                var parseTree = scriptParser.script();

                if (HasErrors)
                {
                    return;
                }

                var visitor = new PluginDslJavascriptVisitor(DslBridge as PluginDslJavascriptBridge);
                visitor.Visit(parseTree);
            }
            catch (Exception ex)
            {
                HasErrors = true;
                ErrorMessages.Add(ex.Message);
            }
        }

        protected override void OnTermination()
        {
        }
    }
}
