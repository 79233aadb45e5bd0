/*
 * Describes a password policy: required character classes, permitted special characters, length
 * bounds, optional expiry, change and compliance flags, and the template or account it applies to.
 */
using System;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Model.Common.Models
{
    public class PasswordPolicyModel
    {
        public int PasswordPolicyId { get; set; }
        public bool RequireUppercase { get; set; }
        public bool RequireLowercase { get; set; }
        public bool RequireNumeric { get; set; }
        public bool RequireSpecial { get; set; }
        public string PermittedSpecialCharacters { get; set; }
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
        /// <summary>
        /// The flag and the day count are separate fields; nothing here ties one to the other or
        /// checks MinLength against MaxLength.
        /// </summary>
        public bool HasExpiryPeriod { get; set; }
        public int ExpiryPeriodDays { get; set; }
        
        public bool AllowManualChange { get; set; }
        public bool ForceChangeOnNextLogin { get; set; }
        public bool HideUpdatedPasswordFromUser { get; set; }
        public bool EnforceCompliance { get; set; }
        public DateTime? ForceChangeEffectiveBefore { get; set; }

        /// <summary>
        /// Both template and account links are nullable, so a policy can name either, both or
        /// neither.
        /// </summary>
        public int? DataSetInstanceTemplateId { get; set; }
        public DataSetInstanceTemplateModel Template { get; set; }

        public int? AccountId { get; set; }
        public bool ApplyToAllUsers { get; set; }
    }
}
