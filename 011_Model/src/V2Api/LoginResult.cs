namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using Models;

    #endregion

    /// <summary>
    /// Service Response (Authentication)
    /// </summary>
    public class LoginResult : ApiBaseResponse
    {
        #region Properties

        public string SessionIdentifier { get; set; }

        public string SystemUserIdentifier { get; set; }

        public int SystemUserId { get; set; }

        public PersonModel User { get; set; }

        public string UserName { get; set; }

        // Used client side only
        public bool HasWebConnectivity { get; set; }

        /// <summary>
        /// If an organisation exists for the account this will be populated with the partyId
        /// of the organisation. Since OrganisationId was used as actual database id
        /// I've brought this over to be the party id as this is the new identifier that will
        /// be used across the programs.
        /// </summary>
        public int OrganisationPartyId { get; set; }

        public string OrganisationPublicRsaKey { get; set; }

        #endregion

        #region Constructors

        public LoginResult() : base(false)
        {
            // New results assume connectivity until it is set otherwise.
            HasWebConnectivity = true;
        }

        /// <summary>
        /// Each property must be listed here to survive a copy. A null copyFrom fails no later than
        /// the first property read.
        /// </summary>
        public LoginResult(LoginResult copyFrom) : base(copyFrom)
        {
            SessionIdentifier = copyFrom.SessionIdentifier;
            SystemUserIdentifier = copyFrom.SystemUserIdentifier;
            SystemUserId = copyFrom.SystemUserId;
            OrganisationPartyId = copyFrom.OrganisationPartyId;
            OrganisationPublicRsaKey = copyFrom.OrganisationPublicRsaKey;
            User = copyFrom.User;
            UserName = copyFrom.UserName;
            HasWebConnectivity = copyFrom.HasWebConnectivity;
        }

        /// <summary>
        /// Only the base response fields are copied. HasWebConnectivity stays false here, unlike
        /// with the parameterless constructor.
        /// </summary>
        public LoginResult(ApiBaseResponse copyFrom) : base(copyFrom)
        {
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // The user name is appended directly, with no separator after the base text.
            return base.ToString() + (User == null ? "<Null User>" : User.Name);
        }

        #endregion
    }
}
