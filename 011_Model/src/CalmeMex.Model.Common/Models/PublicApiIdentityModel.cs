/*
 * Groups an API key and identifier with organisation, account and service ids as one identity
 * record.
 */
using CalmeMex.Crypto.Models;

namespace CalmeMex.Model.Common.Models
{
    public class PublicApiIdentityModel
    {
        public string ApiKey { get; set; }
        public string Identifier { get; set; }
        public int OrganisationId { get; set; }
        public int AccountId { get; set; }
        public int ServiceId { get; set; }
    }
}
