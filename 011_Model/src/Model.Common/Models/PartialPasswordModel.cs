/*
 * Carries user, account, service and session step ids with a password and a list of characters.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class PartialPasswordModel
    {
        public int SystemUserId { get; set; }
        public int AccountId { get; set; }
        public int ServiceId { get; set; }
        public string Password { get; set; }
        public int AuthenticationSessionStepId { get; set; }
        public List<char> Characters { get; set; }

    }
}
