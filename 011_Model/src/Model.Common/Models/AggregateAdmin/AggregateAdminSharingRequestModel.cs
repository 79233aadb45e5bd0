/*
 * Carries an account id, a public RSA key and an organisation party id for sharing.
 */
namespace CalmeMex.Model.Common.Models
{    
    public class AggregateAdminSharingRequestModel
    {
        public int AccountId { get; set; }
        public string PublicRsaKey { get; set; }
        public int OrganisationPartyId { get; set; }
    }
}
