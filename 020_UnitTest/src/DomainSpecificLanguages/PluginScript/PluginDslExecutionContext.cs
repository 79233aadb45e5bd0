using Antlr4.Runtime.Tree;
using CalmeMex.Logging;
using System;
using System.Windows.Forms;

namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// Used to structure the execution context for the plugin DSL,
    /// this just extends the standard execution context obtain the 
    /// script text, prepare the parse tree and walk the tree executing
    /// the method call nodes and calling the appropriate handlers in 
    /// the given plugin bridge.
    /// </summary>
    public class PluginDslExecutionContext : DslExecutionContextBase
    {
        /// <summary>
        /// URL of the active block being SSO processed.
        /// </summary>
        public string ActiveUrl
        {
            get
            {
                return (DslBridge as PluginDslBridge).TargetUrl;
            }
        }

        public PluginDslExecutionContext(PluginDslBridge pluginBridge) : base(pluginBridge)
        {
            ErrorOption = OnErrorOption.Terminate;
        }

        /// <summary>
        /// Oerrides default runtime error handling to create plugin-specific error details.
        /// </summary>
        public override void HandleRuntimeError(string errorMessage)
        {
            LastError = new PluginDslRuntimeErrorDetails(ExecutingRule, errorMessage, ActiveUrl);

            FormattedErrorMessage = 
                string.Format("There has been an error running the SSO script.\r\n\r\n" +
                              "The error details are:\r\n\r\n" +
                              "{0}",
                              LastError.FormattedTechnicalMessage);

            if (InformUserOnError)
            {
                var caption = "SSO Plugin Script Error";
                MessageBox.Show(FormattedErrorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (ErrorOption == OnErrorOption.Terminate)
            {
                Terminated = true;

                throw new RuntimeTerminationException("Terminal error running script, see TerminatingError for details.", LastError);
            }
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
            }
            catch (Exception ex)
            {
                HasErrors = true;
                ErrorMessages.Add(ex.Message);                
            }
        }

        protected override void RunScript()
        {
            try
            {
                var scriptParser = PrepareParser();

                var parseTree = scriptParser.script();

                if (HasErrors)
                {
                    return;
                }

                var visitor = new PluginDslScriptVisitor(this, DslBridge as PluginDslBridge);
                visitor.Visit(parseTree);
            }
            catch (RuntimeTerminationException)
            {
                // Terminal errors already handled in HandleRuntimeError(). 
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
