/*
 * Groups data set instance, data set instance role and party ids in one model.
 */
namespace CalmeMex.Model.Common.Models
{
    public class DataSetPermanentlyDeleteModel
    {
        public int DataSetInstanceId { get; set; }
        public int DataSetInstanceRoleId { get; set; }
        public int PartyId { get; set; }
    }
}
