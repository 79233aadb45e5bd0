/*
 * Lets the slot's start and end be read and written as raw tick counts instead of TimeSpan values,
 * converting in both directions on every access and mapping null to null.
 */
using System;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class AdaptationAvailableSlotModel : AvailableSlotModel
    {
        /// <summary>
        /// Because new hides the base member rather than overriding it, code holding a base
        /// AvailableSlotModel reference reaches the base member, not this one. Example: an EndTime
        /// of one hour reads as 36,000,000,000 ticks.
        /// </summary>
        public new long? EndTimeTicks
        {
            get
            {
                return base.EndTime.HasValue
                    ? base.EndTime.Value.Ticks
                    : (long?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    base.EndTime = TimeSpan.FromTicks(value.Value);
                }
                else
                {
                    base.EndTime = null;
                }
            }
        }

        public new long? StartTimeTicks
        {
            get
            {
                return base.StartTime.HasValue
                    ? base.StartTime.Value.Ticks
                    : (long?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    base.StartTime = TimeSpan.FromTicks(value.Value);
                }
                else
                {
                    base.StartTime = null;
                }
            }
        }
    }
}
