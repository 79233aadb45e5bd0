namespace CalmeMex.Model.Common.ModelBaseClasses
{
    /// <summary>
    /// The base class for request parameters
    /// </summary>
    public class RequestParameterBaseModel
    {
        #region properties

        /// <summary>
        /// This provides a single string value that uniquely identifies a logged in user (as a session may be associated with various party and account context's, this is required in order to access specific service methods.
        /// Backend services can also query properties of this object by making a call to the SystemUser service.
        /// </summary>
        public string SessionIdentifier { get; set; }

        /// <summary>
        /// This is the token assigned to a user session after they have successfully logged in
        /// </summary>
        public string SystemUserIdentifier { get; set; }

        /// <summary>
        /// This is the IP address that the request originated from
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// This is the party Id on whose behalf the service request is being called, i.e. if a system user changes context, this property will change.  If a system-user has not yet changed context, this property will be 0.
        /// </summary>
        public int CallingPartyId { get; set; }

        /// <summary>
        /// This is the identifier of the context which the system-user is currently under, a user can change context between organisations (as a system-user) and accounts (as a user).
        /// </summary>
        public int CallingPartyAccountId { get; set; }

        /// <summary>
        /// This is the party Id which the calling user is performing operations upon.
        /// </summary>
        public int? ActedUponPartyId { get; set; }

        /// <summary>
        /// This is the system user who is performing the system action.
        /// </summary>
        public int SystemUserId { get; set; }

        #endregion
    }
}
