namespace CalmeMex.Model.Common.Security
{
    /// <summary>
    /// What identifies the session a request was made in, and the key its HMAC signature is made with
    /// </summary>
    public class UserSessionMetadata
    {
        public string IpAddress { get; set; }
        public string SessionKey { get; set; }
        public string SystemUserIdentifier { get; set; }
        public string HmacSigningKey { get; set; }
        public string ClientIdentifier { get; set; }
    }
}
