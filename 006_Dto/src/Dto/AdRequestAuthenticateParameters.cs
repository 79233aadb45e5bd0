/*
 * Carries the credentials for an authenticate request on top of the shared request fields, and
 * derives a bare account name from the username.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdRequestAuthenticateParameters : RequestMessageBaseParameters
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string SimpleUsername
        {
            get
            {
                // Cuts at the first '@', so "user@domain" gives "user"; a name without '@' is
                // returned unchanged, and Username must be set first.
                var indexOfAt = Username.IndexOf('@');
                if (indexOfAt != -1)
                    return Username.Remove(indexOfAt);
                return Username;
            }
        }
    }
}
