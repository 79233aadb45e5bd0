
namespace CalmeMex.Model.Common.V3Api
{
    /// <summary>
    /// This class represents a generic search request for the API
    /// </summary>
    public class SearchRequestParametersV3T<T>
    {
        /// <summary>
        /// A generic type that contains the search paramaters and queries to be executed.
        /// </summary>
        public T SearchQuery { get; set; }

        /// <summary>
        /// This is the id of the account to execute the search on.
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// This is the id of the user to execute the search on (who will usually be part of the account.
        /// </summary>
        public int PartyId { get; set; }

        /// <summary>
        /// This is the index of the first resultant matching items to return.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// This is the index of the last resultant matching items to return.
        /// </summary>
        public int EndIndex { get; set; }
    }
}
