/*
 * Entity tying a data set instance to a pair of parties through FromPartyId and ToPartyId. It also
 * holds a role type, a permission value, a key status, an encryption key of up to 1000 characters,
 * an optional date window and nested availability records.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class DataSetInstanceRole
    {
        [Index]
        public int DataSetInstanceId { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceRoleId { get; set; }


        [Index]
        public int DataSetInstanceRoleTypeId { get; set; }


        [StringLength(1000)]
        public string EncryptionKey { get; set; }

        public DateTime? EndDate { get; set; }


        [Index]
        public int FromPartyId { get; set; }

        public int KeyStatusId { get; set; }

        public int Permissions { get; set; }

        public DateTime? StartDate { get; set; }

        public virtual ICollection<TemporalAvailability> TemporalAvailabilities { get; set; }


        [Index]
        public int ToPartyId { get; set; }

        public int? UserSecureAuthenticationId { get; set; }

        /// <summary>
        /// Gives TemporalAvailabilities an empty list, so a new role can collect availabilities
        /// before it is saved.
        /// </summary>
        public DataSetInstanceRole()
        {
            TemporalAvailabilities = new List<TemporalAvailability>();
        }

    }
}
