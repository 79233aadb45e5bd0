/*
 * Describes one availability slot by start and end day-of-week ids and optional times, linked to
 * its temporal availability record; a copy constructor duplicates every field.
 */
using System;

namespace CalmeMex.Model.Common.Models
{

    public class AvailableSlotModel
    {
        public AvailableSlotModel()
        {
        }

        /// <summary>
        /// Copies all six values one by one; they are value types, so the copy shares nothing with
        /// the source. A null source throws on the first read.
        /// </summary>
        public AvailableSlotModel(AvailableSlotModel from)
        {
            this.AvailableSlotId = from.AvailableSlotId;
            this.StartDayOfWeekId = from.StartDayOfWeekId;
            this.EndDayOfWeekId = from.EndDayOfWeekId;
            this.StartTime = from.StartTime;
            this.EndTime = from.EndTime;
            this.TemporalAvailabilityId = from.TemporalAvailabilityId;
        }


        public int AvailableSlotId { get; set; }
        public int StartDayOfWeekId { get; set; }
        public int EndDayOfWeekId { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public int TemporalAvailabilityId { get; set; }
    }
}
