/*
 * Returns the PersonKeyDsiId and PersonKeyDsirId produced when a person key is created.
 */
namespace CalmeMex.Model.Common.V3Api
{
    public class PartyKeyCreationResultPayload
    {
        public int PersonKeyDsiId { get; set; }
        public int PersonKeyDsirId { get; set; }
    }
}
