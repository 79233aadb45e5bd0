/*
 * Drops and recreates the EventMonitorContext database on every initialization, losing existing
 * rows. It then seeds one demo user who belongs to a single Developers workgroup.
 */
using System.Data.Entity;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data
{
    public class DbInitializer : DropCreateDatabaseAlways<EventMonitorContext>
    {
        protected override void Seed(EventMonitorContext context)
        {
            //create a demo user
            User demoUser = new User
            {
                UPN = "alex.sample@demo.example",
                FirstName = "Alex",
                LastName = "Sample"
            };
            context.Users.Add(demoUser);

            Workgroup developers = new Workgroup() {WorkgroupName = "Developers"};
            context.Workgroups.Add(developers);

            // Both navigation collections are filled so the in-memory objects agree; they describe
            // the same many-to-many link.
            developers.Users.Add(demoUser);
            demoUser.Workgroups.Add(developers);

            context.SaveChanges();
            
            base.Seed(context);
        }
    }
}
