/*
 * Captures a runtime error message together with the rule that was executing and that rule's start
 * position.
 */
using Antlr4.Runtime;

namespace CalmeMex.DomainSpecificLanguages
{
    public class RuntimeErrorDetails
    {
        public string ErrorMessage { get; set; }

        public ParserRuleContext ErroredRule { get; set; }

        public int LineNumber { get; set; }

        public int ColumnNumber { get; set; }

        /// <summary>
        /// Produces three lines: the error, then "At" with line and col, then the rule's source
        /// text, each separated by tabs.
        /// </summary>
        public virtual string FormattedTechnicalMessage => "Error:\t" + ErrorMessage + "\r\n" + string.Format("At:\tline {0}, col {1}\r\n", LineNumber, ColumnNumber) + "\t" + ErroredRule.GetText(); 

        public RuntimeErrorDetails()
        {
        }

        public RuntimeErrorDetails(ParserRuleContext executingRule, string errorMessage)
        {
            ErroredRule = executingRule;
            ErrorMessage = errorMessage;
            LineNumber = ErroredRule.Start.Line;
            ColumnNumber = ErroredRule.Start.StartIndex;
        }
    }
}
