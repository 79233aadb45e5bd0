using System;
using System.Collections.Generic;
using CalmeMex.Logging;
using System.Net;
using System.Text.RegularExpressions;
using TransportType = CalmeMex.Logging.TransportType;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    /// <summary>
    /// Service configuration. Most string properties trim on read and pass null through, so callers
    /// must handle null but never see surrounding whitespace; setters store the raw value.
    /// </summary>
    public class AdcSettings
    {
        /// <summary>
        /// Proxy bypass on local
        /// </summary>
        public const bool ProxyBypassOnLocal = true;

        private string _customDomain;
        private string _apiKey;
        private string _apiProxy;
        private string _accountIdentifier;
        private string _securityToken;
        private string _domainServerHostnameIp;
        private string _domainName;
        private string _adUserName;
        private string _hostname;
        private string _agentUrl;
        private string _filterBaseDn;
        private string _syslogHost;

       /// <summary>
        /// Gets or sets the domains domain that will be used for uploading and downloading data.
        /// </summary>
        public String CustomDomain
        {
            get
            {
                if (_customDomain == null)
                {
                    return null;
                }
                return _customDomain.Trim();
            }
            set { _customDomain = value; }
        }

        /// <summary>
        /// Gets or sets the API key identifying the MyDirectory account we are syncing the AD for.
        /// </summary>
        public string ApiKey
        {
            get
            {
                if (_apiKey == null)
                {
                    return null;
                }
                return _apiKey.Trim();
            }
            set { _apiKey = value; }
        }

        /// <summary>
        /// Gets or sets the proxy URL through which HTTP requests for the CalmeMex API will be tunneled.
        /// </summary>
        /// <remarks>
        /// If the value is <c>null</c> or empty, no proxy is used.
        /// </remarks>
        public String ApiProxy
        {
            get
            {
                if (_apiProxy == null)
                {
                    return null;
                }
                return _apiProxy.Trim();
            }
            set
            {
                _apiProxy = value;
            }
        }

        ///<summary>
        ///<c>true</c> to use the default system credentials for the proxy server; <c>false</c> to use <see cref="ApiProxyUsername"/> and <see cref="ApiProxyPassword"/>.
        ///</summary>
        public bool ApiProxyUseDefaultCredentials { get; set; }

        ///<summary>
        ///Gets or sets the username to be sent to the proxy server when <see cref="ApiProxyUseDefaultCredentials"/> is <c>false</c>.
        ///</summary>
        public String ApiProxyUsername { get; set; }

        ///<summary>
        ///Gets or sets the password to be sent to the proxy server when <see cref="ApiProxyUseDefaultCredentials"/> is <c>false</c>.
        ///</summary>
        public String ApiProxyPassword { get; set; }

        /// <summary>
        /// Gets or sets the account identifier identifying the MyDirectory account we are syncing the AD for.
        /// </summary>
        /// <remarks>
        /// Used to generate the REST requests towards the CalmeMex API.
        /// </remarks>
        public string AccountIdentifier
        {
            get
            {
                if (_accountIdentifier == null)
                {
                    return null;
                }
                return _accountIdentifier.Trim();
            }
            set { _accountIdentifier = value; }
        }
        /// <summary>
        /// Gets or sets the X-MIMEVEL-SEC value used in any response from the AD Connector service.
        /// </summary>
        /// <remarks>
        /// Invalidates all cookies stored in users' wallets.
        /// </remarks>
        public string SecurityToken
        {
            get
            {
                if (_securityToken == null)
                {
                    return null;
                }
                return _securityToken.Trim();
            }
            set { _securityToken = value; }
        }

        /// <summary>
        /// Gets or sets the hostname/IP of the AD Domain Server we want to connect to.
        /// </summary>
        public string DomainServerHostnameIp
        {
            get
            {
                if (_domainServerHostnameIp == null)
                {
                    return null;
                }
                return _domainServerHostnameIp.Trim();
            }
            set { _domainServerHostnameIp = value; }
        }

        /// <summary>
        /// Gets or sets the AD Domain we broker access for.
        /// </summary>
        public string DomainName
        {
            get
            {
                if (_domainName == null)
                {
                    return null;
                }
                return _domainName.Trim();
            }
            set { _domainName = value; }
        }

        /// <summary>
        /// Gets or sets the user account we will use for querying AD.
        /// </summary>
        public string AdUserName
        {
            get
            {
                if (_adUserName == null)
                {
                    return null;
                }
                return _adUserName.Trim();
            }
            set { _adUserName = value; }
        }

        /// <summary>
        /// Gets or sets the hostname this instance of the ADC is bound with.
        /// </summary>
        /// <remarks>
        /// Can be '*' for any hostname.
        /// </remarks>
        public string Hostname
        {
            get
            {
                if (_hostname == null)
                {
                    return null;
                }
                return _hostname.Trim();
            }
            set { _hostname = value; }
        }

        #region V1.0.5 properties

        /// <summary>
        /// Gets or sets the URL where the agent will listen on for incoming traffic from the wallet.
        /// </summary>
        public string AgentURL
        {
            get
            {
                if (_agentUrl == null)
                {
                    return null;
                }
                return _agentUrl.Trim();
            }
            set { _agentUrl = value; }
        }

        /// <summary>
        /// Gets the hostname of this agent from the agent URL
        /// </summary>
        public string AgentHost
        {
            get
            {
                Uri url;
                // AgentURL must be absolute. A relative or unparsable value, or null, yields null
                // here.
                if (!Uri.TryCreate(AgentURL, UriKind.Absolute, out url)) return null;

                return url.Host;
            }
        }

        /// <summary>
        /// Gets the protocol of this agent from the agent URL
        /// </summary>
        public string AgentProtocol
        {
            get
            {
                Uri url;
                if (!Uri.TryCreate(AgentURL, UriKind.Absolute, out url)) return null;

                return url.Scheme;
            }
        }

        /// <summary>
        /// Gets and sets the selected IP address of this agent
        /// </summary>
        public IPAddress AgentSelectedIp { get; set; }

        /// <summary>
        /// Gets the list of IP addresses of this agent (from the agent URL)
        /// </summary>
        public List<IPAddress> AgentIps
        {
            get
            {
                // An unusable host gives an empty list, never null.
                if (string.IsNullOrWhiteSpace(AgentHost))
                {
                    return new List<IPAddress>();
                }

                try
                {
                    // Every read of this property performs a fresh DNS lookup.
                    var ips = Dns.GetHostEntry(AgentHost);

                    if (ips != null && ips.AddressList.Length > 0)
                    {
                        // When present, the wildcard address is always at index 0, ahead of the
                        // resolved addresses.
                        var adaptors = new List<IPAddress>
                        {
                            //empty ip address will bind to all 
                            IPAddress.Parse("0.0.0.0")
                        };

                        adaptors.AddRange(ips.AddressList);
                        return adaptors;
                    }
                }
                catch
                {
                    //suppress any exceptions
                }
                // A DNS failure and an empty answer both end here, so callers cannot tell them
                // apart.
                return new List<IPAddress>();

            }
        }

        /// <summary>
        /// Gets the port of this agent from the agent URL
        /// </summary>
        public int AgentPort
        {
            get
            {
                Uri url;
                if (!Uri.TryCreate(AgentURL, UriKind.Absolute, out url)) return 0;

                // When the URL has no explicit port, Uri supplies the scheme default, for example
                // 443 for https. A result of 0 means AgentURL was missing or not absolute.
                return url.Port;
            }
        }

        /// <summary>
        /// Gets or sets the base DN of this agent's directory.
        /// </summary>
        public string FilterBaseDn
        {
            get
            {
                if (_filterBaseDn == null)
                {
                    return null;
                }
                return _filterBaseDn.Trim();
            }
            set { _filterBaseDn = value; }
        }

        /// <summary>
        /// Gets or sets the query to use when searching for users and groups in the AD.
        /// </summary>
        public string FilterQuery { get; set; }

        /// <summary>
        /// Gets a list of hostnames in [ <see cref="FilterQuery"/> ].
        /// </summary>
        /// <remarks>
        /// See https://msdn.microsoft.com/en-us/library/aa746475(v=vs.85).aspx for examples.
        /// </remarks>
        public List<string> FilterQueryDns
        {
            get
            {
                // FilterQuery must not be null here. Validate reports it as missing.
                var filter = FilterQuery.Trim();
                var dns = new List<string>();
                // Example: "(cn=a)(cn=b)" yields "cn=a" and "cn=b". A single outer group
                // "((x)(y))" is matched whole and yields "(x)(y)".
                if (filter.StartsWith("(") && filter.EndsWith(")"))
                {   //if we have a complex LDAP query
                    // A balancing group matches each top-level parenthesised group with its
                    // nesting intact. (?(c)(?!)) rejects a match whose opening parentheses are not
                    // all closed.
                    Regex re = new Regex(@"\((?>\((?<c>)|[^()]+|\)(?<-c>))*(?(c)(?!))\)");
                    foreach (Match m in re.Matches(filter))
                        dns.Add(TrimParentheses(m.Value));
                }
                else
                {   //simple LDAP query, just use the value from the AdcSettings
                    dns.Add(filter);
                }
                // Drops entries from empty groups such as "()" and from a blank filter.
                dns.RemoveAll(o => string.IsNullOrWhiteSpace(o));

                return dns;
            }
        }

        /// <summary>
        /// Gets or sets the logging level.
        /// </summary>
        public LogLevel LogLevel { get; set; }

        /// <summary>
        /// Gets or sets the encrypted private key that the ADC used to communicate to the API Endpoint
        /// </summary>
        public string EncryptedAccountPrivateKeyPem { get; set; }

        /// <summary>
        /// Gets the decrypted private key that is stored, and also used by the WebAppHub (SignalR)
        /// </summary>
        public string DecryptedAccountPrivateKeyPem { get; set; }

        #endregion V1.0.5 properties

        /// <summary>
        /// Gets the error message from the last <see cref="Validate"/> call, if any.
        /// </summary>
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Gets or sets the account directory identifier.
        /// </summary>
        public int AccountDirectoryId { get; set; }

        /// <summary>
        /// Gets or sets the boolean indicating whether or not to upload attribute changes when the ADC detects them. 
        /// </summary>
        public bool UploadUserAttributeChanges { get; set; }

        /// <summary>
        /// Gets or sets the boolean indicating whether or not to use Group Monitoring when the ADC detects them. 
        /// </summary>
        public bool EnableWmiGroupMonitoring { get; set; }

        /// <summary>
        /// Gets or sets the boolean indicating whether or not to use Syslog for logging. 
        /// </summary>
        public bool EnableSyslogLogging { get; set; }

        /// <summary>
        /// Gets or sets the Syslog server host. 
        /// </summary>
        public string SyslogHost {
            get
            {
                if (_syslogHost == null)
                {
                    return null;
                }
                return _syslogHost.Trim();
            }
            set
            {
                _syslogHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the Syslog server port. 
        /// </summary>
        public int SyslogPort { get; set; }

        /// <summary>
        /// Gets or sets the Syslog server facility. 
        /// </summary>
        public Facility SyslogFacility { get; set; }

        /// <summary>
        /// Gets or sets the Syslog server transport type. 
        /// </summary>
        public TransportType SyslogTransportType { get; set; }

        /// <summary>
        /// Gets or sets the value to enable local cache feature. 
        /// </summary>
        public bool EnableLocalCache { get; set; }

        /// <summary>
        /// Gets or sets the value of the local cache max age in hours. 
        /// </summary>
        public int LocalCacheMaxAge { get; set; }

        /// <summary>
        /// Gets or sets the value of the local cache update interval in hours. 
        /// </summary>
        public int LocalCacheUpdateInterval { get; set; }

        /// <summary>
        /// Gets or sets the value to enable domain monitor feature. 
        /// </summary>
        public bool EnableDomainMonitor { get; set; }

        /// <summary>
        /// Gets or sets the value to enable am ampersand to be escaped when creating distinguished names
        /// </summary>
        public bool EscapeDistinguishedNames { get; set; }

        // read and written by AdcSettingsHelper
        public string ApiServer { get; set; }
        public string ServiceName { get; set; }
        public bool EnableUdpDiscovery { get; set; }
        public int UdpDiscoveryPort { get; set; }
        #region Constructors

        /// <summary>
        /// Initializes a new instance of this type with default settings.
        /// </summary>
        public AdcSettings()
        {
            // Defaults are the most verbose log level and the '*' any-hostname wildcard.
            LogLevel = LogLevel.Trace;
            Hostname = "*";
        }

        #endregion Constructors
        #region Validation

        /// <summary>
        /// Checks this instance for missing configuration values.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if any required configuration values are missing; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>
        /// After calling this method, if the settings are invalid, <see cref="ErrorMessage"/> will be populated with an English summary of why the settings are invalid.
        /// </remarks>
        public bool Validate()
        {
            // Reset so a message from an earlier failed call does not linger.
            ErrorMessage = string.Empty;

            string val = string.Empty;

            // The getters trim, so whitespace-only values count as missing. FilterQuery is read
            // untrimmed, so a whitespace-only query passes.
            if (String.IsNullOrEmpty(ApiKey)) val += "ApiKey, ";
            if (String.IsNullOrEmpty(AccountIdentifier)) val += "AccountIdentifier, ";
            if (String.IsNullOrEmpty(SecurityToken)) val += "SecurityToken, ";
            if (String.IsNullOrEmpty(DomainServerHostnameIp)) val += "DomainHostIp, ";
            if (String.IsNullOrEmpty(DomainName)) val += "DomainName, ";
            if (String.IsNullOrEmpty(AgentURL)) val += "AgentURL, ";

            if (String.IsNullOrEmpty(FilterBaseDn)) val += "Base DN, ";
            // TrimEnd removes the trailing ", " from whichever name ends up last.
            if (String.IsNullOrEmpty(FilterQuery)) val += "Query";

            bool hasMissingValues = (val != string.Empty);

            if (hasMissingValues)
            {
                // Example: with ApiKey and DomainName missing this gives "Missing Configuration
                // Values: ApiKey, DomainName".
                ErrorMessage = "Missing Configuration Values: " + val.TrimEnd(new[] { ',', ' ' });
            }

            // Returns true when the settings are invalid.
            return hasMissingValues;
        }

        #endregion Validation

        /// <summary>
        /// Removes at most one leading and one trailing parenthesis, so "((a))" becomes "(a)".
        /// </summary>
        private static string TrimParentheses(string s)
        {
            string trimmed = s.StartsWith("(") ? s.Substring(1) : s;
            if (trimmed.EndsWith(")")) trimmed = trimmed.Substring(0, trimmed.Length - 1);
            return trimmed.Trim();
        }
    }
}
