/*
 * Defines Entity Framework conventions that apply by property name to every entity in a model that
 * registers them. String properties named DistinguishedName become required, are limited to 500
 * characters and get a non-unique index. String SID properties are limited to 500 characters and
 * indexed the same way. Guid properties named Guid become required and are indexed.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using CalmeMex.Data.Common.Conventions;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Conventions
{
    public class ActiveDirectoryConvention : Convention
    {
        public ActiveDirectoryConvention()
        {
            Properties<string>()
                .Where(x => x.Name == "DistinguishedName")
                .Configure(p => p.IsRequired().HasMaxLength(500).HasColumnAnnotation(IndexAnnotation.AnnotationName,
                        new IndexAnnotation(new IndexAttribute() { IsUnique = false })));
            // SID is not marked required, so its column stays nullable, unlike DistinguishedName
            // and Guid.
            Properties<string>()
                .Where(x => x.Name == "SID")
                .Configure(p => p.HasMaxLength(500).HasColumnAnnotation(IndexAnnotation.AnnotationName,
                        new IndexAnnotation(new IndexAttribute() { IsUnique = false })));
            Properties<System.Guid>()
                .Where(x => x.Name == "Guid")
                .Configure(p => p.IsRequired().HasColumnAnnotation(IndexAnnotation.AnnotationName,
                        new IndexAnnotation(new IndexAttribute() { IsUnique = false })));
        }
    }
}
