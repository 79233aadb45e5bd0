/*
 * Declares a request model class that has no members at all.
 */
namespace CalmeMex.Model.Common.V2Api
{
    public class DeleteSamlApplicationRequestModel
    {
    }
}
