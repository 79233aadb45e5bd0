namespace CalmeMex.Model.Common.V3Api.OIDC
{
    /// <summary>
    /// Holds a state string and a token string returned together.
    /// </summary>
    public class OidcIdentityLoginResponseModel
    {
        public string State { get; set; }
        public string Token { get; set; }
    }
}
