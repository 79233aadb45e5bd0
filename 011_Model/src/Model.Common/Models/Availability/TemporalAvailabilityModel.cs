/*
 * Holds an optional date range with a list of available slots, and can deep-copy itself so changes
 * to the copy's slots leave the source's slots untouched.
 */
using System;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Matches the C# Model.Server.Entities TemporalAvailability
    /// which itself matches the SQL TemporalAvailability table
    /// </summary>
    public class TemporalAvailabilityModel
    {
        public TemporalAvailabilityModel()
        {
        }

        public TemporalAvailabilityModel(TemporalAvailabilityModel from)
        {
            this.TemporalAvailabilityId = from.TemporalAvailabilityId;
            this.StartDate = from.StartDate;
            this.EndDate = from.EndDate;

            // A null slot list stays null in the copy instead of becoming empty, so "no list" and
            // "empty list" remain distinct.
            if (from.AvailableSlots != null)
            {
                this.AvailableSlots = new List<AvailableSlotModel>();
                foreach (AvailableSlotModel a in from.AvailableSlots)
                {
                    // Each slot is rebuilt through its copy constructor, so the new list holds new
                    // objects, not the source's; a null entry in the source list throws here.
                    this.AvailableSlots.Add(new AvailableSlotModel(a));
                }
            }
        }

        public int TemporalAvailabilityId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public List<AvailableSlotModel> AvailableSlots { get; set; }
    }
}
