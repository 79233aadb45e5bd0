using System;
using CalmeMex.Model.Common.UserMessagingHub;

namespace CalmeMex.BookmarksList.Events
{
    public class DataSetInstanceSharedEventArgs : EventArgs
    {
        public DataSetInstanceSharedEventArgs(NotifyDataSetInstanceSharedParameters parameters)
        {
            Parameters = parameters;
        }

        public NotifyDataSetInstanceSharedParameters Parameters { get; private set; }
    }
}
