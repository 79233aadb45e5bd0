/*
 * Records one sent referral: recipient, send time, and whether sign-up and bonus happened. Those
 * two times are nullable to allow no value.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class DirectReferralModel
    {
        public string SentTo { get; set; }

        public DateTime SentOn { get; set; }

        public bool SignedUp { get; set; }

        public DateTime? SignedUpOn { get; set; }

        public bool BonusAwarded { get; set; }

        public string Bonus { get; set; }

        public DateTime? BonusAwardedOn { get; set; }
    }
}
