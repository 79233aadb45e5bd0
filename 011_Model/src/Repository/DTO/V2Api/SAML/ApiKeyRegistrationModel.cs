/*
 * Carries only the id of the account being registered.
 */
namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class ApiKeyRegistrationModel
    {
        public int AccountId { get; set; }
    }
}
