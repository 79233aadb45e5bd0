/*
 * Searches the users of one service, optionally by the start of the username.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Searching
{
    public class ServiceUsersSearchParameters : SearchRequestBaseParameters
    {
        public int ServiceId { get; set; }

        public string StartOfUsername { get; set; }
    }
}
