/*
 * Names an updated data set instance along with the system user identifier and username tied to
 * that update.
 */
namespace CalmeMex.Model.Common.V3Api.DataSetInstance
{
    public class NotifyDataSetInstanceUpdate
    {
        public int DataSetInstanceId { get; set; }
        public string SystemUserIdentifier { get; set; }
        public string Username { get; set; }
    }
}
