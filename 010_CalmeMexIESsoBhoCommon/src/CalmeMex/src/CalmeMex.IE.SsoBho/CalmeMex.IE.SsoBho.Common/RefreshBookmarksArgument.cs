using System;

namespace CalmeMex.IE.SsoBho.Common
{
    [Serializable]
    public class RefreshBookmarksArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send refresh/reload bookmarks.
        /// </summary>
        public const string PipeMessageName = "RefreshBookmarks";
    }
}
