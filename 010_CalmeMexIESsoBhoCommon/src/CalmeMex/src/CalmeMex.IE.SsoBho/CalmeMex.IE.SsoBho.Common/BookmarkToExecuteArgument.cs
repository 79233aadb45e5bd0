using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// Run a bookmark based on the authority, authenticating if needs be.
    /// </summary>
    [Serializable]
    public class BookmarkToExecuteArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to execute a bookmark.
        /// </summary>
        public const string PipeMessageName = "BookmarkToExecute";

        /// <summary>
        /// Authority / Domains to execute for.
        /// </summary>
        public string Authority { get; private set; }

        /// <summary>
        /// The BHO ID this has come from.
        /// </summary>
        public string BhoId { get; private set; }

        public BookmarkToExecuteArgument(string authority, string bhoId)
        {
            Authority = authority;
            BhoId = bhoId;
        }
    }
}
