/*
 * Carries an email, service and user ids, a message, two outcome flags and a list of administrator
 * strings.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ResetPassphraseRequestModel
    {
        /// <summary>
        /// Both flags start false and Administrators starts empty, so a fresh instance reports no
        /// reset and no valid token.
        /// </summary>
        public ResetPassphraseRequestModel()
        {
            this.Administrators = new List<string>();
            PassphraseReset = false;
            TokenIsValid = false;
        }

        public string Email { get; set; }

        public int ServiceId { get; set; }

        public int SystemUserId { get; set; }

        public string Message { get; set; }

        public bool PassphraseReset { get; set; }

        public bool TokenIsValid { get; set; }

        public List<string> Administrators { get; set; }
    }
}
