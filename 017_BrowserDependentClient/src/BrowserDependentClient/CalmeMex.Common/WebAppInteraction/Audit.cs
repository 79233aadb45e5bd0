/*
 * Records one audit entry in the v3 API for an action taken on a bookmark and reports whether the
 * session is still authorised. The entry targets the bookmark's data set instance row, is stamped
 * with the current UTC time, and always claims a successful outcome named after the action. The
 * call is HMAC-signed with the session identifier and limited by Session.Timeout.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using CalmeMex.Common.Models;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using MBase = CalmeMex.Model.Common.V3Api.UnifiedRequestMessageBaseParametersT<CalmeMex.Model.Common.Models.Auditing.AuditEntryModel>;

namespace CalmeMex.Common.WebAppInteraction
{
	public static class Audit
	{
		public static async Task<bool> SendAuditMessage(IApiClient2 apiClient2, Session session, string targetLabel, Bookmark bookmark, AuditAction action)
		{
			var message = new MBase
			{
				ClientIdentifier = session.SystemUserIdentifier,
				HmacSigningKey = session.SessionIdentifier,
				HmacSigningKeyType = CalmeMex.Model.Common.V3Api.HmacSigningKeyType.Client,
				Payload = new AuditEntryModel
				{
                    AccountId = session.AccountId,
					SystemUserId = session.SystemUserId,
					AuditEntryTypeId = (int)action,
					TargetLabel = targetLabel,
					TargetRootTable = "DataSetInstance",
					TargetRootId = bookmark.DataSetInstanceId,
					When = DateTime.UtcNow,
					OutcomeLabel = action.ToString(),
					OutcomeSuccess = true,
					Duration = null
				},
                UserSessionId = session.UserSessionId,
                UseHMAC = true
			};

			// Stays null if the post throws or times out, which the return check below treats the
			// same as success.
			ApiBaseResponse response = null;

			try
			{
				response = await apiClient2.PostAsync<MBase, ApiBaseResponse>("/api/v3/Audit/CreateAuditEntry", message).TimeoutAfter(Session.Timeout).ConfigureAwait(false);
			}
			catch { }

			// Returns false only when the server answered 401 Unauthorized; timeouts, exceptions
			// and other error statuses all yield true.
			return !(response?.HttpStatusCode == HttpStatusCode.Unauthorized);
		}
	}
}
