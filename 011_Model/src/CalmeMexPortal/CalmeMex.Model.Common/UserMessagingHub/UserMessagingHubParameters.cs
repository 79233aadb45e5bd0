/*
 * Builds the signed query string for the user messaging hub, either from raw session values or
 * from a login result.
 */
using CalmeMex.Model.Common.V3Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class UserMessagingHubParameters
    {
        public string SystemUserIdentifier { get; set; }
        public string AccountIdentifier { get; set; }

        public static string GenerateQueryString(string sessionIdentifier, string systemUserIdentifier, int? userSessionId, Func<string, string, string> signatureGenerator)
        {
            // The signature is computed over the raw user id and session id, and then both values
            // are URL-encoded. For example, user "a b" gives "SystemUserIdentifier=a+b&sig=...".
            var qs = new Dictionary<string, string>
            {
                { nameof(SystemUserIdentifier), WebUtility.UrlEncode(systemUserIdentifier) },
                { "sig", WebUtility.UrlEncode(signatureGenerator(systemUserIdentifier, sessionIdentifier)) },
            };
            // The session id is appended only when present, written as plain digits.
            if (userSessionId.HasValue) qs.Add("UserSessionId", userSessionId.Value.ToString());
            
            // Pairs are joined with "&" and no leading "?", so the caller adds any separator.
            return string.Join("&", qs.Select(o => $"{o.Key}={o.Value}"));
        }

        /// <summary>
        /// Takes the session and user identifiers and the session id from the login result.
        /// </summary>
        public static string GenerateQueryString(LoginResult3 loginResult, Func<string, string, string> signatureGenerator)
            => GenerateQueryString(loginResult.SessionIdentifier, loginResult.SystemUserIdentifier, loginResult.UserSessionId, signatureGenerator);
    }
}
