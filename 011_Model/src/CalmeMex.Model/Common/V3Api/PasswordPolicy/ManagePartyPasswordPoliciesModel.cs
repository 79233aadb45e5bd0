using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.PasswordPolicy
{
    /// <summary>
    /// Model to carry a collection of PartyPasswordPolicy's to be applied and removed from each account.
    /// </summary>
    public class ManagePartyPasswordPoliciesModel
    {
        /// <summary>
        /// The collection of users which a password-policy is being added to.
        /// </summary>
        public List<PartyPasswordPolicyModel> UsersToAdd { get; set; }

        /// <summary>
        /// The collection of users which a password-policy is being removed from.
        /// </summary>
        public List<PartyPasswordPolicyModel> UsersToRemove { get; set; }
    }
}
