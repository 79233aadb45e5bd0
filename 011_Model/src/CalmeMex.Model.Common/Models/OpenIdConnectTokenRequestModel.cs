/*
 * Records one token issued through an OIDC request: the token, its nonce and scope, and the c_hash
 * and at_hash values. It also records whether the implicit or hybrid flow was used, its type id
 * and authority, and when it was authenticated and expires.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class OpenIdConnectTokenRequestModel
    {
        public string Token { get; set; }

        public string Nonce { get; set; }

        public string Scope { get; set; }

        public bool Active { get; set; }

        public int? OpenIdConnectProviderUserId { get; set; }

        public string c_hash { get; set; }

        public string at_hash { get; set; }

        public bool IsImplicitRequest { get; set; }

        public bool IsHybridRequest { get; set; }

        public int OpenIdConnectTokenTypeId { get; set; }

        public string Authority { get; set; }

        public DateTime? AuthenticatedOn { get; set; }

        public DateTime ExpiresOn { get; set; }

    }
}
