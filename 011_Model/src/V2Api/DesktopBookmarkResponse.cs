/*
 * Reports bookmark changes as one DesktopBookmarkModifyResult per bookmark, each with its own
 * ApiBaseResponse, next to the overall status inherited from ApiBaseResponse.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using System.Collections.Generic;
    using DesktopClient;

    #endregion

    /// <summary>
    /// Service Response (Authentication)
    /// </summary>
    public class DesktopBookmarkResponse : ApiBaseResponse
    {
        #region Properties

        public List<DesktopBookmarkModifyResult> ModifyResultBookmarks { get; set; }

        #endregion


        public DesktopBookmarkResponse() : base()
        {
            // Both constructors start with an empty list, so results can be added without a null
            // check.
            ModifyResultBookmarks = new List<DesktopBookmarkModifyResult>();
        }

        public DesktopBookmarkResponse(bool defaultToSuccess) : base(defaultToSuccess)
        {
            ModifyResultBookmarks = new List<DesktopBookmarkModifyResult>();
        }
    }

    public class DesktopBookmarkModifyResult
    {
        public DesktopBookmark Bookmark { get; set; }

        public ApiBaseResponse Response { get; set; }

        /// <summary>
        /// When Response has been set to null, a fresh failed response is used, so a missing
        /// response reads as false.
        /// </summary>
        public bool Successful => (Response ?? new ApiBaseResponse(false)).Successful;

        public DesktopBookmarkModifyResult()
        {
            // A parameterless ApiBaseResponse starts with Successful false and ResultStatus -1, so
            // the result counts as failed until a real response replaces it.
            Response = new ApiBaseResponse();
        }
    }
}
