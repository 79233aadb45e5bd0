/*
 * Holds data set instances grouped into lists under integer keys.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class DataSetInstanceListView3Model
    {
        public Dictionary<Int32, List<DataSetInstance3Model>> GroupedDataSetInstances { get; set; }
    }
}
