/*
 * Plain data holder for a user's secure authentication record, with no behavior. It holds the id,
 * salt, hash, token, serialized data, new-device flag, owning system user and account
 * authentication configuration.
 */
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.AccountAuthentication;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserSecureAuthentication3Model
    {
        public int UserSecureAuthenticationId { get; set; }
        public string Salt { get; set; }
        public string Hash { get; set; }
        public string Token { get; set; }
        public string SerializedData { get; set; }
        public bool NewDeviceOnly { get; set; }
        public int SystemUserId { get; set; }
        public AccountAuthenticationConfigurationModel AccountAuthenticationConfiguration { get; set; }
    }
}
