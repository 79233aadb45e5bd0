namespace CalmeMex.Model.Common.V3Api.ValidationCode
{
    public class ResetAdPasswordMetadata
    {
        /// <summary>
        /// The username of the user whose AD password is being reset
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// The public RSA key to be encrypted with
        /// </summary>
        public string PublicRsaKey { get; set; }

        /// <summary>
        /// Reset AD password?
        /// </summary>
        public bool IsAdPasswordReset { get; set; }

        /// <summary>
        /// Change AD password?
        /// </summary>
        public bool IsAdPasswordChange { get; set; }

        /// <summary>
        /// The encrypted current password
        /// </summary>
        public string RsaEncryptedCurrentAdPassword { get; set; }

        /// <summary>
        /// The encrypted new password
        /// </summary>
        public string RsaEncryptedNewAdPassword { get; set; }

        /// <summary>
        /// The hashed AD password
        /// </summary>
        public string HashedAdPassword { get; set; }

        /// <summary>
        /// The validation code
        /// </summary>
        public string ValidationCode { get; set; }

        /// <summary>
        /// The salt
        /// </summary>
        public string Salt { get; set; }

        /// <summary>
        /// Should the supplied password be encrypted prior to sending to the AD Server?
        /// </summary>
        public bool EncryptPassword { get; set; }

        /// <summary>
        /// The current/old password
        /// </summary>
        public string CurrentAdPassword { get; set; }

        /// <summary>
        /// The new password
        /// </summary>
        public string NewAdPassword { get; set; }
    }
}
