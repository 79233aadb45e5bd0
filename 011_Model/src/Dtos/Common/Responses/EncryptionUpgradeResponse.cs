/*
 * Response type that adds nothing to the base API response.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V2Api
{
    public class EncryptionUpgradeResponse : ApiBaseResponse
    {
    }
}
