namespace CalmeMex.Model.Common.Models
{
	public class DataSetInstanceFinaliseMetadata
	{
		/// <summary>
		/// the DSI
		/// </summary>
		public int DataSetInstanceId { get; set; }

		/// <summary>
		/// the new DSIR
		/// </summary>
		public int DataSetInstanceRoleId { get; set; }

		public int FromDataSetInstanceRoleId { get; set; }

		public string KeyValue { get; set; }
		public int Permissions { get; set; }

		/// <summary>
		/// the recipient party for the DSIR
		/// </summary>
		public int RecipientPartyId { get; set; }

		/// <summary>
		/// the party creating this new DSIR
		/// </summary>
		public int SharingPartyId { get; set; }
	}
}
