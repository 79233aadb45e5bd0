/*
 * Adds a telephone number, kept apart from the inherited Value field.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PhoneContactMechanismModel : ContactMechanismModel
    {
        public string TelephoneNumber { get; set; }
    }
}
