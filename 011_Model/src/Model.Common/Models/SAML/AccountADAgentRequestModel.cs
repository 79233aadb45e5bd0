/*
 * Holds an optional SAML service provider id and a host name.
 */
namespace CalmeMex.Model.Common.Models.SAML
{
    public class AccountADAgentRequestModel
    {
        public int? SamlAccountServiceProviderId { get; set; }

        public string HostName { get; set; }
    }
}
