namespace CalmeMex.Model.ActiveDirectory
{
    /// <summary>
    /// The authentication process available to users.
    /// </summary>
    public enum AuthenticationProcess
    {
        /// <summary>
        /// Ask the user for their key phrase
        /// </summary>
        KeyPhrase,
        /// <summary>
        /// Ask the user their configured secret questions and verify the answers
        /// </summary>
        QuestionAndAnswer,
        /// <summary>
        /// Ask the user for the SMS code they were sent.
        /// </summary>
        SMSCode,
        /// <summary>
        /// Ask the user for the email code they were sent.
        /// </summary>
        EmailCode
    }
}
