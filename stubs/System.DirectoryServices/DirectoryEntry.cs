// Stand-in for System.DirectoryServices.DirectoryEntry, DirectoryEntries and DirectoryEntryConfiguration (see Ldap.cs): an object of the
// directory by its path (LDAP://server/DN, LDAP://DN, LDAP://server), read over LDAP when its properties or children are first asked for.
// No connection is held between calls, so Close and Dispose have nothing to release.
using System.Collections;
using System.Collections.Generic;
using Novell.Directory.Ldap;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private readonly string _path;
        private readonly string _username;
        private readonly string _password;
        private bool _parsed;
        private string _server;
        private string _dn;

        public DirectoryEntry(string path) : this(path, null, null)
        {
        }

        public DirectoryEntry(string path, string username, string password)
        {
            _path = path;
            _username = username;
            _password = password;
            Options = new DirectoryEntryConfiguration();
            Properties = new PropertyCollection(this, null);
        }

        private DirectoryEntry(string server, string dn, string username, string password, Dictionary<string, object[]> attributes)
        {
            _parsed = true;
            _server = server;
            _dn = dn;
            _username = username;
            _password = password;
            Options = new DirectoryEntryConfiguration();
            Properties = new PropertyCollection(this, attributes);
        }

        public PropertyCollection Properties { get; }

        public DirectoryEntryConfiguration Options { get; }

        public DirectoryEntries Children => new DirectoryEntries(this);

        /// <summary>
        /// The relative name, e.g. "CN=Alice Archer"
        /// </summary>
        public string Name
        {
            get
            {
                string dn = Dn();
                int comma = dn.IndexOf(',');
                while (comma > 0 && dn[comma - 1] == '\\')
                    comma = dn.IndexOf(',', comma + 1);
                return comma < 0 ? dn : dn.Substring(0, comma);
            }
        }

        public Guid Guid => Properties["objectGUID"].Value is byte[] bytes && bytes.Length == 16 ? new Guid(bytes) : Guid.Empty;

        public void Close()
        {
        }

        public void Dispose()
        {
        }

        private void Parse()
        {
            if (!_parsed)
            {
                Ldap.ParsePath(_path, out _server, out _dn);
                _parsed = true;
            }
        }

        internal LdapConnection Open()
        {
            Parse();
            return Ldap.Open(_server, _username, _password);
        }

        internal string Dn(LdapConnection connection)
        {
            if (_dn.Length == 0)
                _dn = Ldap.DefaultNamingContext(connection);
            return _dn;
        }

        private string Dn()
        {
            Parse();
            if (_dn.Length > 0)
                return _dn;
            LdapConnection connection = Open();
            try
            {
                return Dn(connection);
            }
            catch (LdapException e)
            {
                throw Ldap.Error(e);
            }
            finally
            {
                Ldap.Close(connection);
            }
        }

        /// <summary>
        /// An entry on the same server with the same credentials
        /// </summary>
        internal DirectoryEntry Other(string dn, Dictionary<string, object[]> attributes) =>
            new DirectoryEntry(_server, dn, _username, _password, attributes);

        internal Dictionary<string, object[]> Load()
        {
            LdapConnection connection = Open();
            try
            {
                return Ldap.Attributes(connection.Read(Dn(connection)));
            }
            catch (LdapException e)
            {
                throw Ldap.Error(e);
            }
            finally
            {
                Ldap.Close(connection);
            }
        }

        internal List<DirectoryEntry> LoadChildren()
        {
            LdapConnection connection = Open();
            try
            {
                var children = new List<DirectoryEntry>();
                foreach (LdapEntry entry in Ldap.Search(connection, Dn(connection), LdapConnection.SCOPE_ONE, "(objectClass=*)", null, Options.PageSize, 0))
                    children.Add(Other(Ldap.Dn(entry), Ldap.Attributes(entry)));
                return children;
            }
            catch (LdapException e)
            {
                throw Ldap.Error(e);
            }
            finally
            {
                Ldap.Close(connection);
            }
        }
    }

    public class DirectoryEntries : IEnumerable
    {
        private readonly DirectoryEntry _parent;

        internal DirectoryEntries(DirectoryEntry parent)
        {
            _parent = parent;
        }

        public IEnumerator GetEnumerator() => _parent.LoadChildren().GetEnumerator();
    }

    public class DirectoryEntryConfiguration
    {
        internal DirectoryEntryConfiguration()
        {
        }

        /// <summary>
        /// Children are read in pages of this size when it is above 0
        /// </summary>
        public int PageSize { get; set; }
    }
}
