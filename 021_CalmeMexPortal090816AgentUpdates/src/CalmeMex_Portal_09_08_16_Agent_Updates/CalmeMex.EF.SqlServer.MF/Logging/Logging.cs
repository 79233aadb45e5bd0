using System.Data.Entity;
using CalmeMex.Service.Unity;
using CalmeMex.Shared.Threading;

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
