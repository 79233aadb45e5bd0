/*
 * DTO whose only behaviour is setting DtoType to adOU on construction.
 */
namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdOuDto : AdObjectDto
    {
        public AdOuDto()
            : base()
        {
            DtoType = AdDtoType.adOU;
        }
    }
}
