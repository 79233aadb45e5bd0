/*
 * Typed version of the paged search response that holds its results in Items. The parameters
 * constructor copies the account, party and index window from the request. Neither constructor
 * creates Items, so it is null until assigned.
 */
namespace CalmeMex.Model.Common.V2Api
{
    using System.Collections.Generic;

    public class SearchResultsResponseV3T<T> : ApiBaseResponse
    {
        public int AccountId { get; set; }

        public int PartyId { get; set; }

        public bool Complete { get; set; }

        public int ReturnedResultCount { get; set; }

        public int TotalAvailableResultCount { get; set; }

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        public SearchResultsResponseV3T()
        {
        }

        public List<T> Items { get; set; }

        public SearchResultsResponseV3T(SearchRequestBaseParameters parameters)
        {
            AccountId = parameters.AccountId;
            PartyId = parameters.PartyId;
            StartIndex = parameters.StartIndex;
            EndIndex = parameters.EndIndex;
        }

    }
}
