/*
 * Event data naming a data set instance and, optionally, its encrypting party; EncryptingPartyId
 * can be null, so handlers must check HasValue before use.
 */
using System;

namespace CalmeMex.BookmarksList.Events
{
    public class DataSetInstanceEventArgs : EventArgs
    {
        public DataSetInstanceEventArgs(int dataSetInstanceId, int? encryptingPartyId)
        {
            DataSetInstanceId = dataSetInstanceId;
            EncryptingPartyId = encryptingPartyId;
        }

        public int DataSetInstanceId { get; private set; }
        public int? EncryptingPartyId { get; private set; }
    }
}
