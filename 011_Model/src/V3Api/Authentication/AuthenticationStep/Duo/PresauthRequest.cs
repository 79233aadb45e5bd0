namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class PreauthRequest : Request, IRequest
    {
        public string Path
        {
            get
            {
                return "/auth/v2/preauth";
            }
        }

        /// <summary>
        /// Username to pre-authenticate.
        /// </summary>
        public string Username { get { return this.GetValue("username"); } set { SetValue("username", value); } }

        /// <summary>
        /// The client's IP address. This parameter MUST
        /// be your application's client's IP address in
        /// standard IPv4 or IPv6 format and not 'localhost'
        /// or '127.0.0.1'.
        /// Table Key = 'ipaddr'
        /// </summary>
        public string IpAddress { get { return this.GetValue("ipaddr"); } set { SetValue("ipaddr", value); } }

        /// <summary>
        /// A user's stored trusted device token, previously returned
        /// in the 'trusted_device_token' field in a prior /auth call.
        /// Table Key = 'trusted_device_token'
        /// Optional
        /// </summary>
        public string TrustedDeviceToken { get { return this.GetValue("trusted_device_token"); } set { SetValue("trusted_device_token", value); } }
    }
}
