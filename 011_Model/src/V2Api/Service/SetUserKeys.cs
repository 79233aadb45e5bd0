namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives



    #endregion

    public class SetUserKeysRequestParameters : RequestMessageBaseParameters
    {
        #region Properties

        /// <summary>
        /// Base64 Encoded String that represents the party salt used
        /// to password hash the person secure data / private keys
        /// </summary>
        public string PartySaltBase64 { get; set; }

        /// <summary>
        /// Base64 Encoded String that represents the asymmetric public key
        /// </summary>
        public string PublicKeyBase64 { get; set; }

        /// <summary>
        /// The assymetric private key encrypted with the Person Salt
        /// </summary>
        public string EncryptedPrivateKey { get; set; }

        #endregion
    }
}
