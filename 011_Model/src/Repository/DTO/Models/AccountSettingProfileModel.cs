/*
 * Holds one named account setting profile and its list of account settings. The profile can be the
 * account default and can be tied to a workgroup by party id and name.
 */
using CalmeMex.Model.Common.Models.Account;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class AccountSettingProfileModel 
	{
		public int AccountSettingProfileId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public bool IsDefaultAccountSettingProfile { get; set; }
		public int? WorkgroupPartyId { get; set; }
		public string WorkgroupPartyName { get; set; }

		public List<AccountSettingModel> AccountSettings { get; set; }
        
    } 
} // end of namespace: CalmeMex.Model.Common.Models
