/*
 * Holds directory server connection details and derives from them a NetworkCredential and a domain
 * distinguished name.
 */
namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    using System.Net;
    using System.Text;

    public class ConnectionSettings
    {
        /// <summary>
        /// The four-argument constructor chains here, so Protocol starts as "LDAP" unless it is set
        /// later.
        /// </summary>
        public ConnectionSettings()
        {
            Protocol = "LDAP";
        }

        public ConnectionSettings(string server, string username, string password, string domain)
            : this()
        {
            Server = server;
            Username = username;
            Password = password;
            Domain = domain;
        }

        public int ConnectionSettingsId { get; set; }


        public string Server { get; set; }


        public string Username { get; set; }


        public string Domain { get; set; }


        public string Password { get; set; }

        public string Protocol { get; set; }


        public NetworkCredential GetNetworkCredentials()
        {
            string username = Username;
            string realm = string.Format("@{0}", Domain);
            if (username.Contains(realm))
            {
                username = username.Replace(realm, "");
            }

            return new NetworkCredential(username, Password, Domain);
        }

        /// <summary>
        /// Turns each dot-separated label into a DC component and trims the last comma, so
        /// "corp.example.com" gives "DC=corp,DC=example,DC=com".
        /// </summary>
        public string GetDomainDn()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var part in Domain.Split('.'))
            {
                sb.Append(string.Format("DC={0},", part));
            }

            return sb.ToString().TrimEnd(',');
        }
    }
}
