/*
 * This is the lexer counterpart of the parser listener. The offending symbol arrives as an int and
 * is not used. Position and message are recorded in the same format, and HasErrors is set.
 */
using Antlr4.Runtime;

namespace CalmeMex.DomainSpecificLanguages
{
    public class ExecutionContextTokenErrorListener : IAntlrErrorListener<int>
    {
        private readonly DslExecutionContextBase _executionContext;

        public ExecutionContextTokenErrorListener(DslExecutionContextBase executionContext)
        {
            _executionContext = executionContext;
        }

        public void SyntaxError(IRecognizer recognizer, int offendingSymbol, int line, int charPositionInLine, string msg,
            RecognitionException e)
        {
            var errorMessage = $"Line {line} : {charPositionInLine} {msg}";
            _executionContext.ErrorMessages.Add(errorMessage);
            _executionContext.HasErrors = true;
        }
    }
}
