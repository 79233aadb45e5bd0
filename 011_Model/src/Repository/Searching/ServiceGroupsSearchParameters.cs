/*
 * Searches the groups of one service, optionally by the start of the group name.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class ServiceGroupsSearchParameters : SearchRequestBaseParameters
    {
        public int ServiceId { get; set; }

        public string StartOfName { get; set; }
    }
}
