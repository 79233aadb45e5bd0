/*
 * Identifies a data set instance and the from and to parties of a share.
 */
namespace CalmeMex.Model.Common.Models
{
	public class DataSetInstanceSharingDeletionMetadata
	{
		public int DataSetInstanceId { get; set; }
		public int FromPartyId { get; set; }
		public int ToPartyId { get; set; }
	}
}
