/*
 * Holds the server address, domain and credentials for an Active Directory connection and derives
 * the network credential and the domain's distinguished name from them. Validate records any
 * missing values in ErrorMessage.
 */
using System;
using System.Net;
using System.Text;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.ActiveDirectory.Dto;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.AD
{
    public class DomainConnectionSettings
    {
        public AdDirectoryModel AdDirectoryModel { get; private set; }

        public string DomainServerHostIp { get; set; }

        public string Username { get; set; }

        public string Domain { get; set; }

        public string Password { get; set; }

        public string Protocol { get; set; }

        public string ErrorMessage { get; private set; }

        public DomainConnectionSettings()
        {
            // LDAP is the default protocol, and the other constructors chain here so it is always
            // set.
            Protocol = "LDAP";

        }

        public DomainConnectionSettings(string domainServerHostIp, string username, string password, string domain) : this()
        {
            DomainServerHostIp = domainServerHostIp;
            Username = username;
            Password = password;
            Domain = domain;
        }

        /// <summary>
        /// Only the server and domain are filled in, so Username and Password stay null until set,
        /// and Validate reports them as missing.
        /// </summary>
        public DomainConnectionSettings(AdDirectoryModel domainInstance, AdcSettings settings) : this()
        {
            DomainServerHostIp = domainInstance.Server;
            Domain = settings.DomainName;
        }

        public NetworkCredential GetNetworkCredentials()
        {
            var username = Username;
            var replaceUserName = "@" + Domain;
            if (username.Contains(replaceUserName))
            {
                username = username.Replace(replaceUserName, "");
            }
            return new NetworkCredential(username, Password, Domain);
        }

        public string GetDomainDn()
        {
            var result = new StringBuilder();

            // Each dot-separated label becomes a DC component, so "corp.local" gives
            // "DC=corp,DC=local" once the trailing comma is trimmed.
            var domainSegments = Domain.Split('.');
            foreach(var segment in domainSegments)
            {
                result.Append("DC=" + segment + ",");
            }

            return result.ToString().TrimEnd(',');
        }

        public bool Validate()
        {
            ErrorMessage = string.Empty;
            var result = string.Empty;

            if (string.IsNullOrEmpty(DomainServerHostIp))
            {
                result += "DomainServerHostIp ";
            }

            if (string.IsNullOrEmpty(Domain))
            {
                result += "Domain ";
            }

            if (string.IsNullOrEmpty(Username))
            {
                result += "AdUserName ";
            }

            if (string.IsNullOrEmpty(Password))
            {
                result += "AdPassword ";
            }

            // True means something is missing. For example, a missing Domain and Password give
            // "Missing Server Values: Domain AdPassword ".
            var missingArgs = result != string.Empty;
            if (missingArgs)
            {
                ErrorMessage = "Missing Server Values: " + result;
            }


            return missingArgs;


        }
    }
}
