using System.Data.Entity;

namespace CalmeMex.EF.SqlServer.Logging
{
    public class Logging : DbContext, IUnitOfWork
    {
        public Logging() : base("name=Logging")
        {
        }

        public virtual DbSet<LoggingEvent> LogEvents { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }

        public DbSet<T> With<T>() where T : class
        {
            return Set<T>();
        }
    }
}
