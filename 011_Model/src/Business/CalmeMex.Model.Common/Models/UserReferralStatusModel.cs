/*
 * Holds a campaign title and description with the user's direct referrals.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class UserReferralStatusModel
    {
        public UserReferralStatusModel()
        {
            // Starts empty rather than null, so referrals can be added at once.
            this.DirectReferrals = new List<DirectReferralModel>();
        }

        public List<DirectReferralModel> DirectReferrals { get; set; }

        public string CampaignDescription { get; set; }

        public string CampaignTitle { get; set; }
    }
}
