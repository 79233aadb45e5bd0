namespace CalmeMex.Model.Common.Models {
	/// <summary>
	/// Stored Procedure Result
	/// </summary>
	public class DataInstanceSharingStatusModel {
		public int? DataSetInstanceRoleId { get; set; }
		public int DataSetInstanceId { get; set; }
		public string Status { get; set; }
		public int DataSetInstanceRoleTypeId { get; set; }
		public bool? SharedByCaller { get; set; }
		public int OwnerPartyId { get; set; }
		public int ShareePartyId { get; set; }
		public string ShareeUsername { get; set; }
		public string ShareType { get; set; }
		public int Permissions { get; set; }
		public string DataSetName { get; set; }
		public string EncryptionKey { get; set; }

		public bool HasRsaKeys { get; set; }

		/// <summary>
		/// Returns the key encrypted using the current public rsa key on the Role
		/// or via decryption and rencryption usingthe users asymmetric keys on this role
		/// </summary>
		public string AdminEncryptionKey { get; set; }
		public string ShareePublicRsaKey { get; set; }
		public int KeyStatusId { get; set; }
	}
}
