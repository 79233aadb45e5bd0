/*
 * Posts one audit entry, with user and session identifiers, to the audit endpoint under a given
 * service base URI, and logs failures at Debug instead of rethrowing them.
 */
using System;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api.Audit;
using CalmeMex.Model.Common.WebClient;
using CalmeMex.Model.Common.Models.Auditing;

namespace CalmeMex.Desktop.Service.Helpers
{
    public static class AuditHelper
    {
        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Audits an event for a user
        /// </summary>
        public static void CreateAuditEvent(string serviceBaseUri, AuditEntryModel auditEntry, string userIdentifier, string sessionIdentifier)
        {
            try
            {
                const string uri = "/api/v2/UserAudit/CreateAudit";
                // A new client is built on every call from the passed base URI, so a malformed URI
                // throws here and is handled by the catch below.
                var client = new ApiClient2<CalmeMex.Model.Common.V2Api.ApiBaseResponse>(new Uri(serviceBaseUri));

                var request = new CalmeMex.Model.Common.V2Api.Audit.CreateAuditRequestParameters
                {
                    EntryModel = auditEntry,
                    SessionIdentifier = sessionIdentifier,
                    SystemUserIdentifier = userIdentifier
                };

                // The returned task is not awaited, so the method returns without waiting for the
                // post to finish.
                client.PostAsync(uri, request).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.Debug(ex, "Exception in audit call");
            }
        }
    }
}
