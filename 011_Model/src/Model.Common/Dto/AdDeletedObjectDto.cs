namespace CalmeMex.Model.Common.Dto
{
    public class AdDeletedObjectDto : AdObjectDto
    {
    }
}
