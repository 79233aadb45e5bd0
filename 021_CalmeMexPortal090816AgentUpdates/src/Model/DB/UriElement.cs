/*
 * UriElement adds no members and inherits everything from DataElement.
 */
namespace CalmeMex.Model.DB
{
    public class UriElement : DataElement
    {
    }
}
