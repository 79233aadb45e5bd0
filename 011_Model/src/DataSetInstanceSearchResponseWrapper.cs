/*
 * A search response that, beyond the base wrapper's contents, holds data set instance models
 * grouped under integer keys. Both constructors create the dictionary empty.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Searching;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Searching
{
    public class DataSetInstanceSearchResponseWrapper : SearchResponseWrapper
    {
        public DataSetInstanceSearchResponseWrapper()
        {
            GroupedDataSetInstances = new Dictionary<int, List<DataSetInstanceModel>>();
        }

        public DataSetInstanceSearchResponseWrapper(DataSetInstanceSearchRequestParameters parameters)
            : base(parameters)
        {
            GroupedDataSetInstances = new Dictionary<int, List<DataSetInstanceModel>>();
        }

        /// <summary>
        /// The setter is private, so callers fill the existing dictionary rather than replace it.
        /// </summary>
        public Dictionary<int, List<DataSetInstanceModel>> GroupedDataSetInstances { get; private set; }
    }
}
