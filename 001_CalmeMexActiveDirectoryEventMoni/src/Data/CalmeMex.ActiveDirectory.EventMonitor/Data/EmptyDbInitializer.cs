/*
 * Drops and recreates the database on each initialization, seeding nothing.
 */
using System.Data.Entity;

namespace CalmeMex.ActiveDirectory.EventMonitor.Data
{
    public class EmptyDbInitializer : DropCreateDatabaseAlways<EventMonitorContext>
    {
    }
}
