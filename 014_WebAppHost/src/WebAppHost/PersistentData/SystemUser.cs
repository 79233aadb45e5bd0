/*
 * Entity linking a system user's identifier (up to 50 characters) and username (up to 250) to a
 * party through the indexed PartyId, under an application-assigned key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class SystemUser
    {
        [StringLength(50)]
        public string Identifier { get; set; }


        [Index]
        public int PartyId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int SystemUserId { get; set; }


        [StringLength(250)]
        public string Username { get; set; }

    }
}
