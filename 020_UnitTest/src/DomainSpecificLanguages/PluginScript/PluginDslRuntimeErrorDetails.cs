using Antlr4.Runtime;

namespace CalmeMex.DomainSpecificLanguages.PluginScript
{
    /// <summary>
    /// This just makes a plugin-specific version of the standard 
    /// RuntimeErrorDetails to capture the active SSO process URL.
    /// </summary>
    public class PluginDslRuntimeErrorDetails : RuntimeErrorDetails
    {
        public string ActiveUrl { get; set; }

        public override string FormattedTechnicalMessage
        {
            get
            {
                return base.FormattedTechnicalMessage + 
                    string.Format("\r\nURL:\t{0}", ActiveUrl);
            }
        }

        public PluginDslRuntimeErrorDetails(ParserRuleContext executingRule, string errorMessage, string activeUrl) 
                        : base(executingRule, errorMessage)
        {
            ActiveUrl = activeUrl;
        }
    }
}
