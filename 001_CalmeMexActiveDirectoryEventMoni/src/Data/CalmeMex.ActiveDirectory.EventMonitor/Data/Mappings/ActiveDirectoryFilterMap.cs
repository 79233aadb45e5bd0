/*
 * Entity configuration for ActiveDirectoryFilter that adds no settings, so the entity maps by
 * convention alone, including any conventions the context registers.
 */
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Spatial;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using CalmeMex.Model.Common.Enums;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Mappings
{
    public class ActiveDirectoryFilterMap : EntityTypeConfiguration<ActiveDirectoryFilter>
    {
        public ActiveDirectoryFilterMap()
        {
            
        }
    }
}
