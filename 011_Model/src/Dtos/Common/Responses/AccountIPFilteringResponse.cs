/*
 * API response carrying the service IP login scope settings.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V2Api
{
    public class AccountIPFilteringResponse : ApiBaseResponse
    {
        public ServiceIpLoginScopeModel IpLoginScope { get; set; }
    }
}
