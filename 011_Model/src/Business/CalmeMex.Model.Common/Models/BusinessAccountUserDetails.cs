/*
 * Holds one row per user of a business account: account, user and party ids, role, bookmark count
 * and last login details. Flags such as Validated, PassPhraseSet and the authenticator settings
 * are typed as strings, not booleans.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class BusinessAccountUserDetails
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public int SystemUserId { get; set; }
        public int PartyId { get; set; }

        public string UserName { get; set; }

        public string UserStatus { get; set; }

        public string Role { get; set; }

        public string Validated { get; set; }

        public string PassPhraseSet { get; set; }

        public string UsingGoogleAuthenticator { get; set; }

        public string GoogleAuthenticatorCodeSet { get; set; }

        public int Bookmarks { get; set; }

        public DateTime? LatestLogInAttempt { get; set; }

        public string AttemptStatus { get; set; }

        public string LoggedInVia { get; set; }
    }
}
