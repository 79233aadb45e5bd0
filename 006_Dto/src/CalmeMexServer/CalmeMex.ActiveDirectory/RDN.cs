/*
 * Holds an attribute type and its value as two settable strings.
 */
namespace CalmeMex.ActiveDirectory
{
    public class Rdn
    {
        public string AttributeType { get; set; }

        public string Value { get; set; }
    }
}
