/*
 * Narrows a user search within one data set instance by username or name prefix, on top of the
 * base search parameters.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class DataSetInstanceUsersSearchParameters : SearchRequestBaseParameters
    {
        public int DataSetInstanceId { get; set; }
        public string StartOfUsername { get; set; }
        public string StartOfName { get; set; }
    }
}
