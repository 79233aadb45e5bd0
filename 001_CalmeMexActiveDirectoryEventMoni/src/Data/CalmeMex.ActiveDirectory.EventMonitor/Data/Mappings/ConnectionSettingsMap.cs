/*
 * Sets ConnectionSettingsId as the key of DomainConnectionSettings. Entity Framework's name-based
 * key discovery would look for Id or DomainConnectionSettingsId instead.
 */
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Mappings
{
    public class ConnectionSettingsMap : EntityTypeConfiguration<DomainConnectionSettings>
    {
        public ConnectionSettingsMap()
        {
            HasKey(x => x.ConnectionSettingsId);
        }
    }
}
