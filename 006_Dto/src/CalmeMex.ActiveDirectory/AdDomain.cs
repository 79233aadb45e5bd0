using System;
using System.DirectoryServices;

namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// The domain of the machine this runs on
    /// </summary>
    public sealed class AdDomain : IDisposable
    {
        private readonly DirectoryEntry _domainEntry = new DirectoryEntry("LDAP://" + Authentication.GetDomainName());

        public string DomainBaseDN => AdProperties.DN(_domainEntry);

        public DirectoryEntry Entry => _domainEntry;

        public void Dispose()
        {
            _domainEntry.Dispose();
        }
    }
}
