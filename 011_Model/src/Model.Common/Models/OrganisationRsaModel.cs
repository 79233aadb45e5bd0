/*
 * Pairs an organisation id with its RSA public and private key text.
 */
namespace CalmeMex.Model.Common.Models
{
    public class OrganisationRsaModel
    {
        public int OrganisationId { get; set; }
        public string RsaPublic { get; set; }
        public string RsaPrivate { get; set; }
    }
}
