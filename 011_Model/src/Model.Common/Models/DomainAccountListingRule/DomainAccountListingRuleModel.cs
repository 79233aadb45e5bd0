/*
 * Describes one domain rule for an account: rule type, domain id and name, active flag, creation
 * time, optional template id, and purged data set instance ids, which stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class DomainAccountListingRuleModel
	{
		public int DomainAccountListingRuleId { get; set; }
		public int AccountId { get; set; }
		public int DomainRuleTypeId { get; set; }
		public int DomainId { get; set; }
		public string DomainName { get; set; }
		public bool IsActive { get; set; }
		public DateTime CreatedOn { get; set; }
		public List<int> PurgedDataSetInstanceIds { get; set; }
        public int? DataSetInstanceTemplateId { get; set; }
	}
}
