/*
 * Holds optional account user search filters alongside the inherited search request fields.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Models.Account
{
    public class AccountUserParameters : SearchRequestBaseParameters
    {

        public string UserName { get; set; }

        /// <summary>
        /// Nullable, so each id filter can be left unset.
        /// </summary>
        public int? AccountId { get; set; }

        public int? PartyId { get; set; }
        
        public int? SystemUserStatusId { get; set; }

        public int? AccountDirectoryId { get; set; }
    }
}
