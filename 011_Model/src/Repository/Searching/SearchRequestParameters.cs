/*
 * Base search request: it names the account and party and gives a start and end index.
 * SearchResponseWrapper echoes those values back, with counts and a completion flag for the caller
 * to set.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class SearchRequestParameters : RequestMessageBaseParameters
    {
        public int AccountId { get; set; }

        public int PartyId { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }
    }

    public class SearchResponseWrapper
    {

        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public bool Complete { get; set; }
        public int ReturnedResultCount { get; set; }
        public int TotalAvailableResultCount { get; set; }
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public SearchResponseWrapper()
        {

        }
        /// <summary>
        /// Copies the account, party and index range from the request. Complete and both counts
        /// stay false and zero until the caller sets them. A null request throws.
        /// </summary>
        public SearchResponseWrapper(SearchRequestParameters parameters)
        {
            AccountId = parameters.AccountId;
            PartyId = parameters.PartyId;
            StartIndex = parameters.StartIndex;
            EndIndex = parameters.EndIndex;
        }
    }
}
