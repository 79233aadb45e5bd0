/*
 * Settable property bag with the address, key and numeric identifiers a client needs to reach a
 * web API.
 */
namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    public class WebApiSettings
    {
        public string ServerAddress { get; set; }

        public string ApiKey { get; set; }

        public string AccountId { get; set; }

        public int OrganisationId { get; set; }

        public int ServiceId { get; set; }
    }
}
