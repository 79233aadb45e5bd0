/*
 * Lists the cached device authentications for one system user, each recorded by IP address,
 * authentication type id and secure authentication id.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Authentication
{
    public class UserCookieIdentifierDeviceModel
    {
        public List<CachedDeviceAuthentication> CachedDeviceAuthentications { get; set; }
        public int SystemUserId { get; set; }
    }

    public class CachedDeviceAuthentication
    {
        public string IpAddress { get; set; }
        public int UserAuthenticationTypeId { get; set; }
        public int UserSecureAuthenticationId { get; set; }
    }
}
