/*
 * Carries changes to an existing share role: a key value, permissions, temporal availabilities and
 * an app access policy.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class DataSetInstanceSharingUpdateMetadata
	{
		public int DataSetInstanceRoleId { get; set; }
		
		public string KeyValue { get; set; }
		public int Permissions { get; set; }

		public List<TemporalAvailabilityModel> TemporalAvailabilities { get; set; }

		public AccountAppAccessPolicyModel AccountAppAccessPolicy { get; set; }
	}
}
