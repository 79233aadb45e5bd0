/*
 * Holds a user session id and an account id as strings; the empty constructor leaves both null.
 */
namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserSessionAccountAuthentication
    {
        public string UserSessionId { get; set; }
        public string AccountId { get; set; }
        public UserSessionAccountAuthentication()
        {
        }
    }
}
