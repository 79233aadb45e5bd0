namespace CalmeMex.Model.Common.Models
{
    public class ThirdPartyApiSubscriptionModel
    {
        public int ThirdPartyApiSubscriptionId { get; set; }
        public string GUID { get; set; }
        public int ThirdPartyApiDeclarationRegionId { get; set; }
        public int ThirdPartyApiDeclarationId { get; set; }
        public int? WorkgroupPartyId { get; set; }
        public int AccountId { get; set; }
        public bool IsActive { get; set; }

        public ThirdPartyApiDeclarationRegionModel ThirdPartyApiDeclarationRegion { get; set; }

        /// <summary>
        /// only assigned on creation, not committed in the database. remembered client-side
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// only assigned on creation, not committed in the database. remembered client-side
        /// </summary>
        public string ClientUsername { get; set; }

        /// <summary>
        /// only assigned on creation, not committed in the database. remembered client-side
        /// </summary>
        public string ClientPassword { get; set; }

        /// <summary>
        /// only assigned on creation, not committed in the database. remembered client-side
        /// </summary>
        public string ClientIdentifier { get; set; }

        /// <summary>
        /// only assigned on creation, not committed in the database
        /// </summary>
        public string CreateUserMetadata { get; set; }
        public string WorkgroupPartyName { get; set; }
    }
}
