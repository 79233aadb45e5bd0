/*
 * Asynchronous key and sharing operations passed as strings and ADCSharingModel values.
 * PreparePendingRoleShares takes a sharing model and returns one, and FinaliseAdminShare maps one
 * string to another.
 */
using System.Threading.Tasks;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public interface IEncryptionEndpoint {
        Task<string> GetPersonKeyKey(string userRsaPublicPem, string encryptedPersonKeyKey, string encryptedOrganisationPrivateKey, int keyStatusId);
        Task<ADCSharingModel> PreparePendingRoleShares(ADCSharingModel shareModel);
        Task<string> FinaliseAdminShare(string rsaEncryptedDsiKey);
        Task NotifyPartyRsaReady(int sessionMetadataSystemUserPartyId);
    }
}
