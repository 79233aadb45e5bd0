/*
 * Describes one request to share a data set instance from one party to another, with a key value,
 * permissions, role type and an optional validity window and temporal availabilities.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
	public class DataSetInstanceSharingCreateMetadata
	{
		public int DataSetInstanceId { get; set; }
		public int SharingPartyId { get; set; }
		public int RecipientPartyId { get; set; }
		public DateTime? ValidFrom { get; set; }
		public DateTime? ValidTo { get; set; }
		public string KeyValue { get; set; }
		public int Permissions { get; set; }
		public int DataSetInstanceRoleTypeId { get; set; }
		public List<TemporalAvailabilityModel> TemporalAvailabilities { get; set; }
	}
}
