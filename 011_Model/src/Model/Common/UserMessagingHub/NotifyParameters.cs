using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyParameters
    {
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// Delay the dispatch of the notification in milliseconds.
        /// </summary>
        public int Delay { get; set; }
    }
}
