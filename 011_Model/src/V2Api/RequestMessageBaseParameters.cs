namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    using Newtonsoft.Json;
    using CalmeMex.Model.Common.Security;

    #endregion

    /// <summary>
    /// Common request parameters to be sent with any call to the API server controller.
    /// </summary>
    public class RequestMessageBaseParameters<T> : RequestMessageBaseParameters
    {
        #region Properties

        public T Payload { get; set; }

        #endregion

        #region Constructors

        public RequestMessageBaseParameters() : base()
        { }

        public RequestMessageBaseParameters(LoginResult loginResult) : base (loginResult)
        { }

        public RequestMessageBaseParameters(LoginResult loginResult, T payload) : base(loginResult)
        {
            Payload = payload;
        }

        #endregion
    }

    /// <summary>
    /// Common request parameters to be sent with any call to the API server controller.
    /// </summary>
    public class RequestMessageBaseParameters
    {
        #region Properties

        public bool? Online { get; set; }

        public string SessionIdentifier { get; set; }

        public string SystemUserIdentifier { get; set; }

        public string IpAddress { get; set; }

        public int? UserAccountId{ get; set; }

        public int? UserSessionId { get; set; }

        /// <summary>
        /// Populated server side only (for HMAC verification)
        /// </summary>
        public UserSessionMetadata UserSessionMetadata { get; set; }

        /// <summary>
        /// If true, use the HMAC header to confirm the contents of this request
        /// </summary>
        [JsonIgnore]
        public bool UseHMAC { get; set; }

        #endregion

        #region Constructors

        public RequestMessageBaseParameters()
        {
        }

        public RequestMessageBaseParameters(LoginResult loginResult)
        {
            SetApiCallParameters(loginResult);
        }

        public RequestMessageBaseParameters(RequestMessageBaseParameters copyFrom)
        {
            Online = copyFrom.Online;
            SessionIdentifier = copyFrom.SessionIdentifier;
            SystemUserIdentifier = copyFrom.SystemUserIdentifier;
            IpAddress = copyFrom.IpAddress;
            UseHMAC = copyFrom.UseHMAC;
        }

        #endregion

        #region Methods

        public void SetApiCallParameters(LoginResult loginResult)
        {
            SessionIdentifier = loginResult.SessionIdentifier;
            SystemUserIdentifier = loginResult.SystemUserIdentifier;
        }

        public virtual void RecoverMessageBaseParameters(UserSessionMetadata sessionMetadata)
        {
            IpAddress = sessionMetadata.IpAddress;
            SessionIdentifier = sessionMetadata.SessionKey;
            SystemUserIdentifier = sessionMetadata.SystemUserIdentifier;
            UseHMAC = true;
        }
        #endregion
    }
}
