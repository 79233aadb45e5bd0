/*
 * Event data holding a single data set instance role identifier, assigned once through the
 * constructor.
 */
using System;

namespace CalmeMex.BookmarksList.Events
{
    public class DataSetInstanceRoleEventArgs : EventArgs
    {
        public DataSetInstanceRoleEventArgs(int dataSetInstanceRoleId)
        {
            DataSetInstanceRoleId = dataSetInstanceRoleId;
        }

        public int DataSetInstanceRoleId { get; private set; }
    }
}
