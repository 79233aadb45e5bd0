/*
 * Initializer that drops and recreates the cache database when its model changes, then saves any
 * pending seed changes.
 */
using System.Data.Entity;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DropCreateAndSeed : DropCreateDatabaseIfModelChanges<LocalCache>
    {
        protected override void Seed(LocalCache context)
        {
            base.Seed(context);
            context.SaveChanges();
        }
    }
}
