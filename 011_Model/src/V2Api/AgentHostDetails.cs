namespace CalmeMex.Model.Common.V2Api.ADDTO
{
    using System.Linq;

    /// <summary>
    /// Used to provide the ADDTO agent with details of the hosts
    /// that it should collect data from
    /// </summary>
    public class AgentHostDetails
    {
        public string Host { get; set; }

        public string DistinguishedName { get; set; }
    }
}
