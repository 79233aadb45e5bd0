/*
 * Entity describing a role's availability: an optional start and end date plus the time slots in
 * AvailableSlots, tied to a role by DataSetInstanceRoleId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CalmeMex.Model.Common.Extensions;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class TemporalAvailability
    {
        public virtual ICollection<AvailableSlot> AvailableSlots { get; set; }

        public int DataSetInstanceRoleId { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? StartDate { get; set; }


        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int TemporalAvailabilityId { get; set; }

        /// <summary>
        /// Starts AvailableSlots empty, so slots can be added before the first save.
        /// </summary>
        public TemporalAvailability()
        {
            AvailableSlots = new List<AvailableSlot>();
        }

    }
}
