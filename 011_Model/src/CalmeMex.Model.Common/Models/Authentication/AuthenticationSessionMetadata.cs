/*
 * Ties an authentication session to the identity provider used and to the account it belongs to.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.Models.Authentication
{
    public class AuthenticationSessionMetadata
    {
        public AuthenticationIdentityProviderModel AuthenticationIdentityProvider { get; set; }
        public int AccountId { get; set; }
    }
}
