/*
 * Configures an OIDC client application for an account: its client id and optional secret, tile
 * image path, subject mapping, callback and launch URLs, and creation and modification times.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class OpenIdConnectProviderModel
    {
        public int OpenIdConnectProviderId { get; set; }
        public int AccountId { get; set; }
        public string Name { get; set; }
        public string ClientIdentifier { get; set; }

        /// <summary>
        /// Null means no access policy is linked to this provider.
        /// </summary>
        public int? AccountAppAccessPolicyId { get; set; }

        /// <summary>
        /// When required, the ClientSecret can be applied/provided by the consuming party (Limited to 2000 Chars)
        /// </summary>
        public string ClientSecret { get; set; }

        public string CdnTileImagePath { get; set; }

        public string SubjectMappingExpression { get; set; }

        public DateTime? ModifiedOn { get; set; }

        public DateTime? CreatedOn { get; set; }

        public string AllowedCallbackUrls { get; set; }

        public string LaunchUrl { get; set; }
    }
}
