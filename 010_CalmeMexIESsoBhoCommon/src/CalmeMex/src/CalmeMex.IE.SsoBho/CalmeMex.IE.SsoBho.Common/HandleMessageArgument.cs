using System;

namespace CalmeMex.IE.SsoBho.Common
{
    /// <summary>
    /// A message has been received from the add-in running in a server process - raise the event in client processes.
    /// </summary>
    [Serializable]
    public class HandleMessageArgument
    {
        /// <summary>
        /// Name of the pipe message sent to pass a message on to a BHO.
        /// </summary>
        public const string PipeMessageName = "HandleMessage";

        /// <summary>
        /// The BHO that the message is meant to be directed at.
        /// </summary>
        public string BhoId { get; private set; }
        
        public string Data { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// Gets whether this message should be redirected to the content script as well.
        /// </summary>
        public bool RedirectMessageToContentScript { get; private set; }

        public HandleMessageArgument(string bhoId, string name, string data, bool redirectMessageToContentScript)
        {
            BhoId = bhoId;
            Data = data;
            Name = name;
            RedirectMessageToContentScript = redirectMessageToContentScript;
        }
    }
}
