/*
 * Groups data set instances under integer keys for one account and one party.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class DataSetInstanceListModel
    {
        public Dictionary<int, List<DataSetInstanceModel>> GroupedDataSetInstances { get; set; }
        public int AccountId { get; set; }
        public int PartyId { get; set; }
    }
}
