// Stand-in for System.DirectoryServices.Protocols (Mono's throws NotImplementedException): the LDAP connection types 014's ActiveDirectoryResponder names; binding is not implemented here yet.
using System.Net;

namespace System.DirectoryServices.Protocols
{
    public enum AuthType
    {
        Anonymous = 0,
        Basic = 1,
        Negotiate = 2,
        Ntlm = 3,
        Digest = 4,
        Sicily = 5,
        Dpa = 6,
        Msn = 7,
        External = 8,
        Kerberos = 9
    }

    public class LdapDirectoryIdentifier
    {
        public LdapDirectoryIdentifier(string server)
        {
            Servers = new[] { server };
        }

        public string[] Servers { get; }
    }

    public class LdapSessionOptions
    {
        public bool Sealing { get; set; }
        public bool Signing { get; set; }
    }

    public class LdapException : Exception
    {
        public LdapException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    public class LdapConnection : IDisposable
    {
        public LdapConnection(LdapDirectoryIdentifier identifier, NetworkCredential credential, AuthType authType)
        {
            Directory = identifier;
            Credential = credential;
            AuthType = authType;
        }

        public LdapDirectoryIdentifier Directory { get; }
        public NetworkCredential Credential { get; }
        public AuthType AuthType { get; }
        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();

        /// <summary>
        /// Not implemented here, as in Mono's own copy
        /// </summary>
        public void Bind()
        {
            throw new NotImplementedException("LDAP bind is not implemented by this System.DirectoryServices.Protocols stand-in.");
        }

        public void Dispose()
        {
        }
    }
}
