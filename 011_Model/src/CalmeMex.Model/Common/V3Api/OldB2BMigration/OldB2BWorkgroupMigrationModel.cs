// ReSharper disable InconsistentNaming
namespace CalmeMex.Model.Common.V3Api.OldB2BMigration
{
    /// <summary>
    /// As in the user model, lower-case names such as workgroup_id are kept as they are;
    /// MigrationWorkgroupToWorkgroupId is null when no link is set.
    /// </summary>
    public class OldB2BWorkgroupMigrationModel
    {
        public int workgroup_id { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public int? MigrationWorkgroupToWorkgroupId { get; set; }
        public bool ImportWorkgroup { get; set; }
    }
}
