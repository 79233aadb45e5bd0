/*
 * Paged search response that adds account, party, a completion flag, returned and total counts,
 * and the index window to the ApiBaseResponse status. The parameters constructor copies the
 * account, party and start and end indexes from the request. The counts and Complete stay at their
 * defaults until set.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    #endregion

    /// <summary>
    /// Service Response (Authentication)
    /// </summary>
    public class SearchResultsResponse : ApiBaseResponse
    {
        #region Properties

        public int AccountId { get; set; }

        public int PartyId { get; set; }

        public bool Complete { get; set; }

        public int ReturnedResultCount { get; set; }

        public int TotalAvailableResultCount { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        #endregion

        #region Constructors

        public SearchResultsResponse()
        {
        }

        public SearchResultsResponse(SearchRequestBaseParameters parameters)
        {
            AccountId = parameters.AccountId;
            PartyId = parameters.PartyId;
            StartIndex = parameters.StartIndex;
            EndIndex = parameters.EndIndex;
        }

        #endregion
    }
}
