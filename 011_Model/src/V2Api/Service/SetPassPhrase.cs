namespace CalmeMex.Model.Common.V2Api
{
    public class SetPassPhraseRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        /// <summary>
        /// Base64 Encoded String that represents the new password phrase salt used
        /// to password hash the person secure data / private keys
        /// </summary>
        public string SaltBase64 { get; set; }

        /// <summary>
        /// Base64 Encoded PBKDF2 Hash of the new pass phrase (salted with userid)
        /// </summary>
        public string PassKeyHashBase64 { get; set; }

        #endregion
    }
}
