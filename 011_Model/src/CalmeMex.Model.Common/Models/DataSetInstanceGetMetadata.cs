/*
 * Carries the data set instance id and party id together as one request record.
 */
namespace CalmeMex.Model.Common.Models
{
	public class DataSetInstanceGetMetadata
	{
		public int DataSetInstanceId { get; set; }
		public int PartyId { get; set; }
	}
}
