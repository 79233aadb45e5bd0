/*
 * Entity Framework entity for a role's availability window, with optional start and end dates and
 * a collection of slots.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.EntraDirectory.Sync.Host.PersistentData
{
    public class TemporalAvailability
    {
        public TemporalAvailability()
        {
            // The list is created here, so AvailableSlots is not null on a newly built instance.
            AvailableSlots = new List<AvailableSlot>();
        }
        /// <summary>
        /// Marked virtual so Entity Framework can load the collection lazily through a proxy.
        /// </summary>
        public virtual ICollection<AvailableSlot> AvailableSlots { get; set; }
        public int DataSetInstanceRoleId { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StartDate { get; set; }
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int TemporalAvailabilityId { get; set; }
    }
}
