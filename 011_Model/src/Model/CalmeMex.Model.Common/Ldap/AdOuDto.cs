/*
 * Types an organizational unit and adds nothing to AdObjectDto.
 */
namespace CalmeMex.Model.Common.Ldap
{
    public class AdOuDto : AdObjectDto
    {
    }
}
