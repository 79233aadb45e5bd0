// Stand-in for System.DirectoryServices (Mono's reads every value as text, so binary objectGUID/objectSid arrive garbled, has no
// DirectoryEntry.Guid or Domain.GetCurrentDomain, and rejects AD-style filters such as "(| (mail=…))"): the LDAP work under
// DirectoryEntry and DirectorySearcher, over Novell.Directory.Ldap, which Mono ships.
//
// Where the domain controller is (an environment variable wins over the appSettings key of the program's .config):
//   DIRECTORYSERVICES_SERVER   / DirectoryServices.Server    host[:port] of the domain controller (port 389 unless given); it serves
//                                paths without a server (LDAP://DN, LDAP://) and paths that name the domain itself.
//   DIRECTORYSERVICES_DOMAIN   / DirectoryServices.Domain    DNS name of the domain (e.g. corp.calmemex.test): Domain.GetCurrentDomain().Name;
//                                LDAP://<that name>/… and LDAP://<its first label, the NetBIOS name>/… go to the server above.
//   DIRECTORYSERVICES_USERNAME / DirectoryServices.Username  the account a DirectoryEntry made without credentials binds as (on Windows,
//   DIRECTORYSERVICES_PASSWORD / DirectoryServices.Password  the process's own logon); unset: anonymous.
// A path's empty DN (LDAP://server, LDAP://) is the domain's root, the server's defaultNamingContext (else its first namingContexts).
// A user name the server refuses as a DN (a UPN, DOMAIN\name or name) is bound as the DN of the account with that UPN or sAMAccountName.
// Values are strings, except those of AD's binary attributes (below, or an attribute returned with ;binary), which are byte[].
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Novell.Directory.Ldap;

[assembly: AssemblyVersion("4.0.1.0")]
// the Protocols and AccountManagement stand-ins reach the server through these helpers and settings
[assembly: InternalsVisibleTo("System.DirectoryServices.Protocols")]
[assembly: InternalsVisibleTo("System.DirectoryServices.AccountManagement")]

namespace System.DirectoryServices
{
    internal static class Ldap
    {
        private const string PagedResultsOid = "1.2.840.113556.1.4.319";

        // AD's attributes of syntax Octet-String, SID or NT-Sec-Desc that directory code reads
        private static readonly HashSet<string> BinaryAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "objectGUID", "objectSid", "sIDHistory", "tokenGroups", "tokenGroupsGlobalAndUniversal", "tokenGroupsNoGCAcceptable",
            "securityIdentifier", "msExchMasterAccountSid", "msExchMailboxGuid", "mS-DS-ConsistencyGuid", "schemaIDGUID",
            "attributeSecurityGUID", "nTSecurityDescriptor", "msDS-AllowedToActOnBehalfOfOtherIdentity", "userCertificate",
            "userSMIMECertificate", "cACertificate", "thumbnailPhoto", "jpegPhoto", "photo", "logonHours", "userPassword",
            "unicodePwd", "dBCSPwd", "ntPwdHistory", "lmPwdHistory", "supplementalCredentials", "dnsRecord",
            "msExchBlockedSendersHash", "msExchSafeSendersHash", "msExchSafeRecipientsHash",
        };

        internal static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable("DIRECTORYSERVICES_" + name.ToUpperInvariant());
            if (string.IsNullOrEmpty(value))
                value = ConfigurationManager.AppSettings["DirectoryServices." + name];
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>
        /// LDAP://server/DN, LDAP://DN or LDAP://server: the server (null: the default) and the DN ("": the domain's root)
        /// </summary>
        internal static void ParsePath(string path, out string server, out string dn)
        {
            if (path == null || !path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase))
                throw new DirectoryServicesCOMException("Unknown error (0x80005000)", unchecked((int)0x80005000), null);
            string rest = path.Substring("LDAP://".Length);
            int slash = rest.IndexOf('/');
            while (slash > 0 && rest[slash - 1] == '\\')
                slash = rest.IndexOf('/', slash + 1);
            string first = slash < 0 ? rest : rest.Substring(0, slash);
            if (first.IndexOf('=') >= 0 || first.StartsWith("<"))
            {
                server = null;
                dn = rest;
            }
            else
            {
                server = first.Length == 0 ? null : first;
                dn = slash < 0 ? "" : rest.Substring(slash + 1);
            }
            dn = dn.Replace("\\/", "/");
        }

        /// <summary>
        /// The server to connect to for a server name (null: the default; the domain's own name: the default)
        /// </summary>
        internal static string Server(string server)
        {
            string domain = Setting("Domain");
            if (server == null || (domain != null && (server.Equals(domain, StringComparison.OrdinalIgnoreCase)
                                                      || server.Equals(domain.Split('.')[0], StringComparison.OrdinalIgnoreCase))))
                server = Setting("Server") ?? server;
            return server;
        }

        internal static LdapConnection Open(string server, string username, string password)
        {
            server = Server(server);
            if (server == null)
                throw new DirectoryServicesCOMException("The specified domain either does not exist or could not be contacted.", unchecked((int)0x8007054B), null);
            try
            {
                return Connect(server, username, password);
            }
            catch (LdapException e)
            {
                throw Error(e);
            }
        }

        /// <summary>
        /// A connection to server (host[:port], as Server gives it) bound as username (null: the settings' account; "": anonymous);
        /// failures are Novell's LdapException
        /// </summary>
        internal static LdapConnection Connect(string server, string username, string password)
        {
            if (username == null)
            {
                username = Setting("Username");
                password = Setting("Password");
            }

            int colon = server.LastIndexOf(':');
            var connection = new LdapConnection();
            try
            {
                connection.Connect(colon < 0 ? server : server.Substring(0, colon), colon < 0 ? 389 : int.Parse(server.Substring(colon + 1)));
                if (!string.IsNullOrEmpty(username))
                {
                    try
                    {
                        connection.Bind(3, username, password ?? "");
                    }
                    catch (LdapException e) when (e.ResultCode == LdapException.INVALID_DN_SYNTAX)
                    {
                        connection.Bind(3, AccountDn(connection, username), password ?? "");
                    }
                }
                return connection;
            }
            catch (LdapException)
            {
                Close(connection);
                throw;
            }
        }

        private static string AccountDn(LdapConnection connection, string username)
        {
            string name = EscapeFilterValue(username.Substring(username.IndexOf('\\') + 1));
            foreach (LdapEntry entry in Search(connection, DefaultNamingContext(connection), LdapConnection.SCOPE_SUB,
                         $"(|(userPrincipalName={name})(sAMAccountName={name}))", new[] { "1.1" }, 0, 1))
                return entry.DN;
            throw new LdapException("Invalid Credentials", LdapException.INVALID_CREDENTIALS, null);
        }

        internal static string EscapeFilterValue(string value)
        {
            var escaped = new StringBuilder();
            foreach (char c in value)
                escaped.Append(c == '\\' || c == '*' || c == '(' || c == ')' || c == '\0' ? "\\" + ((int)c).ToString("x2") : c.ToString());
            return escaped.ToString();
        }

        /// <summary>
        /// Unbinds and waits for the server to close the connection, so that Novell's reader thread ends by itself: Mono's Novell Disconnect
        /// closes the stream under a reader still reading (an unhandled ObjectDisposedException there ends the process) and aborts the reader
        /// </summary>
        internal static void Close(LdapConnection connection)
        {
            try
            {
                if (connection.Connected)
                {
                    connection.SendRequest(new LdapUnbindRequest(null), null);
                    SpinWait.SpinUntil(() => !connection.Connected, 5000);
                }
                connection.Disconnect();
            }
            catch (LdapException)
            {
                // not connected
            }
            catch (NullReferenceException)
            {
                // the server was slow to close: Disconnect aborted the reader thread, which may end (and clear its reference) first; it is closed
            }
        }

        internal static string DefaultNamingContext(LdapConnection connection)
        {
            LdapEntry root = connection.Read("", new[] { "defaultNamingContext", "namingContexts" });
            return (root.getAttribute("defaultNamingContext") ?? root.getAttribute("namingContexts"))?.StringValue
                   ?? throw new LdapException("No Such Object", LdapException.NO_SUCH_OBJECT, null);
        }

        /// <summary>
        /// AD accepts spaces between the parts of a filter ("(| (mail=…)(…))"); Novell's parser does not
        /// </summary>
        internal static string Normalize(string filter)
        {
            filter = Regex.Replace(filter.Trim(), @"\(\s+", "(");
            filter = Regex.Replace(filter, @"\(([&|!])\s+", "($1");
            return Regex.Replace(filter, @"\)\s+(?=[()])", ")");
        }

        /// <summary>
        /// The entries found, all of them in pages of pageSize when it is above 0; at most limit when it is above 0
        /// </summary>
        internal static List<LdapEntry> Search(LdapConnection connection, string baseDn, int scope, string filter, string[] attributes, int pageSize, int limit)
        {
            var entries = new List<LdapEntry>();
            byte[] cookie = new byte[0];
            do
            {
                var constraints = new LdapSearchConstraints { MaxResults = limit }; // the server stops at the limit (abandoning left a reply half read at Disconnect)
                if (pageSize > 0)
                    constraints.setControls(new LdapControl(PagedResultsOid, false, Signed(PagedRequest(pageSize, cookie))));
                LdapSearchResults results = connection.Search(baseDn, scope, filter, attributes, false, constraints);
                while (results.hasMore())
                {
                    LdapEntry entry;
                    try
                    {
                        entry = results.next();
                    }
                    catch (LdapReferralException)
                    {
                        continue; // AD refers to its other partitions; ADSI does not follow them either
                    }
                    catch (LdapException e) when (e.ResultCode == LdapException.SIZE_LIMIT_EXCEEDED)
                    {
                        return entries; // the server's limit: ADSI returns what came
                    }
                    entries.Add(entry);
                }
                cookie = pageSize > 0 ? PagedCookie(results.ResponseControls) : null;
            } while (cookie != null && cookie.Length > 0);
            return entries;
        }

        // pagedResultsControl value (RFC 2696): SEQUENCE { size INTEGER, cookie OCTET STRING }
        private static byte[] PagedRequest(int pageSize, byte[] cookie)
        {
            var size = new List<byte>();
            for (int rest = pageSize; rest > 0 || size.Count == 0; rest >>= 8)
                size.Insert(0, (byte)rest);
            if ((size[0] & 0x80) != 0)
                size.Insert(0, 0);
            var body = new List<byte> { 0x02 };
            body.AddRange(BerLength(size.Count));
            body.AddRange(size);
            body.Add(0x04);
            body.AddRange(BerLength(cookie.Length));
            body.AddRange(cookie);
            var value = new List<byte> { 0x30 };
            value.AddRange(BerLength(body.Count));
            value.AddRange(body);
            return value.ToArray();
        }

        private static IEnumerable<byte> BerLength(int length)
        {
            if (length < 0x80)
                return new[] { (byte)length };
            var bytes = new List<byte>();
            for (int rest = length; rest > 0; rest >>= 8)
                bytes.Insert(0, (byte)rest);
            bytes.Insert(0, (byte)(0x80 | bytes.Count));
            return bytes;
        }

        private static byte[] PagedCookie(LdapControl[] controls)
        {
            foreach (LdapControl control in controls ?? new LdapControl[0])
            {
                if (control.ID != PagedResultsOid)
                    continue;
                byte[] value = Bytes(control.getValue());
                int at = 1;
                ReadBerLength(value, ref at); // SEQUENCE
                at++;
                int sizeLength = ReadBerLength(value, ref at); // size
                at += sizeLength + 1;
                int length = ReadBerLength(value, ref at);
                var cookie = new byte[length];
                Buffer.BlockCopy(value, at, cookie, 0, length);
                return cookie;
            }
            return null;
        }

        private static int ReadBerLength(byte[] value, ref int at)
        {
            int first = value[at++];
            if (first < 0x80)
                return first;
            int length = 0;
            for (int i = 0; i < (first & 0x7f); i++)
                length = (length << 8) | value[at++];
            return length;
        }

        internal static sbyte[] Signed(byte[] bytes)
        {
            var signed = new sbyte[bytes.Length];
            Buffer.BlockCopy(bytes, 0, signed, 0, bytes.Length);
            return signed;
        }

        internal static byte[] Bytes(sbyte[] signed)
        {
            var bytes = new byte[signed.Length];
            Buffer.BlockCopy(signed, 0, bytes, 0, signed.Length);
            return bytes;
        }

        /// <summary>
        /// An entry's DN as AD writes it: its distinguishedName when it has one (slapd lower-cases the attribute types)
        /// </summary>
        internal static string Dn(LdapEntry entry) => entry.getAttribute("distinguishedName")?.StringValue ?? entry.DN;

        /// <summary>
        /// An entry's attributes by name: byte[] values for binary attributes, strings for the rest
        /// </summary>
        internal static Dictionary<string, object[]> Attributes(LdapEntry entry)
        {
            var attributes = new Dictionary<string, object[]>(StringComparer.OrdinalIgnoreCase);
            foreach (LdapAttribute attribute in entry.getAttributeSet())
            {
                string name = LdapAttribute.getBaseName(attribute.Name);
                object[] values;
                if (BinaryAttributes.Contains(name) || attribute.Name.IndexOf(";binary", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    sbyte[][] raw = attribute.ByteValueArray;
                    values = new object[raw.Length];
                    for (int i = 0; i < raw.Length; i++)
                        values[i] = Bytes(raw[i]);
                }
                else
                {
                    string[] text = attribute.StringValueArray;
                    values = new object[text.Length];
                    text.CopyTo(values, 0);
                }
                attributes[name] = values;
            }
            return attributes;
        }

        /// <summary>
        /// An LDAP failure as ADSI reports it
        /// </summary>
        internal static Exception Error(LdapException e)
        {
            switch (e.ResultCode)
            {
                case LdapException.NO_SUCH_OBJECT:
                    return new DirectoryServicesCOMException("There is no such object on the server.", unchecked((int)0x80072030), e);
                case LdapException.INVALID_CREDENTIALS:
                    return new DirectoryServicesCOMException("The user name or password is incorrect.", unchecked((int)0x8007052E), e);
                case LdapException.SERVER_DOWN:
                case LdapException.CONNECT_ERROR:
                    return new DirectoryServicesCOMException("The server is not operational.", unchecked((int)0x8007203A), e);
                default:
                    return new DirectoryServicesCOMException(e.Message + (string.IsNullOrEmpty(e.LdapErrorMessage) ? "" : " " + e.LdapErrorMessage),
                        unchecked((int)0x80072020), e);
            }
        }
    }
}
