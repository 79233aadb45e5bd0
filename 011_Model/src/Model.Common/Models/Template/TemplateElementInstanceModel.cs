/*
 * Sets one data element's value on a data set instance template, as text and optionally as an int
 * or float, with optional domain and password policy ids and the element's name.
 */
namespace CalmeMex.Model.Common.Models
{
    public class TemplateElementInstanceModel
    {
        public int TemplateElementInstanceId { get; set; }
        public string Value { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
        public int DataElementId { get; set; }
        public int? DomainId { get; set; }
        public int? IntValue { get; set; }
        public double? FloatValue { get; set; }
        public int? PasswordPolicyId { get; set; }

        public string DataElementName { get; set; }
    }
}
