/*
 * Outcome of a service call, where Ok is the implicit zero default and the other members classify
 * failures.
 */
namespace CalmeMex.Model.Common
{
    public enum ServiceCallStatus
    {
        Ok,
        PermissionError,
        ValidationError,
        AuthorisationError,
        OtherError
    }
}
