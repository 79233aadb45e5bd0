/*
 * Pairs raw outer XML with a SAML service provider configuration model.
 */
using CalmeMex.Model.Common.Models.SAML;

namespace CalmeMex.Model.Common.Models
{
    public class EntityDescriptorXMLMetadataValidator
    {
        public string OuterXML { get; set; }

        public SamlAccountServiceProviderModel Configuration { get; set; } 
	}
}
