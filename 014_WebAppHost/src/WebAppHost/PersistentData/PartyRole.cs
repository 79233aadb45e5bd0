/*
 * Entity recording a typed link from one party to another. Both party ids are indexed for lookup
 * in either direction, and the key is assigned by the application.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class PartyRole
    {
        [Index]
        public int FromPartyId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int PartyRoleId { get; set; }

        public int PartyRoleTypeId { get; set; }


        [Index]
        public int ToPartyId { get; set; }

    }
}
