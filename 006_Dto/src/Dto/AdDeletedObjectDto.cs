/*
 * Marks a directory object as deleted by its type alone, adding nothing to AdObjectDto.
 */
namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdDeletedObjectDto : AdObjectDto
    {
    }
}
