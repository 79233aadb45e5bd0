// Stands in for the CalmeMex cloud's web API: the routes of the users' programs (002, 009, 016, 024).
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudApi
    {
        private void AddVaultRoutes()
        {
        }
    }
}
