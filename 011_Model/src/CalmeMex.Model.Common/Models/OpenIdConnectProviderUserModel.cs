/*
 * Links a party to an OIDC provider as one user. It holds an optional access policy, both as an id
 * and as the loaded object, along with a subject override, a username and the tokens issued to it.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class OpenIdConnectProviderUserModel
    {
        public int OpenIdConnectProviderUserId { get; set; }

        public int PartyId { get; set; }

        public int? AccountAppAccessPolicyId { get; set; }

        public AccountAppAccessPolicyModel AccountAppAccessPolicy { get;set; }

        public int OpenIdConnectProviderId { get; set; }

        public string SubjectValueOverride { get; set; }

        public string Username { get; set; }

        public List<OpenIdConnectTokenRequestModel> OAuthTokens { get; set; }
    }
}
