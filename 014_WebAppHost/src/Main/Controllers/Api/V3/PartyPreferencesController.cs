using System.Data.Entity;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Connector.Host.Mail;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.CredentialVault;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.PartyPreferences;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public class PartyPreferencesController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();
    }
}
