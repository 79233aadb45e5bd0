using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Models an OpenID Connect provider discovery document, with every property spelled as the
    /// Discovery metadata field of the same name in lower snake case. Issuer, endpoints and policy
    /// links are strings, each advertised capability set is a list of strings, and four
    /// capabilities are plain booleans. The constructor fills every list, so a provider can be
    /// described by appending values, while strings stay null and flags false until set.
    /// </summary>
    public class OIDCMetadataModel
    {
        /// <summary>
        /// Gives each of the twenty-two list properties an empty list, so code can call Add or read
        /// Count at once; the nine string properties keep null and the four flags keep false.
        /// </summary>
        public OIDCMetadataModel()
        {
            scopes_supported = new List<string>();
            response_types_supported = new List<string>();
            response_modes_supported = new List<string>();
            grant_types_supported = new List<string>();
            acr_values_supported = new List<string>();
            subject_types_supported = new List<string>();
            id_token_signing_alg_values_supported = new List<string>();
            id_token_encryption_alg_values_supported = new List<string>();
            id_token_encryption_enc_values_supported = new List<string>();
            userinfo_signing_alg_values_supported = new List<string>();
            userinfo_encryption_alg_values_supported = new List<string>();
            userinfo_encryption_enc_values_supported = new List<string>();
            request_object_signing_alg_values_supported = new List<string>();
            request_object_encryption_alg_values_supported = new List<string>();
            request_object_encryption_enc_values_supported = new List<string>();
            token_endpoint_auth_methods_supported = new List<string>();
            token_endpoint_auth_signing_alg_values_supported = new List<string>();
            display_values_supported = new List<string>();
            claim_types_supported = new List<string>();
            claims_supported = new List<string>();
            claims_locales_supported = new List<string>();
            ui_locales_supported = new List<string>();
        }
        /// <summary>
        /// issuer is the identifier that, under OpenID Connect, must match the iss claim in tokens
        /// the provider issues.
        /// </summary>
        public string issuer { get; set; }
        public string authorization_endpoint { get; set; }
        public string token_endpoint { get; set; }
        public string userinfo_endpoint { get; set; }
        /// <summary>
        /// jwks_uri points to the JSON Web Key Set whose public keys verify the provider's
        /// signatures.
        /// </summary>
        public string jwks_uri { get; set; }
        public string registration_endpoint { get; set; }
        public List<string> scopes_supported { get; set; }
        public List<string> response_types_supported { get; set; }
        public List<string> response_modes_supported { get; set; }
        public List<string> grant_types_supported { get; set; }
        public List<string> acr_values_supported { get; set; }
        public List<string> subject_types_supported { get; set; }
        /// <summary>
        /// Lists ending in alg_values name signing or key encryption algorithms and those ending in
        /// enc_values name content encryptions, grouped by ID token, userinfo and request object.
        /// </summary>
        public List<string> id_token_signing_alg_values_supported { get; set; }
        public List<string> id_token_encryption_alg_values_supported { get; set; }
        public List<string> id_token_encryption_enc_values_supported { get; set; }
        public List<string> userinfo_signing_alg_values_supported { get; set; }
        public List<string> userinfo_encryption_alg_values_supported { get; set; }
        public List<string> userinfo_encryption_enc_values_supported { get; set; }
        public List<string> request_object_signing_alg_values_supported { get; set; }
        public List<string> request_object_encryption_alg_values_supported { get; set; }
        public List<string> request_object_encryption_enc_values_supported { get; set; }
        public List<string> token_endpoint_auth_methods_supported { get; set; }
        public List<string> token_endpoint_auth_signing_alg_values_supported { get; set; }
        public List<string> display_values_supported { get; set; }
        public List<string> claim_types_supported { get; set; }
        public List<string> claims_supported { get; set; }
        public string service_documentation { get; set; }
        public List<string> claims_locales_supported { get; set; }
        public List<string> ui_locales_supported { get; set; }
        /// <summary>
        /// Being plain bool rather than nullable, these flags cannot express an unstated value: any
        /// flag left unset reads as false.
        /// </summary>
        public bool claims_parameter_supported { get; set; }
        public bool request_parameter_supported { get; set; }
        public bool request_uri_parameter_supported { get; set; }
        public bool require_request_uri_registration { get; set; }
        public string op_policy_uri { get; set; }
        public string op_tos_uri { get; set; }
    }

}
