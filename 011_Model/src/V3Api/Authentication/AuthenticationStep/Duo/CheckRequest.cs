/*
 * Duo check request that adds only the fixed /auth/v2/check path to the base Request.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class CheckRequest : Request, IRequest
    {
        public string Path
        {
            get { return "/auth/v2/check"; }
        }
    }
}
