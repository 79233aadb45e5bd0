/*
 * Declares a controller derived from AbstractConfiguredController whose only member is a shared
 * static logger; it defines no request actions.
 */
using System.Data.Entity;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class PartyPreferencesController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();
    }
}
