/*
 * User DTO holding name, contact and account fields, tagged as adUser on construction.
 */
using System;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdUserDto : AdObjectDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DisplayName { get; set; }
        public string UPN { get; set; } //userPrincipalName
        public string Email { get; set; }
        public string TelephoneNumber { get; set; }
        public DateTime AccountExpires { get; set; }
        public int UserAccountControl { get; set; }
        public string PrimaryGroupId { get; set; }
        /// <summary>
        /// Returns TRUE if AD primary group id 513 (Domain Users)
        /// </summary>
        public bool IsMemberOfDomainUsers
        {
            get
            {
                // This is an exact string compare, so "513" matches but null, " 513" or "0513" do
                // not; AdHelper relies on the same literal comparison of PrimaryGroupId.
                if (PrimaryGroupId == "513")
                    return (true);
                return (false);
            }
        }

        /// <summary>
        /// Standard AD sAMAccountName
        /// </summary>
        public string SamAccountName { get; set; }

        public AdUserDto()
            : base()
        {
            DtoType = AdDtoType.adUser;
        }
    }
}
