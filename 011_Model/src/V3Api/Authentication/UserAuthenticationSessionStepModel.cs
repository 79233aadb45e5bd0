/*
 * A step model that adds nothing to the base authentication step class.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserAuthenticationSessionStepModel : BaseAuthenticationSessionStepModel
    {
    }
}
