/*
 * Event data carrying one data set instance template identifier, which only the constructor can
 * set.
 */
using System;

namespace CalmeMex.BookmarksList.Events
{
    public class DataSetInstanceTemplateEventArgs : EventArgs
    {
        public DataSetInstanceTemplateEventArgs(int dataSetInstanceTemplateId)
        {
            DataSetInstanceTemplateId = dataSetInstanceTemplateId;
        }

        public int DataSetInstanceTemplateId { get; private set; }
    }
}
