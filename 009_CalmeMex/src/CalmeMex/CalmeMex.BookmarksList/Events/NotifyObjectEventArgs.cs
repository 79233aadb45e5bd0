/*
 * Wraps a notification parameters object as event data, readable through NotifyParams once the
 * constructor has set it.
 */
using System;
using CalmeMex.Model.Common.UserMessagingHub;

namespace CalmeMex.BookmarksList.Events
{
    public class NotifyObjectEventArgs : EventArgs
    {
        public NotifyObjectEventArgs(NotifyParameters parameters)
        {
            NotifyParams = parameters;
        }

        public NotifyParameters NotifyParams { get; private set; }
    }
}
