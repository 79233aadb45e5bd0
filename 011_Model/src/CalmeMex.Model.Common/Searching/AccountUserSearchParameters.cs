using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{

    /// <summary>
    /// Class to hold the parameters used when searching for Accounts
    /// </summary>
    public class AccountUserSearchParameters : SearchRequestBaseParameters
    {

        /// <summary>
        /// Starting characters of username to search
        /// </summary>
        public string StartOfUsername { get; set; }
        /// <summary>
        /// Full username to search
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// AccountId of user/party
        /// </summary>
        public int? AccountId { get; set; }

        public int? PartyId { get; set; }

        public int? SystemUserStatusId { get; set; }

        public int? AccountDirectoryId { get; set; }

    }

}
