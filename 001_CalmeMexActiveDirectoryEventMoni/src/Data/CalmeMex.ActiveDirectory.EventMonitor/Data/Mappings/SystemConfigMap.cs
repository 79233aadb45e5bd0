/*
 * Makes SystemConfig.ParameterName required and backs it with a unique index. The database
 * therefore rejects a second row with the same parameter name, so each name has one stored row.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Mappings
{
    public class SystemConfigMap : EntityTypeConfiguration<SystemConfig>
    {
        public SystemConfigMap()
        {
            Property(x => x.ParameterName)
                .IsRequired()
                .HasColumnAnnotation(IndexAnnotation.AnnotationName,
                 new IndexAnnotation(new IndexAttribute() { IsUnique = true }));
        }
    }
}
