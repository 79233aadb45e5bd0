namespace CalmeMex.Model.Common.Models
{
    public class OpenIdConnectConfigurationSearch
    {
        /// <summary>
        /// The identifier given to the OIDC Client application that will make the required requests; and subsequently the resulting tokens will be assigned to
        /// </summary>
        public string ClientIdentifier { get; set; }

        /// <summary>
        /// Server address that will issue OIDC/OAuth2.0 Authorization Grant Token/s
        /// </summary>
        public string Authority { get; set; }
    }
}
