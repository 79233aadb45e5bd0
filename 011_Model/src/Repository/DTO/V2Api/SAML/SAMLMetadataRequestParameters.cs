namespace CalmeMex.Model.Common.V2Api.SAML
{
    public class SAMLMetadataRequestParameters : RequestMessageBaseParameters
    {

        /// <summary>
        /// The SAML ID of the service provider being requested; exactly one must be provided
        /// </summary>
        public string HashId { get; set; }

        /// <summary>
        /// do not send
        /// </summary>
        public bool UseNewCertificate { get; set; }

    }
}
