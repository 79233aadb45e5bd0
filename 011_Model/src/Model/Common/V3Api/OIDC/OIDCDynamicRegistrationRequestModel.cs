using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Models a client registration request or response, with property names copied verbatim from
    /// the OpenID Connect dynamic client registration fields in lower snake case, so each maps to
    /// that field name without renaming.
    /// </summary>
    public class OIDCDynamicRegistrationRequestModel
    {
        /// <summary>
        /// Only the three URI and contact lists start empty; every string stays null and both int
        /// times stay 0 until set.
        /// </summary>
        public OIDCDynamicRegistrationRequestModel()
        {
            redirect_uris = new List<string>();
            request_uris = new List<string>();
            contacts = new List<string>();
        }
        public string client_id { get; set; }
        public string client_secret { get; set; }
        /// <summary>
        /// Both times are plain int; the registration standard gives them as seconds since the Unix
        /// epoch, and a client_secret_expires_at of 0 means the secret does not expire.
        /// </summary>
        public int client_secret_expires_at { get; set; }
        public int client_id_issued_at { get; set; }
        public string application_type { get; set; }
        public string registration_client_uri { get; set; }
        public string registration_access_token { get; set; }
        public List<string> redirect_uris { get; set; }
        public List<string> request_uris { get; set; }
        public List<string> contacts { get; set; }
        public string client_name { get; set; }
        public string logo_uri { get; set; }
        public string subject_type { get; set; }
        public string sector_identifier { get; set; }
        public string token_endpoint_auth_method { get; set; }
        public string jwks_uri { get; set; }
        public string userinfo_encrypted_response_alg { get; set; }
        public string userinfo_encrypted_response_enc { get; set; }
    }
}
