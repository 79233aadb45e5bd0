/*
 * Links a declared third party API service to its declaration, target and action by integer ids.
 */
namespace CalmeMex.Model.Common.Models
{
    public class DeclaredThirdPartyApiServiceModel
    {
        public int DeclaredThirdPartyApiServiceId { get; set; }
        public int ThirdPartyApiDeclarationId { get; set; }
        public int DeclaredThirdPartyApiServiceTargetId { get; set; }
        public int DeclaredThirdPartyApiServiceActionId { get; set; }
    }
}
