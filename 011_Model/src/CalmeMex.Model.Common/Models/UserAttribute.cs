/*
 * Holds a user's name parts, email, group membership as a single string, and identifier fields,
 * all as text.
 */
namespace CalmeMex.Model.Common.Models
{
    public class UserAttribute
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string GroupMembership { get; set; }
        public string Email { get; set; }
        public string UserIdentifer { get; set; }
        public string SamlAccName { get; set; }
        public string Salutation { get; set; }
    }
}
