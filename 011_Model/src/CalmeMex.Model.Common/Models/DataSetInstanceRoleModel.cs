using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models {
	/// <summary>
	/// models Data_Set_Instance_Role and provides its static Copy Constructor
	/// </summary>
	public class DataSetInstanceRoleModel {
		/// <summary>
		/// Leaves TemporalAvailabilities null and every other member at its default value.
		/// </summary>
		public DataSetInstanceRoleModel() {
		}

		/// <summary>
		/// This object not designed to be mutated by anyone other than the service layer therefore most concrete class members are for read only purposes
		/// </summary>
		/// <param name="from">the model to create from</param>
		public DataSetInstanceRoleModel(DataSetInstanceRoleModel from) {
			// from must not be null; its members are read with no guard.
			DataSetInstanceRoleId = from.DataSetInstanceRoleId;
			StartDate = from.StartDate;
			EndDate = from.EndDate;
			EncryptionKey = from.EncryptionKey;
			Permissions = from.Permissions;
			DataSetInstanceId = from.DataSetInstanceId;
			FromPartyId = from.FromPartyId;
			ToPartyId = from.ToPartyId;
			DataSetInstanceRoleTypeId = from.DataSetInstanceRoleTypeId;
			UserSecureAuthenticationId = from.UserSecureAuthenticationId;
			KeyStatusId = from.KeyStatusId;
			ToPartyName = from.ToPartyName;
			DataSetInstanceRoleName = from.DataSetInstanceRoleName;
			ToPartyTypeId = from.ToPartyTypeId;
			DataSetId = from.DataSetId;
			FromPartyExternalIdentifier = from.FromPartyExternalIdentifier;
			ToPartyExternalIdentifier = from.ToPartyExternalIdentifier;
			IsDirect = from.IsDirect;
			DataSetName = from.DataSetName;
			// Copied as a stored flag, never recomputed from the copied TemporalAvailabilities.
			LockedByTemporalAvailabilities = from.LockedByTemporalAvailabilities;
			// The policy object is the same instance as the source's, so changes made through
			// either copy show in both.
			AccountAppAccessPolicy = from.AccountAppAccessPolicy;
			AccountAppAccessPolicyId = from.AccountAppAccessPolicyId;

			// A null list stays null rather than becoming empty. Each entry goes through the
			// TemporalAvailabilityModel copy constructor, so the new list holds new objects, not
			// the source's.
			if (from.TemporalAvailabilities != null) {
				TemporalAvailabilities = new List<TemporalAvailabilityModel>();
				foreach (var tam in from.TemporalAvailabilities) {
					TemporalAvailabilities.Add(new TemporalAvailabilityModel(tam));
				}
			}
		}

		public int DataSetInstanceRoleId { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		public string EncryptionKey { get; set; }
		public int Permissions { get; set; }
		public int DataSetInstanceId { get; set; }
		public int FromPartyId { get; set; }
		public string FromPartyExternalIdentifier { get; set; }
		public int ToPartyId { get; set; }
		public string ToPartyExternalIdentifier { get; set; }
		public int DataSetInstanceRoleTypeId { get; set; }
		public bool IsDirect { get; set; }
		public int? UserSecureAuthenticationId { get; set; }
		public string DataSetName { get; set; }
		/// <summary>
		/// Related to the EncryptionKey and allows for value sharing without SecureAuthentication via the use of Asymmetric encryption
		/// If KeyStatusId is 1 then ensure a call to GetDecryptedEncryptionKeyUsingMyAsymmetricKey has been made before using the EncryptionKey value
		/// </summary>
		public int KeyStatusId { get; set; }
		public string ToPartyName { get; set; }
		public string DataSetInstanceRoleName { get; set; }
		public int ToPartyTypeId { get; set; }
		public int DataSetId { get; set; }

		public bool LockedByTemporalAvailabilities { get; set; }
		public List<TemporalAvailabilityModel> TemporalAvailabilities { get; set; }

		public AccountAppAccessPolicyModel AccountAppAccessPolicy { get; set; }
		public int? AccountAppAccessPolicyId { get; set; }
	}
}
