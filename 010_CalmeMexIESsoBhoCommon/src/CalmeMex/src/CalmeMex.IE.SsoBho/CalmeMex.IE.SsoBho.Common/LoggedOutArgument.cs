using System;

namespace CalmeMex.IE.SsoBho.Common
{
    [Serializable]
    public class LoggedOutArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send logout details.
        /// </summary>
        public const string PipeMessageName = "LoggedOut";
    }
}
