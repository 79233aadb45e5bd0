/*
 * Records one contact value for a party, typed by a contact mechanism type id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class ContactMechanismModel
    {
        public int ContactMechanismId { get; set; }
        public int ContactMechanismTypeId { get; set; }
        public int PartyId { get; set; }
        public string Value { get; set; }
    }
}
