/*
 * Describes one referral campaign with its name, texts, active flag and audit stamps. Creator,
 * modifier, modification time and sign-up bonus storage are nullable, so they may hold no value.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class ReferralCampaignModel
    {
        public int ReferralCampaignId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedOn { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        public int? SignUpBonusStorage { get; set; }
        public string SignUpUserMessage { get; set; }
        public string Email { get; set; }
    }
}
