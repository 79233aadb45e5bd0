/*
 * Tags which kind of directory object a DTO holds, through its DtoType.
 */
namespace CalmeMex.Model.Common.Dto
{
    public enum AdDtoType
    {
        adOU,
        adGroup,
        adUser,
        adOther
    }
}
