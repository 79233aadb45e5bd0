/*
 * Holds the service's configuration values and checks that the required ones are present. Most
 * string settings are stored as given and trimmed only when read, with null passing through as
 * null, so surrounding whitespace never reaches callers. Validate fills ErrorMessage as a side
 * effect. QueryFilters derives a list of separate parenthesised filters from the single
 * QueryFilter string on every read.
 */
using System.Net;
using CalmeMex.Logging;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TransportType = CalmeMex.Logging.TransportType;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    public class EdsSettings
    {
        public const bool ProxyBypassOnLocal = true;

        private string _customDomain;
        private string _apiKey;
        private string _apiProxy;
        private string _accountIdentifier;
        private string _securityToken;
        private string _tenantId;
        private string _clientId;
        private string _clientSecret;
        private string _syslogHost;

        public string CustomDomain
        {
            // The backing field keeps the raw value and only the getter trims. The other trimmed
            // properties below repeat this pattern.
            get
            {
                if (_customDomain == null) return null;
                return _customDomain.Trim();
            }
            set => _customDomain = value;
        }

        public string ApiKey
        {
            get
            {
                if (_apiKey == null) return null;
                return _apiKey.Trim();
            }
            set => _apiKey = value;
        }

        public string ApiProxy
        {
            get
            {
                if (_apiProxy == null) return null;
                return _apiProxy.Trim();
            }
            set => _apiProxy = value;
        }

        public bool ApiProxyUseDefaultCredentials { get; set; }

        public string ApiProxyUsername { get; set; }

        public string ApiProxyPassword { get; set; }

        public string AccountIdentifier
        {
            get
            {
                if (_accountIdentifier == null) return null;
                return _accountIdentifier.Trim();
            }
            set => _accountIdentifier = value;
        }

        public string SecurityToken
        {
            get
            {
                if (_securityToken == null) return null;
                return _securityToken.Trim();
            }
            set => _securityToken = value;
        }

        public string TenantId
        {
            get
            {
                if (_tenantId == null) return null;
                return _tenantId.Trim();
            }
            set => _tenantId = value;
        }

        public string ClientId
        {
            get
            {
                if (_clientId == null) return null;
                return _clientId.Trim();
            }
            set => _clientId = value;
        }

        public string ClientSecret
        {
            get
            {
                if (_clientSecret == null) return null;
                return _clientSecret.Trim();
            }
            set => _clientSecret = value;
        }

        public LogLevel LogLevel { get; set; }

        public string EncryptedAccountPrivateKeyPem { get; set; }

        public string DecryptedAccountPrivateKeyPem { get; set; }

        /// <summary>
        /// Written only by Validate, which leaves it empty when nothing is missing.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public int CloudDirectoryId { get; set; }

        public string AccountName { get; set; }

        public bool UploadUserAttributeChanges { get; set; }

        public bool EnableSyslogLogging { get; set; }

        public string SyslogHost
        {
            get
            {
                if (_syslogHost == null) return null;
                return _syslogHost.Trim();
            }
            set => _syslogHost = value;
        }

        public int SyslogPort { get; set; }

        public Facility SyslogFacility { get; set; }

        public TransportType SyslogTransportType { get; set; }

        public bool EnableDomainMonitor { get; set; }

        public bool EscapeDistinguishedNames { get; set; }

        public string QueryFilter { get; set; }

        /// <summary>
        /// Built fresh on each read from QueryFilter. When the trimmed text starts with '(' and
        /// ends with ')', each top-level balanced group becomes one entry with its outer
        /// parentheses removed. For example, "(&amp;(objectClass=user)(mail=*))(cn=x)" gives
        /// "&amp;(objectClass=user)(mail=*)" and "cn=x". Otherwise the whole text is one entry.
        /// Blank entries are dropped, so a null or blank QueryFilter gives an empty list.
        /// </summary>
        public List<string> QueryFilters
        {
            get
            {
                var qf = (QueryFilter ?? string.Empty).Trim();
                var filters = new List<string>();
                if (qf.StartsWith("(") && qf.EndsWith(")"))
                {
                    // Balancing-group pattern: each '(' pushes a capture onto c and each ')' pops
                    // one. The atomic group prevents backtracking, and the conditional fails the
                    // match while c is not empty, so only balanced groups match and text between
                    // groups is skipped.
                    var regex = new Regex(@"\((?>\((?<c>)|[^()]+|\)(?<-c>))*(?(c)(?!))\)");
                    var matches = regex.Matches(qf);

                    foreach (Match match in matches)
                        filters.Add(TrimParentheses(match.Value));
                }
                else
                {
                    filters.Add(qf);
                }

                filters.RemoveAll(string.IsNullOrWhiteSpace);
                return filters;
            }
        }

        /// <summary>
        /// LogLevel starts at Info, and every other value keeps its type default until it is set.
        /// </summary>
        public EdsSettings()
        {
            LogLevel = LogLevel.Info;
        }

        /// <summary>
        /// Returns true when at least one required value is missing. Because the getters trim, a
        /// whitespace-only ApiKey, AccountIdentifier, TenantId, ClientId or ClientSecret counts as
        /// missing, while QueryFilter is checked untrimmed. With ApiKey and TenantId empty,
        /// ErrorMessage becomes "Missing Configuration Values: ApiKey, TenantId" once the trailing
        /// ", " is cut.
        /// </summary>
        public bool Validate()
        {
            ErrorMessage = string.Empty;

            var missingValues = string.Empty;

            if (string.IsNullOrEmpty(ApiKey)) missingValues += "ApiKey, ";
            if (string.IsNullOrEmpty(AccountIdentifier)) missingValues += "AccountIdentifier, ";
            if (string.IsNullOrEmpty(TenantId)) missingValues += "TenantId, ";
            if (string.IsNullOrEmpty(ClientId)) missingValues += "ClientId, ";
            if (string.IsNullOrEmpty(ClientSecret)) missingValues += "ClientSecret, ";
            if (string.IsNullOrEmpty(QueryFilter)) missingValues += "QueryFilter, ";

            var hasMissingValues = missingValues != string.Empty;

            if (hasMissingValues)
                ErrorMessage = "Missing Configuration Values: " + missingValues.TrimEnd(',', ' ');
            
            return hasMissingValues;
        }
        
        /// <summary>
        /// Removes at most one leading '(' and one trailing ')' and then trims, so "( a=1 )"
        /// becomes "a=1".
        /// </summary>
        private static string TrimParentheses(string s)
        {
            var value = s.StartsWith("(") ? s.Substring(1) : s;

            if (value.EndsWith(")"))
                value = value.Substring(0, value.Length - 1);
            
            return value.Trim();
        }
    }
}
