/*
 * Maps the many-to-many link between workgroups and users to a join table keyed by WorkgroupId and
 * UserId. It also caps WorkgroupName at 500 characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration;

using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data.Mappings
{
    // ReSharper disable once UnusedMember.Global
    public class WorkgroupMap : EntityTypeConfiguration<Workgroup>
    {
        public WorkgroupMap()
        {
            HasMany(t => t.Users)
                .WithMany(t => t.Workgroups)
                .Map(m =>
                {
                    // The left key belongs to the workgroup being configured; the right key points
                    // at User.
                    m.MapLeftKey("WorkgroupId");
                    m.MapRightKey("UserId");
                });

            Property(x => x.WorkgroupName)
                .HasMaxLength(500);
        }
    }
}
