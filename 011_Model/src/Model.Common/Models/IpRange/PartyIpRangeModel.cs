/*
 * Links a party, with its username, to an IP range by id, and can carry the IpRangeModel itself.
 */
using System;
using CalmeMex.Model.Common.Interfaces;

namespace CalmeMex.Model.Common.Models
{
    // Maps to table PartyIpRange
    public class PartyIpRangeModel 
    {
        public Int32 PartyIpRangeId { get; set; }
        public Int32 PartyId { get; set; }		
		public Int32 IpRangeId { get; set; }

        public String Username { get; set; }

        public IpRangeModel IpRange { get; set; }
	}
}
