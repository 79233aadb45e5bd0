/*
 * Records one secure authentication setup for a system user: its type, new-device-only flag and
 * account configuration id, an RSA key pair, a salt and hash, and serialised extra data.
 */
namespace CalmeMex.Model.Common.Models
{
    public class UserSecureAuthenticationModel
    {
        /// <summary>
        /// Nullable, unlike the other ids, so it can be left unset.
        /// </summary>
        public int? UserSecureAuthenticationId { get; set; }
        public int SystemUserId { get; set; }
        public int UserAuthenticationTypeId { get; set; }
        public bool NewDeviceOnly { get; set; }
        public int AccountAuthenticationConfigurationID { get; set; }

        public string PrivateRsaKey { get; set; }
        public string PublicRsaKey { get; set; }

        public string Salt { get; set; }
        public string Hash { get; set; }

        public string SerializedData { get; set; }
    }
}
