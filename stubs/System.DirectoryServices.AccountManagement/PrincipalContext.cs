// Stand-in for System.DirectoryServices.AccountManagement (absent from Mono): PrincipalContext, ContextType, ContextOptions and the
// exceptions (PrincipalException, PrincipalOperationException, PasswordException), over Novell.Directory.Ldap, which Mono ships.
// Where the domain controller is comes from the System.DirectoryServices stand-in's settings (see its Ldap.cs): a context without a name,
// or naming the domain (DIRECTORYSERVICES_DOMAIN) or its NetBIOS name, reaches DIRECTORYSERVICES_SERVER; a context without a user name
// works as DIRECTORYSERVICES_USERNAME/_PASSWORD (on Windows, the process's own logon). Every context type is served as a domain; the
// container (none: the domain's root) is where searches and FindByIdentity look. Nothing is held open: each call connects and binds.
using System.Collections.Generic;
using N = Novell.Directory.Ldap;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2
    }

    [Flags]
    public enum ContextOptions
    {
        Negotiate = 1,
        SimpleBind = 2,
        SecureSocketLayer = 4,
        Signing = 8,
        Sealing = 16,
        ServerBind = 32
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name, string container) : this(contextType, name, container, null, null)
        {
        }

        public PrincipalContext(ContextType contextType, string name, string container, string userName, string password)
        {
            ContextType = contextType;
            Name = name;
            Container = string.IsNullOrEmpty(container) ? null : container;
            UserName = userName;
            Password = password;
        }

        public ContextType ContextType { get; }
        public string Name { get; }
        public string Container { get; }
        public string UserName { get; }
        internal string Password { get; }

        public void Dispose()
        {
        }

        /// <summary>
        /// A connection bound as username (null: the context's account); failures are Novell's
        /// </summary>
        internal N.LdapConnection Connect(string username, string password)
        {
            string server = Ldap.Server(Name);
            if (server == null)
                throw new N.LdapException("The server could not be contacted.", N.LdapException.CONNECT_ERROR, null);
            return username == null ? Ldap.Connect(server, UserName, Password) : Ldap.Connect(server, username, password);
        }

        /// <summary>
        /// Runs work on a connection bound as the context's account; an LDAP failure is a PrincipalOperationException
        /// </summary>
        internal T Run<T>(Func<N.LdapConnection, T> work)
        {
            N.LdapConnection connection = null;
            try
            {
                connection = Connect(null, null);
                return work(connection);
            }
            catch (N.LdapException e)
            {
                throw PrincipalOperationException.From(e);
            }
            finally
            {
                if (connection != null)
                    Ldap.Close(connection);
            }
        }

        internal string Root(N.LdapConnection connection) => Container ?? Ldap.DefaultNamingContext(connection);

        /// <summary>
        /// The users and groups under the container (wholeDomain: in the whole domain) that filter finds
        /// </summary>
        internal List<Principal> Search(string filter, bool wholeDomain = false) => Run(connection =>
        {
            var found = new List<Principal>();
            foreach (N.LdapEntry entry in Ldap.Search(connection, wholeDomain ? Ldap.DefaultNamingContext(connection) : Root(connection), N.LdapConnection.SCOPE_SUB, filter, null, 1000, 0))
            {
                Principal principal = Principal.From(this, entry);
                if (principal != null)
                    found.Add(principal);
            }
            return found;
        });

        /// <summary>
        /// The user or group at each DN that filter matches (those that are neither or absent are left out)
        /// </summary>
        internal List<Principal> Read(IEnumerable<string> dns, string filter = "(objectClass=*)") => Run(connection =>
        {
            var found = new List<Principal>();
            foreach (string dn in dns)
            {
                List<N.LdapEntry> entries;
                try
                {
                    entries = Ldap.Search(connection, dn, N.LdapConnection.SCOPE_BASE, filter, null, 0, 1);
                }
                catch (N.LdapException e) when (e.ResultCode == N.LdapException.NO_SUCH_OBJECT)
                {
                    continue;
                }
                foreach (N.LdapEntry entry in entries)
                {
                    Principal principal = Principal.From(this, entry);
                    if (principal != null)
                        found.Add(principal);
                }
            }
            return found;
        });
    }

    public abstract class PrincipalException : SystemException
    {
        protected PrincipalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A failure of the directory; InnerException is the System.DirectoryServices stand-in's DirectoryServicesCOMException (HResult as ADSI's)
    /// or a COMException with the Win32 HResult AD gives
    /// </summary>
    public class PrincipalOperationException : PrincipalException
    {
        public PrincipalOperationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal static PrincipalOperationException From(N.LdapException e)
        {
            Exception inner = Ldap.Error(e);
            return new PrincipalOperationException(inner.Message, inner);
        }
    }

    /// <summary>
    /// A password refused: InnerException.HResult is 0x80070056 (the old password is wrong) or 0x800708C5 (the policy refuses the new one)
    /// </summary>
    public class PasswordException : PrincipalException
    {
        public PasswordException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
