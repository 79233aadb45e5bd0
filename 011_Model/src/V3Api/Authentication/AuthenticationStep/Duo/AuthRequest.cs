/*
 * Builds a Duo auth request as a set of named string values held by the base Request class. Each
 * property reads or writes one key through GetValue and SetValue, and the wire keys differ from
 * the property names; for example, UserId maps to "user_id" and IpAddress to "ipaddr". Path is
 * fixed and names the endpoint.
 */
using System;
using Newtonsoft.Json;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    public class AuthRequest : Request, IRequest
    {
        public string AuthType
        {
            get { return GetValue("type"); }
            set { SetValue("type", value); }
        }

        public string Device
        {
            get { return GetValue("device"); }
            set { SetValue("device", value); }
        }

        public string DisplayUsername
        {
            get { return GetValue("display_username"); }
            set { SetValue("display_username", value); }
        }

        public FactorType Factor
        {
            get
            {
                var factor = FactorType.Auto;
                // Parsing ignores case. A stored value that names no FactorType member, or a null
                // one, falls back to Auto instead of throwing.
                var parsed = Enum.TryParse(GetValue("factor"), true, out factor);
                return parsed ? factor : FactorType.Auto;
            }
            // The factor is stored in lower case, so Auto is written as "auto"; the getter's
            // case-insensitive parse reads it back.
            set { SetValue("factor", value.ToString().ToLowerInvariant()); }
        }

        public string IpAddress
        {
            get { return GetValue("ipaddr"); }
            set { SetValue("ipaddr", value); }
        }

        public string Passcode
        {
            get { return GetValue("passcode"); }
            set { SetValue("passcode", value); }
        }

        public string Path
        {
            get { return "/auth/v2/auth"; }
        }

        public string UserId
        {
            get { return GetValue("user_id"); }
            set { SetValue("user_id", value); }
        }

        public string Username
        {
            get { return GetValue("username"); }
            set { SetValue("username", value); }
        }
    }
}
