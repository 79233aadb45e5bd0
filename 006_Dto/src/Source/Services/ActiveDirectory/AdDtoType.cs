/*
 * Coarse kind of a directory DTO, with adOther catching everything else.
 */
namespace CalmeMex.ActiveDirectory.Dto
{
    public enum AdDtoType
    {
        adOU,
        adGroup,
        adUser,
        adOther
    }
}
