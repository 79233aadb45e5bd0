namespace CalmeMex.Model.Common.Bookmarks
{
    public class WebBookmarkModel : BookmarkModel, IWebBookmarkModel
    {
        // 'SaveForm' is the original definition of this but it's now used to indicate whether or not the user skipped
        // the 'autosubmit' function that's built in to form bookmarks.
        public bool SkipAutoSubmit { get; set; }

        /// <summary>
        /// Whether or not to auto submit (i.e. type in user and pass and then press Enter) for 'form' bookmarks.
        /// </summary>
        public bool AutoSubmit { get; set; }

        public string PreviousPassword { get; set; }

        public string Tags { get; set; }

        public string URL { get; set; }

        /// <summary>
        /// Contructor for a web bookmark.
        /// </summary>
        public WebBookmarkModel()
        {
            this.DataSetId = 99;
        }
    }
}
