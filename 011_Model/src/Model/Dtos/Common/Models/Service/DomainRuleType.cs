/*
 * Names and describes a domain rule type with an integer id.
 */
namespace CalmeMex.Model.Common.Models
{
    public class DomainRuleType
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int DomainRuleTypeId { get; set; }
    }
}
