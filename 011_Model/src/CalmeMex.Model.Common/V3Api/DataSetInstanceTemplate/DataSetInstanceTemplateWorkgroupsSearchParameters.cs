/*
 * Search filter for one template's workgroups. It adds a template id and the start of a name to
 * the inherited base search parameters.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.DataSetInstanceTemplate
{
    public class DataSetInstanceTemplateWorkgroupsSearchParameters : SearchRequestBaseParameters
    {
        public int DataSetInstanceTemplateId { get; set; }
        public string StartOfName { get; set; }
    }
}
