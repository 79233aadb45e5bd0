/*
 * Wraps the parameters of a data set instance role update notification as event data, exposing
 * them read-only through Parameters after construction.
 */
using System;
using CalmeMex.Model.Common.UserMessagingHub;

namespace CalmeMex.BookmarksList.Events
{
    public class DataSetInstanceSharedEventArgs : EventArgs
    {
        public DataSetInstanceSharedEventArgs(NotifyDataSetInstanceRoleUpdatedParameters parameters)
        {
            Parameters = parameters;
        }

        public NotifyDataSetInstanceRoleUpdatedParameters Parameters { get; private set; }
    }
}
