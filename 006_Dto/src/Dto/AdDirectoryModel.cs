/*
 * Holds the connection and sync settings for one account directory: server, port, SSL, base DN,
 * query text and paging limits, credentials and status flags.
 */
using CalmeMex.Crypto;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdDirectoryModel
    {
        public int DirectorySyncTypeId { get; set; }
        public int AccountId { get; set; }
        public int AccountDirectoryId { get; set; }
        public string BaseDn { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public bool UseSSL { get; set; }
        public string Domain { get; set; }
        public string Query { get; set; }
        /// <summary>
        /// The encrypted and plain credential pairs are independent properties; setting one pair
        /// does not change the other, so callers must decide which pair they fill.
        /// </summary>
        public string EncryptedUserName { get; set; }
        public string EncryptedPassword { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int QueryPageSize { get; set; }
        public int QueryPageTimeLimitSeconds { get; set; }
        public bool FastBindEnabled { get; set; }
        public bool IsAdam { get; set; }
        public bool Active { get; set; }
        public int DirectoryStatusId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
        public string AgentHostNameIp { get; set; }
        public string AccountWhitelabelDomain { get; set; }
    }
}
