/*
 * Marks a directory object as deleted and adds nothing to AdObjectDto.
 */
namespace CalmeMex.Model.Common.Ldap
{
    public class AdDeletedObjectDto : AdObjectDto
    {
    }
}
