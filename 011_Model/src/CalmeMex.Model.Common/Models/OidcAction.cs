/*
 * Describes the action, comment and error type to use for an OIDC response, with value equality
 * over those three fields.
 */
using CalmeMex.Model.Common.Enumerations;

namespace CalmeMex.Model.Common.Models
{
    public class OidcInternalAction
    {
        public string ResponseComment { get; set; }

        public OidcResponseAction ResponseAction { get; set; }

        public string ErrorType { get; set; }


        /// <summary>
        /// Equal only to another OidcInternalAction whose comment, action and error type all match.
        /// The strings compare by value, and null on both sides counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as OidcInternalAction;

            return o != null &&
                ResponseComment == o.ResponseComment &&
                ResponseAction == o.ResponseAction &&
                ErrorType == o.ErrorType;
        }
    }
}
