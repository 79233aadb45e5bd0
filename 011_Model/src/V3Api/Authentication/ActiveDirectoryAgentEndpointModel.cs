/*
 * Pairs an Active Directory agent's host name or IP address with an account directory id.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class ActiveDirectoryAgentEndpointModel
    {
        public string AgentHostnameIp { get; set; }
        public int AccountDirectoryId { get; set; }
    }
}
