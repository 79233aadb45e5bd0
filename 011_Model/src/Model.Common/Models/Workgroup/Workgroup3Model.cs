/*
 * Holds a workgroup party's id, type, name and RSA key pair, plus a data set instance model named
 * PartyKey.
 */
namespace CalmeMex.Model.Common.Models
{
    public class Workgroup3Model
    {
        public int PartyId { get; set; }
        public int PartyTypeId { get; set; }
        public string Name { get; set; }
        public string PublicRsaKey { get; set; }
        public string PrivateRsaKey { get; set; }
        public DataSetInstance3Model PartyKey { get; set; }
    }
}
