/*
 * Extends the common directory object with user attributes: names, UPN, contact details, account
 * expiry and the UserAccountControl value.
 */
using System;

namespace CalmeMex.Model.Common.Ldap
{
    public class AdUserDto : AdObjectDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DisplayName { get; set; }
        public string UPN { get; set; }
        public string Email { get; set; }
        public string TelephoneNumber { get; set; }
        public DateTime AccountExpires { get; set; }
        public int UserAccountControl { get; set; }
    }
}
