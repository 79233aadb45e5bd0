/*
 * Names a connector owned by a party and links it to a SAML service provider, both by id and by
 * the loaded provider object.
 */
using CalmeMex.Model.Common.Models.SAML;

namespace CalmeMex.Model.Common.Models.WorkgroupConnector
{
    public class WorkgroupConnectorModel
    {
        public int WorkgroupConnectorId { get; set; }

        public int PartyId { get; set; }

        public string Name { get; set; }

        public int SamlAccountServiceProviderId { get; set; }

        public SamlAccountServiceProviderModel SamlAccountServiceProvider { get; set; }
    }
}
