/*
 * Carries status and location text for each checked site part (web, private, hub and dep hub),
 * along with a database status. It also holds error message and detail fields to report a failure,
 * under an overall title.
 */
namespace CalmeMex.Model.Common.Models
{
    /// <summary>
    /// Return data for Health Check on updates for our websites
    /// </summary>
    public class HealthModel
    {
        public string Title { get; set; }
        public string WebStatus { get; set; }
        public string WebLocation { get; set; }
        public string PrivateStatus { get; set; }
        public string PrivateLocation { get; set; }
        public string HubStatus { get; set; }
        public string HubLocation { get; set; }
        public string DepHubStatus { get; set; }
        public string DepHubLocation { get; set; }
        public string DBstatus { get; set; }
        public string ErrorMessage { get; set; }
        public string ErrorDetail { get; set; }
    }
}
