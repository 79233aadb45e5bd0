/*
 * Collects ANTLR syntax errors into a shared execution context: each reported error becomes a
 * formatted message on the context's list and marks the context as failed, so callers can inspect
 * the context after parsing.
 */
namespace CalmeMex.DomainSpecificLanguages
{
    using Antlr4.Runtime;
    using Antlr4.Runtime.Misc;

    public class DescriptiveErrorListener : BaseErrorListener
    {
        private readonly DslExecutionContextBase _executionContext;
        public DescriptiveErrorListener(DslExecutionContextBase executionContext)
        {
            this._executionContext = executionContext;
        }

        public override void SyntaxError(IRecognizer recognizer,
                                IToken offendingSymbol,
                                int line, int charPositionInLine,
                                string msg,
                                RecognitionException e)
        {
            var errorMessage = string.Format("Line {0} : {1} {2}", line, charPositionInLine, msg);

            this._executionContext.ErrorMessages.Add(errorMessage);
            // Only ever set to true here, never cleared.
            this._executionContext.HasErrors = true;
        }
    }
}
