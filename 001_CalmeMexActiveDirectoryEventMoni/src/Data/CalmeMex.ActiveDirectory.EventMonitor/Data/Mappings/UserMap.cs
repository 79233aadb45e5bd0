/*
 * Configures User columns: UPN is required, limited to 400 characters and indexed as IX_UPN. First
 * and last names are capped at 100 characters, and UserName is required and indexed as
 * IX_UserName.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Mappings
{
    public class UserMap : EntityTypeConfiguration<User>
    {
        public UserMap()
        {
            // Both indexes are non-unique, so duplicate UPNs or user names are stored without a
            // database error.
            Property(t => t.UPN)
            .HasMaxLength(400)
            .IsRequired()
            .HasColumnAnnotation(IndexAnnotation.AnnotationName,
                        new IndexAnnotation(new IndexAttribute("IX_UPN", 1) { IsUnique = false }));

            Property(t => t.FirstName)
            .HasMaxLength(100);

            Property(t => t.LastName)
            .HasMaxLength(100);

            Property(t => t.UserName)
            .IsRequired()
            .HasColumnAnnotation(IndexAnnotation.AnnotationName,
                        new IndexAnnotation(new IndexAttribute("IX_UserName", 1) { IsUnique = false }));

        }
    }
}
