// ReSharper disable RedundantUsingDirective
using System.Data.Entity.Spatial;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public partial class AvailableSlot
    {
        /// <summary>
        /// The key is assigned by the caller; the database generates no value for it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [Key]
        public int AvailableSlotId { get; set; } // AvailableSlotId
        public int EndDayOfWeekId { get; set; } // EndDayOfWeekId
        /// <summary>
        /// Start and end each pair a day-of-week id with a nullable long time, so a slot may span
        /// days; nothing here checks that the end follows the start.
        /// </summary>
        public long? EndTimeTicks { get; set; } // EndTimeTicks
        public int StartDayOfWeekId { get; set; } // StartDayOfWeekId
        public long? StartTimeTicks { get; set; } // StartTimeTicks
        /// <summary>
        /// Refers to the availability record by plain id; no navigation property is declared.
        /// </summary>
        public int TemporalAvailabilityId { get; set; } // TemporalAvailabilityId

        public AvailableSlot()
        {
            InitializePartial();
        }

        partial void InitializePartial();
    }
}
