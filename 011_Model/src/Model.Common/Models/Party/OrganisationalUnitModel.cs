namespace CalmeMex.Model.Common.Models
{
    // Maps to table OrganisationalUnit (inherits from... Party)
    public class OrganisationalUnitModel
    {
        public int PartyId { get; set; }
        public string Name { get; set; }
        public int? ParentPartyId { get; set; }
        public string ExternalGUID { get; set; }
        public int PartyTypeId { get; set; }
    }
}
