/*
 * Describes a user of a data set instance by ids, username, name and public RSA key, together with
 * that user's role on the instance.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.DataSetSharing
{
    public class DataSetInstanceUserModel
    {
        public int SystemUserId { get; set; }
        public int PartyId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public string PublicRsaKey { get; set; }
        public DataSetInstanceRoleModel DataSetInstanceRole { get; set; }
    }
}
