/*
 * Parameters for an authentication request, adding a user name and password to the base request
 * parameters.
 */
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Model.Common.Ldap
{
    public class AdRequestAuthenticateParameters: RequestMessageBaseParameters
    {
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Cuts the user name at its first '@', so "name@dom" gives "name", and a name without '@'
        /// comes back unchanged.
        /// </summary>
        public string SimpleUsername
        {
            get
            {
                var atLocation = Username.IndexOf('@');
                if (atLocation != -1)
                {
                    return Username.Remove(atLocation);
                }

                return Username;
            }
        }
    }
}
