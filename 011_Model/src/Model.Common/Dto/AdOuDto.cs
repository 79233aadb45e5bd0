/*
 * An AdObjectDto whose constructors both set DtoType to adOU. The second one chains to the first,
 * then stores accountName as Name and azureTenantId as Guid.
 */
namespace CalmeMex.Model.Common.Dto
{
    public class AdOuDto : AdObjectDto
    {
        public AdOuDto()
        {
            this.DtoType = AdDtoType.adOU;
        }

        public AdOuDto(string accountName, string azureTenantId) : this()
        {
            this.Name = accountName;
            this.Guid = azureTenantId;
        }
    }
}
