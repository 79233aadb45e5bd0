/*
 * Holds a referrer id, an email and a referral Guid.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class ReferralModel
    {
        public ReferralModel()
        {
            // Each new instance gets a fresh Guid, which outside code cannot reassign.
            this.ReferralGuid = Guid.NewGuid();
        }

        public int ReferrerId { get; set; }

        public string Email { get; set; }

        public Guid ReferralGuid { get; private set; }
    }
}
