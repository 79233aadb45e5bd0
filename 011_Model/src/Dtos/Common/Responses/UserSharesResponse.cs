/*
 * Search results response holding data set instance models grouped by integer key. Both
 * constructors start the dictionary empty.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Searching;

namespace CalmeMex.Model.Common.V2Api
{
    public class UserSharesResponse : SearchResultsResponse
    {
        public UserSharesResponse()
        {
            GroupedDataSetInstances = new Dictionary<int, List<DataSetInstanceModel>>();
        }

        public UserSharesResponse(DataSetInstanceSearchRequestParameters request)
        {
            GroupedDataSetInstances = new Dictionary<int, List<DataSetInstanceModel>>();
        }

        /// <summary>
        /// The setter is private, so the dictionary created at construction is the one callers
        /// fill.
        /// </summary>
        public Dictionary<int, List<DataSetInstanceModel>> GroupedDataSetInstances { get; private set; }
    }
}
