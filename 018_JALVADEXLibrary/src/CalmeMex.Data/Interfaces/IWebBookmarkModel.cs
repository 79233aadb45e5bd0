/*
 * Adds URL, tags, auto-submit and a previous password to the shared bookmark contract.
 */
namespace CalmeMex.Data
{
    public interface IWebBookmarkModel : IBookmarkModel
    {
        bool AutoSubmit { get; set; }
        string PreviousPassword { get; set; }
        string Tags { get; set; }
        string URL { get; set; }
    }
}
