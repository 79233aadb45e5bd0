/*
 * Adds a data set instance template id to the inherited UserMessagingHubParameters.
 */
namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyDataSetInstanceTemplateChangeParameters : UserMessagingHubParameters
    {
        public int DataSetInstanceTemplateId { get; set; }
    }
}
