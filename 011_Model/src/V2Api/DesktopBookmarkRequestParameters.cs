namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using System.Collections.Generic;
    using DesktopClient;

    #endregion

    /// <summary>
    /// Client: Desktop. Request parameters.
    ///   To be sent with any subsequent call to the API server controller.
    /// </summary>
    public class DesktopBookmarkRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        public List<DesktopBookmark> Bookmarks { get; set; }

        #endregion

        #region Constructors

        public DesktopBookmarkRequestParameters() : base()
        {
            // To avoid null reference exceptions
            Bookmarks = new List<DesktopBookmark>();
        }

        public DesktopBookmarkRequestParameters(LoginResult loginResult) : base(loginResult)
        {
            // To avoid null reference exceptions
            Bookmarks = new List<DesktopBookmark>();
        }

        #endregion
    }
}
