/*
 * Searches the parties assigned to one password policy, optionally narrowed by the start of the
 * username.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    /// <summary>
    /// Search for Individual elements
    /// </summary>
    public class PartyPasswordPoliciesSearchParameters : SearchRequestBaseParameters
    {
        public int PasswordPolicyId { get; set; }

        public string StartOfUsername { get; set; }
    }
}
