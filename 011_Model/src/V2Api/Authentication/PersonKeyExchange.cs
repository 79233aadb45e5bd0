/*
 * Key exchange shapes: the request sends a public key with data-set-instance and party ids, and
 * the response returns an encryption key string.
 */
namespace CalmeMex.Model.Common.V2Api
{
    #region Using Directives

    #endregion

    public class PersonKeyResponseModel
    {
        #region Properties

        public string EncryptionKey { get; set; }

        #endregion
    }

    public class PersonKeyRequestModel
    {
        #region Properties

        public string PublicKey { get; set; }

        public int DataSetInstanceId { get; set; }

        public int PartyId { get; set; }

        #endregion
    }
}
