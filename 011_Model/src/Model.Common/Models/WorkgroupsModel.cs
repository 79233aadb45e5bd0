/*
 * Combines lookup inputs (account, party and a flag for account workgroups) with results: an Ok
 * flag, an error message and the workgroup list.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class WorkgroupsModel
    {
        public WorkgroupsModel()
        {
            // Starts empty rather than null.
            Workgroups = new List<WorkgroupModel>();
        }

        public int AccountId { get; set; }
        public int PartyId { get; set; }
        public bool GetAccountWorkgroups { get; set; }
        public bool Ok { get; set; }
        public string ErrorMessage { get; set; }
        public List<WorkgroupModel> Workgroups { get; set; }
    }
}
