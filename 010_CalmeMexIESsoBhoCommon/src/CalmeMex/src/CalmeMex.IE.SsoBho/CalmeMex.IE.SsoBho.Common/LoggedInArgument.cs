using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// The user has logged into the web app.
    /// </summary>
    [Serializable]
    public class LoggedInArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send individual or team user login details.
        /// </summary>
        public const string PipeMessageName = "LoggedIn";

        public bool LoggedIn { get; private set; }

        public LoggedInArgument(bool loggedIn)
        {
            LoggedIn = loggedIn;
        }
    }
}
