/*
 * Requests data set instances by a list of ids, with an optional party of interest and a mode
 * saying whether fetching goes by instances or by party.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api
{
    public class DataSetInstanceRequestPayload
    {
        public List<int> DataSetInstanceIdsToFetch { get; set; }
        public int? PartyIdOfInterest { get; set; }
        public FetchBookmarkBy FetchBy { get; set; }

        public DataSetInstanceRequestPayload()
        {
            this.DataSetInstanceIdsToFetch = new List<int>();
            // A new payload fetches by Party unless FetchBy is changed, even when ids are added to
            // DataSetInstanceIdsToFetch.
            this.FetchBy = FetchBookmarkBy.Party;
        }
    }

    public enum FetchBookmarkBy
    { 
        DataSetInstances = 0,
        Party = 1
    }
}
