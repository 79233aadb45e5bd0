/*
 * Types a directory group and adds nothing to AdObjectDto.
 */
namespace CalmeMex.Model.Common.Ldap
{
    public class AdGroupDto : AdObjectDto
    {
    }
}
