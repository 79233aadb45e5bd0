/*
 * Defines two request bodies for an Active Directory agent: one to change or reset a user's AD
 * password, and one that sends a single AD password. Each body carries the credentials in both
 * plain and RSA-encrypted fields, along with the agent host and an account identifier.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep
{
    public class ChangeAdPasswordActiveDirectoryConnectorRequestModel
    {
        public string Username { get; set; }
        public string CurrentAdPassword { get; set; }
        public string NewAdPassword { get; set; }
        public string RsaEncryptedCurrentAdPassword { get; set; }
        public string RsaEncryptedNewAdPassword { get; set; }

        public string AgentHostnameIp { get; set; }
        public string AccountIdentifier { get; set; }
        /// <summary>
        /// Separates a reset from an ordinary change within the same request type.
        /// </summary>
        public bool IsAdPasswordReset { get; set; }
    }

    public class ADPasswordActiveDirectoryConnectorRequestModel
    {
        public string Username { get; set; }
        public string ADPassword { get; set; }
        public string RsaEncryptedPassword { get; set; }

        public string AgentHostnameIp { get; set; }
        public string AccountIdentifier { get; set; }
    }

}
