/*
 * Holds one row that links an old workgroup, known by a nullable id and a name, to a
 * MigrationBusinessToAccount record and a party, with created and modified audit columns, a row
 * version, and navigation properties to the related MigrationBusinessToAccount and Workgroup
 * entities.
 */
namespace CalmeMex.Model.DB
{
    using CalmeMex.EF;
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    
    public class MigrationWorkgroupToWorkgroup
    {
        public int MigrationWorkgroupToWorkgroupId { get; set; }
        public Nullable<int> OldWorkgroupid { get; set; }
        public string OldWorkgroupName { get; set; }
        public int MigrationBusinessToAccountId { get; set; }
        public int PartyId { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public Nullable<System.DateTime> ModifiedOn { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public byte[] RowVersion { get; set; }
    
        public virtual MigrationBusinessToAccount MigrationBusinessToAccount { get; set; }
        public virtual Workgroup Workgroup { get; set; }
    }
}
