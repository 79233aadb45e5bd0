namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives



    #endregion

    /// <summary>
    /// Client: Desktop. Request parameters.
    ///   To be sent with any subsequent call to the API server controller for active directory.
    /// </summary>
    public class SimpleAdRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        public int AccountDirectoryId { get; set; }
        #endregion
    }
}
