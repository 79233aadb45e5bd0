/*
 * Searches the users of one IP range, optionally narrowed by the start of the username.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class IpRangeUsersSearchParameters : SearchRequestBaseParameters
    {
        public int IpRangeId { get; set; }

        public string StartOfUsername { get; set; }
    }
}
