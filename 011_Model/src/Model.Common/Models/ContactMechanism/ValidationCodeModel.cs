/*
 * Holds a code for a system user and contact mechanism type, with a flag recording whether it was
 * validated.
 */
namespace CalmeMex.Model.Common.Models
{
    public class ValidationCodeModel
    {
        public int ValidationCodeId { get; set; }
        public string ValidationCode1 { get; set; }
        public bool Validated { get; set; }
        public int SystemUserId { get; set; }
        public int ContactMechanismTypeId { get; set; }
    }
}
