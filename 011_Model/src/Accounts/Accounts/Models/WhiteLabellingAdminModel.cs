using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// White labelling settings to apply to all accounts
    /// </summary>
    public class WhiteLabellingAdminModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WhiteLabellingAdminModel"/> class.
        /// </summary>
        public WhiteLabellingAdminModel()
        {
            this.WhiteLabelledAccounts = new List<AccountWhiteLabelModel>();
        }

        /// <summary>
        /// Gets the account white labels which are applied to existing accounts
        /// </summary>
        /// <value>
        /// The white labelled accounts.
        /// </value>
        public List<AccountWhiteLabelModel> WhiteLabelledAccounts { get; private set; }
    }
}
