using System;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Model for the Summry Report Line for User Details (Business)
    /// </summary>
    public class BusinessAccountUserDetailsModel
    {
        /// <summary>
        /// Account ID
        /// </summary>
        public int AccountId { get; set; }
        /// <summary>
        /// Account Name
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// User System ID
        /// </summary>
        public int SystemUserId { get; set; }
        /// <summary>
        /// User Party ID
        /// </summary>
        public int PartyId { get; set; }
        /// <summary>
        /// User Name
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// User Status
        /// </summary>
        public string UserStatus { get; set; }
        /// <summary>
        /// User Role
        /// </summary>
        public string Role { get; set; }
        /// <summary>
        /// User Validated
        /// </summary>
        public string Validated { get; set; }
        /// <summary>
        /// User Passphrase Set?
        /// </summary>
        public string PassPhraseSet { get; set; }
        /// <summary>
        /// User Using Google Authenticator?
        /// </summary>
        public string UsingGoogleAuthenticator { get; set; }
        /// <summary>
        /// User Google Authenticator Code Set?
        /// </summary>
        public string GoogleAuthenticatorCodeSet { get; set; }
        /// <summary>
        /// Number of Bookmarks user has
        /// </summary>
        public int Bookmarks { get; set; }
        /// <summary>
        /// Date of Latest Login Attempt
        /// </summary>
        public DateTime? LatestLogInAttempt { get; set; }
        /// <summary>
        /// Last login attempt outcome
        /// </summary>
        public string AttemptStatus { get; set; }
        /// <summary>
        /// Last login attempt login mode
        /// </summary>
        public string LoggedInVia { get; set; }
    }
}
