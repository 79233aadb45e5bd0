/*
 * A mutable pair of a string key and a string value.
 */
namespace CalmeMex.Model.Common.Models
{
    public class KeyValuePair
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
