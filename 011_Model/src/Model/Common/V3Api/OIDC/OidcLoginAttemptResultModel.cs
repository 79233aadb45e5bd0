using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Holds the outcome of a login attempt: an id, email, error text, account id, identity
    /// provider model and IP address, all settable.
    /// </summary>
    public class OidcLoginAttemptResultModel
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Error { get; set; }
        public int AccountId { get; set; }
        public AuthenticationIdentityProviderModel AuthenticationIdentityProvider { get; set; }
        public string IpAddress { get; set; }
    }
}
