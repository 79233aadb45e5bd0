using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Bookmarks
{
    public static class DomainMatchingRuleHandler
    {
        /// <summary>
        /// This method will transform a domain rule into the 
        /// corresponding regex mathcing need to evaluate it.
        /// </summary>
        /// <param name="calmeMexDomainMatchingRule"></param>
        /// <returns></returns>
        public static string TransformCalmeMexDomainMatchingRuleToRegex(
            string calmeMexDomainMatchingRule)
        {
            try
            {
                Regex wildCardReplaceRegex = new Regex(@"\\\*");

                calmeMexDomainMatchingRule = Regex.Escape(Regex.Replace(calmeMexDomainMatchingRule, @"\s+", ""));
                calmeMexDomainMatchingRule = wildCardReplaceRegex.Replace(calmeMexDomainMatchingRule, "[^/?#@]*");

                return calmeMexDomainMatchingRule;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// This method returns a collection of regexs that
        /// represents the regex of this semicoloned domain matching rule.
        /// </summary>
        /// <param name="calmeMexDomainMatchingRule"></param>
        /// <returns></returns>
        public static List<string> TransformCalmeMexDomainMatchingRuleToRegexCollection(
            string calmeMexDomainMatchingRule)
        {
            List<string> regexCollection = new List<string>();

            if (string.IsNullOrWhiteSpace(calmeMexDomainMatchingRule))
            {
                return regexCollection;
            }

            string[] splitMatchingRules = calmeMexDomainMatchingRule.Split(';');

            foreach (var splitRule in splitMatchingRules)
            {
                var transformedRule = TransformCalmeMexDomainMatchingRuleToRegex(splitRule);
                if (!string.IsNullOrWhiteSpace(transformedRule))
                {
                    regexCollection.Add(transformedRule);
                }
            }

            return regexCollection;
        }

        /// <summary>
        /// Determines whether a given url fits with the given domain matching
        /// rule.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="domainMatchingRule"></param>
        /// <returns></returns>
        public static bool UrlMatchesDomainMatchingRule(
            string url,
            string domainMatchingRule)
        {
            // The rule stands for the URL's host or a subdomain of it (and what follows), not for text anywhere in the URL
            Regex domainMatchRegex = new Regex(@"^([^:/?#]+://)?([^/?#@]*@)?([^/?#@]*\.)?(" + domainMatchingRule + @")(:\d+)?([/?#]|$)");
            return domainMatchRegex.IsMatch(url);
        }
    }
}
