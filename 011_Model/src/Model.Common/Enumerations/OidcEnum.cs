/*
 * The OpenID Connect flow kind, and the next step taken after a response; both default to
 * Undefined.
 */
namespace CalmeMex.Model.Common.Enumerations
{
    public enum OidcFlow
    {
        Undefined,
        Code,
        Implicit,
        Hybrid
    }

    public enum OidcResponseAction
    {
        Undefined,
        RedirectSuccessful,
        RedirectError,
        RedirectAuthentication,
        InitiateSecondFactorStep
    }
}
