// Stand-in for System.DirectoryServices.ActiveDirectory.Domain and ActiveDirectoryObjectNotFoundException (Mono's GetCurrentDomain fails):
// the current domain is the one the settings name (DIRECTORYSERVICES_DOMAIN or appSettings DirectoryServices.Domain, see ../Ldap.cs).
namespace System.DirectoryServices.ActiveDirectory
{
    public class Domain : IDisposable
    {
        private Domain(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static Domain GetCurrentDomain()
        {
            string name = Ldap.Setting("Domain");
            if (name == null)
                throw new ActiveDirectoryObjectNotFoundException("Current security context is not associated with an Active Directory domain or forest.", null);
            return new Domain(name);
        }

        public void Dispose()
        {
        }
    }

    public class ActiveDirectoryObjectNotFoundException : Exception
    {
        internal ActiveDirectoryObjectNotFoundException(string message, string name) : base(message)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
