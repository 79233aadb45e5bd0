/*
 * Pairs an agent host name and API key with an account directory id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class AdAgentMetadataModel
    {
        public string HostName { get; set; }
        public string ApiKey { get; set; }
        public int AccountDirectoryId { get; set; }
    }
}
