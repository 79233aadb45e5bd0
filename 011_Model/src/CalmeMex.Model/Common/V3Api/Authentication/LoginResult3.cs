using System.Collections.Generic;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.V3Api
{
    /// <summary>
    /// This class represents the data representation of the result of a Authenticate API method with the v3 protocol
    /// </summary>
    public class LoginResult3 : LoginResult
    {
        /// <summary>
        /// Single sign on requires second factor authentication by the user.
        /// </summary>
        public bool SingleSignOnSecondFactorRequired { get; set; }

        /// <summary>
        /// Empty constructor for the API to call.
        /// </summary>
        public LoginResult3()
            : base() { }

        /// <summary>
        /// Generates from parent type
        /// </summary>
        /// <param name="copyFrom">Object to copy from</param>
        public LoginResult3(LoginResult copyFrom)
            : base(copyFrom)
        {
            var loginResult3 = copyFrom as LoginResult3;

            if (loginResult3 != null)
            {
                this.AdcHostnameIP = loginResult3.AdcHostnameIP;
                this.EncryptionVersion = loginResult3.EncryptionVersion;
            }
        }

        /// <summary>
        /// Generates from grandeparent class types.
        /// </summary>
        /// <param name="copyFrom"></param>
        public LoginResult3(ApiBaseResponse copyFrom)
            : base(copyFrom) { }


        /// <summary>
        /// Hostname/IP of AD Agent's website - used to establish SignalR connection between browser and AD Agent.
        /// </summary>
        public string AdcHostnameIP { get; set; }

        /// <summary>
        /// Encryption version being used by system-user.
        /// </summary>
        public int EncryptionVersion { get; set; }

        /// <summary>
        /// Administrator's public RSA key
        /// </summary>
        public string AdminPublicKeyPemBase64 { get; set; }

        /// <summary>
        /// The organisation's private RSA key, for users who hold the organisation's keys
        /// </summary>
        public string OrganisationPrivateRsaKey { get; set; }

        /// <summary>
        /// Authentication completes only once the user's person key has been created
        /// </summary>
        public bool DelayAuthenticationToPersonKeyCreated { get; set; }

        /// <summary>
        /// User's personal data set instance for use with person keys.
        /// </summary>
        public int PersonKeyDsiId { get; set; }

        /// <summary>
        /// RSA encrypted person key encoded with the administrator's public key
        /// </summary>
        public string EncryptedPersonKeyKey { get; set; }

        /// <summary>
        /// The user specific DSI key
        /// </summary>
        public string ClearPersonKeyKey { get; set; }

        /// <summary>
        /// The encrypted person key
        /// </summary>
        public string EncryptedPersonKey { get; set; }

        /// <summary>
        /// Active User Secure Auth id
        /// </summary>
        public int ActiveUsaId { get; set; }
        /// <summary>
        /// The short code for the account associated with the login result.
        /// </summary>
        public string ShortCode { get; set; }


        /// <summary>
        /// The Business Name for the account associated with the login result.
        /// </summary>
        public string BusinessName { get; set; }


        /// <summary>
        /// The white label domain of the account associated with the login result.
        /// </summary>
        public string AccountWhitelabelDomain { get; set; }

        /// <summary>
        /// The SSO Redirect URL.
        /// </summary>
        public string RedirectUrl { get; set; }

        /// <summary>
        /// The id of the user session.
        /// </summary>
        public int? UserSessionId { get; set; }

        /// <summary>
        /// The services of the account associated with the login result.
        /// </summary>
        public List<int> AccountServices { get; set; }

        /// <summary>
        /// The id of the user authentication session.
        /// </summary>
        public int? UserAuthenticationSessionId { get; set; }

        /// <summary>
        /// The validation code.
        /// </summary>
        public string ValidationCode { get; set; }

        /// <summary>
        /// The id of the account associated with the login result.
        /// </summary>
        public int AccountId { get; set; }
    }
}
