namespace CalmeMex.Model.Common.V3Api.OIDC
{
    public class OIDCFileData
    {
        /// <summary>
        /// Nonce generated therein.
        /// </summary>
        public string nonce { get; set; }
        /// <summary>
        /// Standard OIDC access_token generated at the time the user is authenticated.
        /// </summary>
        public string access_token { get; set; }
        /// <summary>
        /// Standard OIDC authorization_code. Given to the consuming application and used to retrieve the token.
        /// Does require/assume that the consuming application is a web application though, and not a JS browser based sytem.
        /// </summary>
        public string authorization_code { get; set; }
        /// <summary>
        /// Standard OIDC refresh_token. This is a longer lived refresh token that is given to the consuming application. When the access_token is near expiry they make a request to the refresh token endpoint in order to get a new access_token. This will be forfeit at the point their login session expires.
        /// </summary>
        public string refresh_token { get; set; }
        public string SigningRsaCertificatePassword { get; set; }
        public string SigningRsaCertificatePEM { get; set; }
        public int SystemUserId { get; set; }
    }
}
