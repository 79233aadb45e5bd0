/*
 * Sends one audit entry to the service's v3 audit endpoint as an HMAC-signed request keyed by the
 * caller's session identifier, and logs at debug level, rather than rethrows, any exception raised
 * while building or starting that request.
 */
using System;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Windows.Native;

namespace CalmeMex.DesktopAgent.SystrayApp.Helpers;

public static class AuditHelper
{
    private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

    public static void CreateAuditEvent(string serviceBaseUri,
                                        AuditEntryModel auditEntry,
                                        string userIdentifier,
                                        string sessionIdentifier,
                                        int? userSessionId)
    {
        try
        {
            // A null or malformed serviceBaseUri makes the Uri constructor throw here, and the
            // catch below only logs it.
            ApiClient2 apiClient2 = new ApiClient2(new Uri(serviceBaseUri), false);
            string methodAddress = "/api/v3/Audit/CreateAuditEntry";

            UnifiedRequestMessageBaseParametersT<AuditEntryModel> requestMessage =
                new UnifiedRequestMessageBaseParametersT<AuditEntryModel>
                {
                    Payload = auditEntry
                };

            requestMessage.ClientIdentifier = userIdentifier;
            // The session identifier serves both as the signing key and as the session identifier
            // sent with the request.
            requestMessage.HmacSigningKey = sessionIdentifier;
            requestMessage.HmacSigningKeyType = HmacSigningKeyType.RawBinaryDataFromBase64;
            requestMessage.SessionIdentifier = sessionIdentifier;
            requestMessage.UseHMAC = true;

            // The returned task is not awaited, so the method returns without waiting for the
            // server's response.
            apiClient2.PostAsync<UnifiedRequestMessageBaseParametersT<AuditEntryModel>, ApiBaseResponse>(methodAddress, requestMessage)
                      .ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.Debug(e, "Exception in audit call");
        }
    }
}
