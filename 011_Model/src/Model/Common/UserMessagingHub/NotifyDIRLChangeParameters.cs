/*
 * Records one data set instance move as its id, its new and previous parent ids, and a system user
 * identifier, with no base class.
 */
namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyDataSetInstanceMovedParameters
    {
        public int DataSetInstanceId { get; set; }
        public int NewParentDataSetInstanceId { get; set; }
        public int PreviousParentDataSetInstanceId { get; set; }
        public string SystemUserIdentifier { get; set; }
    }
}
