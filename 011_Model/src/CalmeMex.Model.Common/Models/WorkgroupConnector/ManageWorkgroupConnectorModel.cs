/*
 * Batches connector changes for one workgroup into separate lists to add, update and delete. Any
 * of the lists may be null, since none is initialised.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models.WorkgroupConnector
{
    public class ManageWorkgroupConnectorModel
    {
        public int WorkgroupId { get; set; }

        public List<WorkgroupConnectorModel> ConnectorsToAdd { get; set; }
        public List<WorkgroupConnectorModel> ConnectorsToUpdate { get; set; }
        public List<WorkgroupConnectorModel> ConnectorsToDelete { get; set; }
    }
}
