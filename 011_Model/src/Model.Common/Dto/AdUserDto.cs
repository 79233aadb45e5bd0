using System;

namespace CalmeMex.Model.Common.Dto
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
        public string PrimaryGroupId { get; set; }
        public string SamAccountName { get; set; }

        public AdUserDto()
        {
            DtoType = AdDtoType.adUser;
        }
    }
}
