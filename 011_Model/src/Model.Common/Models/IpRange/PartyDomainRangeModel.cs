/*
 * Links a party to a domain range by id and can carry that range as a
 * DomainAccountListingRuleModel.
 */
using System;
using CalmeMex.Model.Common.Interfaces;

namespace CalmeMex.Model.Common.Models
{
    public class PartyDomainRangeModel 
    {
        public Int32 PartyDomainRangeId { get; set; }
        public Int32 PartyId { get; set; }		
		public Int32 DomainRangeId { get; set; }

		public DomainAccountListingRuleModel DomainRange { get; set; }
	}
}
