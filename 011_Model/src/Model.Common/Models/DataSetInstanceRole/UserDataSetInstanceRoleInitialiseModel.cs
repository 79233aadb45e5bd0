/*
 * Carries role, data set instance, data set and encrypting party ids with a public RSA key and an
 * admin role model for initialising a user's role.
 */
namespace CalmeMex.Model.Common.Models
{
    public class UserDataSetInstanceRoleInitialiseModel
    {
        public int DataSetInstanceRoleId { get; set; }
        public int DataSetInstanceId { get; set; }
        public int EncryptingPartyId { get; set; }
        public int DataSetId { get; set; }
        public string PublicRsaKey { get; set; }
        public DataSetInstanceRoleModel AdminDataSetInstanceRole { get; set; }
    }
}
