/*
 * Starts a login for a directory user, identified by base DN and GUID.
 */
namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class BeginLoginRequestPayload
    {
        public string DomainBaseDn { get; set; }
        public string UserGuid { get; set; }

        /// <summary>
        /// Held as an int; the AuthenticationType enum below gives the values, such as 3 for Saml,
        /// but nothing here checks the range.
        /// </summary>
        public int AuthenticationType { get; set; }
    }

    public enum AuthenticationType
    {
        OldPlatform = 0,
        Login = 1,
        Whitelabel = 2,
        Saml = 3,
        ValidationCode = 4
    }
}
