namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives



    #endregion

    public class AccountWhitelabelParameters : RequestMessageBaseParameters
    {
        #region Properties

        /// <summary>
        /// The account for which to get one or more account details.
        /// </summary>
        public int AccountId { get; set; }

        #endregion
    }
}
