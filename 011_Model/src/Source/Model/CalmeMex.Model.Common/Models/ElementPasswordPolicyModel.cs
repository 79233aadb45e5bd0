/*
 * Holds one password policy's settings as plain settable properties, with no validation or
 * behaviour of its own.
 */
namespace CalmeMex.Model.Common.Models 
{ 
    
    public class ElementPasswordPolicyModel 
    {
        public int ElementPasswordPolicyId { get; set; }

        public bool RequireUppercase { get; set; }

        public bool RequireLowercase { get; set; }

        public bool RequireNumeric { get; set; }

        public bool RequireSpecial { get; set; }

        public string PermittedSpecialCharacters { get; set; }

        public int MinLength { get; set; }

        public int MaxLength { get; set; }

        public bool HasExpiryPeriod { get; set; }

        /// <summary>
        /// Set independently of HasExpiryPeriod; this class does not link the two values.
        /// </summary>
        public int ExpiryPeriodDays { get; set; }

        public int TemplateElementInstanceId { get; set; }
    }
} 
