/*
 * Entity Framework context over users, workgroups, organizational units, connection settings,
 * system parameters and directory filters. Model building registers conventions from this assembly
 * and from the assembly holding BaseModel. It then adds the entity configuration classes from this
 * assembly.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Reflection;
using CommonServiceLocator;
using CalmeMex.Data.Common;
using CalmeMex.ActiveDirectory.EventMonitor.Model;
using NLog;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data
{
    public class EventMonitorContext : DbContext
    {
        public EventMonitorContext() : base()
        {
            // With lazy loading and proxies off, entities come back as plain objects. Related
            // collections are filled only when a query includes them or they are loaded
            // explicitly.
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var executingAssembly = Assembly.GetAssembly(GetType());
            modelBuilder.Conventions.AddFromAssembly(executingAssembly);
            modelBuilder.Conventions.AddFromAssembly(typeof(BaseModel).Assembly);

            modelBuilder.Configurations.AddFromAssembly(executingAssembly);
            base.OnModelCreating(modelBuilder);
            
        }

        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<Workgroup> Workgroups { get; set; }
        public virtual DbSet<OrganizationalUnit> OrganizationalUnits { get; set; }
        public virtual DbSet<DomainConnectionSettings> ConnectionSettings { get; set; }
        public virtual DbSet<SystemConfig> SystemParameters { get; set; }
        public virtual DbSet<ActiveDirectoryFilter> ActiveDirectoryFilters { get; set; }


    }
}
