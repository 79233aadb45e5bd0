/*
 * Carries a Skip and a Take count. The empty constructor leaves both at zero, and new
 * PaginationModel(20, 10) sets Skip to 20 and Take to 10.
 */
namespace CalmeMex.Model.Common.Models
{
    public class PaginationModel
    {
        public PaginationModel()
        {

        }
        public PaginationModel( int skip, int take)
        {
            Skip = skip;
            Take = take;
        }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
