namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Holds a state, a nonce and a login attempt provider id.
    /// </summary>
    public class OidcLoginAttemptRequestModel
    {
        public string State { get; set; }
        public string Nonce { get; set; }
        public int LoginAttemptProviderId { get; set; }
    }
}
