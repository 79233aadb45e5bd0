/*
 * Paged search response whose results are PersonModel entries. Both constructors start Users as an
 * empty list, and the parameters overload also copies the account, party and index window from the
 * request.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using System.Collections.Generic;
    using Models;

    #endregion

    /// <summary>
    /// Service Response (Authentication)
    /// </summary>
    public class UserSearchResponse : SearchResultsResponse
    {
        #region Properties

        public List<PersonModel> Users { get; set; }

        #endregion

        #region Constructors

        public UserSearchResponse() : base()
        {
            Users = new List<PersonModel>();
        }

        public UserSearchResponse(SearchRequestBaseParameters parameters) : base (parameters)
        {
            Users = new List<PersonModel>();
        }

        #endregion
    }
}
