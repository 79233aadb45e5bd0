using System;
using System.Collections.Generic;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// Bookmarks has been unlocked in the background process. Notify the Toolbar.
    /// </summary>
    [Serializable]
    public class BookmarksUnlockedArgument
    {
        /// <summary>
        /// Name of the pipe message sent to notify that bookmarks have been unlocked.
        /// </summary>
        public const string PipeMessageName = "BookmarksUnlocked";

        /// <summary>
        /// A list of bookmark data set InstanceIds that will need to be processed.
        /// </summary>
        public List<int> BookmarkDataSetInstanceIds { get; private set; }

        public BookmarksUnlockedArgument(List<int> bookmarkDataSetInstanceIds)
        {
            BookmarkDataSetInstanceIds = bookmarkDataSetInstanceIds;
        }
    }
}
