/*
 * View model with account and party ids and data set instance models grouped under integer keys.
 * The dictionary starts empty and cannot be replaced.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

public class DataSetInstanceListViewModel
{
    public DataSetInstanceListViewModel()
    {
        GroupedDataSetInstances = new Dictionary<int, List<DataSetInstanceModel>>();
    }

    public Dictionary<int, List<DataSetInstanceModel>> GroupedDataSetInstances { get; private set; }
    public int AccountId { get; set; }
    public int PartyId { get; set; }
}
