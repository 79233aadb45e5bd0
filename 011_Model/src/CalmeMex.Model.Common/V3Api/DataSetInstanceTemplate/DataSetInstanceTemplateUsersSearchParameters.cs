/*
 * Search filter for one template's users. It adds a template id and the start of a username to the
 * inherited base search parameters.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.DataSetInstanceTemplate
{
    public class DataSetInstanceTemplateUsersSearchParameters : SearchRequestBaseParameters
    {
        public int DataSetInstanceTemplateId { get; set; }
        public string StartOfUsername { get; set; }
    }
}
