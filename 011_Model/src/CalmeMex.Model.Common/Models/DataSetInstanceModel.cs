using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models {
	public class DataSetInstanceModel {
		public DataSetInstanceModel()
		{
			DataSetInstanceElements = new List<DataElementInstanceModel>();
		}

		public int DataSetId { get; set; }
		public int AccountId { get; set; }
		public string DataSetName { get; set; }

		public int DataSetRoleId { get; set; }
		public int DataSetInstanceId { get; set; }
		public int DataSetTypeId { get; set; }
		public string EncryptionKey { get; set; }
		public int PartyId { get; set; }

		/// <summary>
		/// Whether the dataset has access rights shared with another user
		/// </summary>
		public bool IsShared { get; set; }

		public int KeyStatusId { get; set; }

		public List<DataElementInstanceModel> DataSetInstanceElements { get; set; }

		/// <summary>
		/// Defines whether this is the 'user0' role. If it is then the user is the 'owner' of the data and cannot revoke this
		/// other roles are tied to (sometimes) the status of the user0 role.
		/// </summary>
		public bool IsOwned { get; set; }


		/// <summary>
		/// No one in the view cares about individual rights bits, nor should they
		/// </summary>
		public int PermissionValue { get; set; }

		public int? UserSecureAuthenticationId { get; set; }

		/// <summary>
		/// Set's the owning party id from the role that governed access to this data
		/// </summary>
		public int OwningPartyId { get; set; }
		/// <summary>
		/// the id of the party asking for the instance / who was on the role
		/// </summary>
		public int CallingPartyId { get; set; }

		public string OwningPartyUsername { get; set; }

		/// <summary>
		/// Sets how a user arrived at a data set instance e.g. was this directly shared with them or in a workgroup
		/// </summary>
		public string AccessedVia { get; set; }

		public int DataSetInstanceStatusId { get; set; }

		public string BackgroundColour { get; set; }

		public bool Disabled { get; set; }
		public DateTime? DisabledOn { get; set; }

		public bool LockedByTemporalAvailabilities { get; set; }
		public List<TemporalAvailabilityModel> TemporalAvailabilities { get; set; }
	}
}
