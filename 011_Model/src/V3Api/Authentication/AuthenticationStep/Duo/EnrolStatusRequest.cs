namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// Get the enrollment status of an activation code and user_id
    /// pair returned from /enroll and /enroll_status respectively.
    /// </summary>
    /// <remarks>
    /// https://www.duosecurity.com/docs/adminapi#check-activation-code
    /// </remarks>
    public class EnrolStatusRequest : Request, IRequest
    {
        public string Path
        {
            get
            {
                return "/auth/v2/enroll_status";
            }
        }

        /// <summary>
        /// The activation_code of the user's enrollment attempt.
        /// Table Key = 'activation_code'
        /// Required
        /// </summary>
        public string ActivationCode { get { return this.GetValue("activation_code"); } set { SetValue("activation_code", value); } }

        /// <summary>
        /// The user_id of the user's enrollment attempt.
        /// Table Key = 'user_id'
        /// Required
        /// </summary>
        public string UserId { get { return this.GetValue("user_id"); } set { SetValue("user_id", value); } }
    }
}
