/*
 * Records ANTLR parser syntax errors in the execution context and sets HasErrors, which makes
 * CompileScript return false.
 */
using Antlr4.Runtime;

namespace CalmeMex.DomainSpecificLanguages
{
    public class ExecutionContextParserErrorListener : BaseErrorListener
    {
        private readonly DslExecutionContextBase _executionContext;

        public ExecutionContextParserErrorListener(DslExecutionContextBase executionContext)
        {
            _executionContext = executionContext;
        }

        public override void SyntaxError(IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine,
            string msg, RecognitionException e)
        {
            var errorMessage = $"Line {line} : {charPositionInLine} {msg}";
            _executionContext.ErrorMessages.Add(errorMessage);
            _executionContext.HasErrors = true;
        }
    }
}
