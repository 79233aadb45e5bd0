/*
 * Contract for application configuration: service URLs, connection strings, job limits, monitoring
 * keys and switches. Many members can be set, while others are read-only through this interface.
 * Two URLs come from asynchronous methods, so callers must await them.
 */
using System.Threading.Tasks;

namespace CalmeMex.Model.Common.Models.Interfaces
{
    public interface ISettings
    {
        string HubUrl { get; set; }
        int MaxAmountOfMigrationJobs { get; set; }
        int MaxAmountOfReportingJobs { get; set; }
        /// <summary>
        /// Stored as an int, so the largest limit it can hold is 2,147,483,647 bytes.
        /// </summary>
        int MaxReportingJobsByteCapacity { get; set; }
        int ReportingInternalAccountId { get; set; }
        string WebAppUrl { get; set; }
        string PublicWebAppUrl { get; set; }
        string ApiUrl { get; set; }
        string StripeApiKey { get; set; }
        bool CheckOldUsers { get; set; }
        /// <summary>
        /// Unlike the other URL members, this returns a task, and callers must await it to get the
        /// string.
        /// </summary>
        Task<string> AuthorisationUrl();
        Task<string> IndividualReferralUrl();
        string StorageConnectionString { get; set; }
        string MigrationToolStorageConnectionString { get; set; }
        /// <summary>
        /// This value and the ones after it up to AzureKeyvaultConnection have only getters here,
        /// so a caller using ISettings cannot change them.
        /// </summary>
        string ImagesConnectionString { get; }
        string ImagesCdnUrl { get; }
        string AuditConnectionString { get; }
        string AuditDatabaseName { get; }
        string PermittedBHODomains { get; }
        string PublicHubUrl { get; }
        string JavascriptSentryDsn { get; }
        string SentryDsn { get; }
        string AzureServiceBusConnection { get; }
        string AzureKeyvaultConnection { get; }
        string AppInsightsInstrumentationkey { get; set; }
        string Location { get; set; }
        string DisableAuditFor { get; set; }
        string RedisConnectionString { get; set; }
    }
}
