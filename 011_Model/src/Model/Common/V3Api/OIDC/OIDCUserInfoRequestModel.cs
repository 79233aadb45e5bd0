namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Holds a system user id, an access token, an authorization header value and a user session
    /// identifier for a userinfo lookup.
    /// </summary>
    public class OIDCUserInfoRequestModel
    {
        public int SystemUserId { get; set; }
        public string access_token { get; set; }
        public string AuthorizationHeader { get; set; }
        public string UserSessionIdentifier { get; set; }
    }
}
