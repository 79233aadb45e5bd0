namespace CalmeMex.Model.Common.V2Api
{
    public class SearchRequestBaseParameters : RequestMessageBaseParameters
    {
        #region Properties

        public int AccountId { get; set; }

        public int PartyId { get; set; }

        /// <summary>
        /// Number (Zero Index). Define the first record index in the resultset to return.
        /// Allows the client to retrieve a chunk of the results at a time.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Number (Zero Index). Define the final record index in the resultset to return.
        /// Allows the client to retrieve a chunk of the results at a time.
        /// </summary>
        public int EndIndex { get; set; }

        /// <summary>
        /// Get only users / members whose username starts with this letter
        /// </summary>
        public string FirstCharacter { get; set; }

        public bool EnabledItemsOnly{ get; set; }

        public bool OrderByDescending { get; set; }

        /// <summary>
        /// The FieldName will be mapped to the underlying SQL column name inside the controller
        /// </summary>
        public string OrderByFieldName { get; set; }
        #endregion

        #region Methods

        #endregion
    }
}
