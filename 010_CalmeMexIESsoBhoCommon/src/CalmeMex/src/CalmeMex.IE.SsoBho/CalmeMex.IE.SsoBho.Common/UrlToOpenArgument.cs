using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// A request has been received to open an URL (for a team user in most cases). The Toolbar will need to start
    /// navigating to it.
    /// </summary>
    [Serializable]
    public class UrlToOpenArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send to calling clients for opening URLs.
        /// </summary>
        public const string PipeMessageName = "UrlToOpen";

        /// <summary>
        /// Whether or not this should be opened in the foreground (selected) in browsers that support multiple tabs.
        /// </summary>
        public bool Foreground { get; private set; }

        /// <summary>
        /// The URL to open.
        /// </summary>
        public string Url { get; private set; }

        public UrlToOpenArgument(bool foreground, string url)
        {
            Foreground = foreground;
            Url = url;
        }
    }
}
