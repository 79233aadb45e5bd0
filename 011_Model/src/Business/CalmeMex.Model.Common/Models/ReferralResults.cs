/*
 * Collects per-address outcomes of sending referrals; each entry pairs an email address with Sent
 * or UserAlreadyExists.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class ReferralShareResults
    {
        public List<ReferralResultDetail> Results { get; set; }

        public ReferralShareResults()
        {
            // Starts empty so entries can be added without a null check.
            Results = new List<ReferralResultDetail>();

        }
    }

    public class ReferralResultDetail
    {
        public string EmailAddress { get; set; }

        public ReferralResult Result { get; set; }
    }

    public enum ReferralResult
    {
        Sent,
        UserAlreadyExists
    }
}
