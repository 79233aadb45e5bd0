/*
 * Pairs a workgroup name with its numeric party id, both settable.
 */
namespace CalmeMex.Model.Common.Models.AutoComplete
{
    public class AutoCompleteWorkgroupModel
    {
        public string Name { get; set; }
        public int PartyId { get; set; }
    }
}
