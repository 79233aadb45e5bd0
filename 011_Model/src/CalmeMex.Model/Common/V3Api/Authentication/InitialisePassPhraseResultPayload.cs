namespace CalmeMex.Model.Common.V3Api
{
    /// <summary>
    /// Payload returned to a hard token after a successful request to initialise a passphrase.
    /// </summary>
    public class InitialisePassPhraseResultPayload
    {
        /// <summary>
        /// The id of the updated UserSecureAuthentication.
        /// </summary>
        public int UsaId { get; set; }
    }
}
