namespace CalmeMex.Model.Common.Enumerations
{
    /// <summary>
    /// Defines the result, if any, of attempting to authenticate against AD server(s), for this user account. 
    /// </summary>
    public enum AdAuthenticationResult
    {
        /// <summary>
        /// Everything was OK;
        /// </summary>
        Ok,

        /// <summary>
        /// the user account is unknown to us (we can check this against CalmeMex database)
        /// </summary>
        UserNotFoundInDB,

        /// <summary>
        /// the user account is unknown to the AD server
        /// - this is reasonable unambiguous as nay AD servers replay with no answer (null) until one replies positively,
        ///   at which time we short circuit the process and so would reply with 'Ok' response!)
        /// </summary>
        UserNotFoundInAD,

        /// <summary>
        /// there is a an account, but the AD server reports failure. Not supplied password wrong??
        /// </summary>
        Failed,

        /// <summary>
        /// Not all AD credentials were supplied -e.g. login name with @domain but no password
        /// </summary>
        InsufficientServiceDetails,

        /// <summary>
        /// could not connect to AD server(s)
        /// </summary>
        AdNotAvailable,

        /// <summary>
        /// this CalmeMex account does not have an AD user account attached to it
        /// </summary>
        UserDoesNotHaveAdCredentials,

        /// <summary>
        /// this CalmeMex account password are being synchronised with AD accounts, and the user's
        /// AD account requires that they change password.
        /// </summary>
        PasswordChangeRequired,

        /// <summary>
        /// this CalmeMex account and the user's AD account's are synchronised, and the user's AD was 
        /// was successfully change. Now CalmeMex can use the new password and login.
        /// </summary>
        PasswordChangeSuccessful,

        /// <summary>
        /// this CalmeMex account password are being synchronised with AD accounts, and the user's
        /// AD account requires that they change password. We attempted to (an automatic password change)
        /// but this failed, which means that a user will have their local AD PC session's password different
        /// from their CalmeMex account's password. This means that they won't be able to login any new desktop
        /// sessions, and they may see password change prompts when navigating inside those secured websites/
        /// secured websites.
        /// </summary>
        PasswordChangeFailed,
    }
}
