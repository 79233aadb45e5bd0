/*
 * Carries a salt string and an integer encryption version together.
 */
namespace CalmeMex.Model.Common.Models
{
    public class SaltAndVersionModel
    {
        public string Salt { get; set; }
        public int EncryptionVersion { get; set; }
    }
}
