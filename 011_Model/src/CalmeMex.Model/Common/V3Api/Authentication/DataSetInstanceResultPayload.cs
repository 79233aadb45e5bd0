/*
 * Returns a list of data set instance models; the constructor starts the list empty, so callers
 * can add to it without checking for null.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api
{
    public class DataSetInstanceResultPayload
    {
        public List<DataSetInstanceModel> DataSetInstances { get; set; }

        public DataSetInstanceResultPayload()
        {
            this.DataSetInstances = new List<DataSetInstanceModel>();
        }
    }
}
