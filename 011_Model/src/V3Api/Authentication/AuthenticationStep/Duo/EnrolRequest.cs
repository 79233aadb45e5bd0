namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Is normally accompanied by an email: Hi,
    ///                                       Pass the following barcode to someone authorised to manage your Duo account.
    ///                                       If you have an Apple or Android mobile device, they can scan the barcode to launch the Duo Mobile app through the App Store with information needed to complete your enrollment.
    ///                                       If you do not have a smartphone, please wait for an enrollment code to be sent to your computer.
    ///                                       Thanks!
    /// </summary>
    public class EnrolRequest : Request, IRequest
    {
        public string Path
        {
            get
            {
                return "/auth/v2/enroll";
            }
        }

        /// <summary>
        /// Username for which to generate an activation code.
        /// Table key = 'username'
        /// Required
        /// </summary>
        public string Username { get { return this.GetValue("username"); } set { SetValue("username", value); } }

        /// <summary>
        /// Number of seconds from now to set the activation code
        /// expiration (Optional setting with a default and maximum
        /// of 7 days).
        /// Table key = 'valid_secs'
        /// Optional
        /// default = 86400
        /// </summary>
        public uint ValidSeconds
        {
            get
            {
                uint value;
                return uint.TryParse(GetValue("valid_secs"), out value) ? value : 86400u;
            }
            set
            {
                SetValue("valid_secs", value.ToString());
            }
        }
    }
}
