/*
 * Searches workgroups by name prefix, on top of the base search parameters.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class UserWorkgroupsSearchParameters : SearchRequestBaseParameters
    {
        public string StartOfName { get; set; }
    }
}
