using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// Send the details to the background process for opening an URL. One of the clients processes will respond with an
    /// "UrlToOpen" and the client process will start navigating to the URL.
    /// </summary>
    [Serializable]
    public class OpenUrlInTabArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send data for opening URLs.
        /// </summary>
        public const string PipeMessageName = "OpenUrlInTab";

        /// <summary>
        /// The BHO ID that the request has been sent from.
        /// </summary>
        public string BhoId { get; private set; }

        /// <summary>
        /// Whether or not this should be opened in the foreground (selected) in browsers that support multiple tabs.
        /// </summary>
        public bool Foreground { get; private set; }

        /// <summary>
        /// The URL to open.
        /// </summary>
        public string Url { get; private set; }

        public OpenUrlInTabArgument(string bhoId, bool foreground, string url)
        {
            BhoId = bhoId;
            Foreground = foreground;
            Url = url;
        }
    }
}
