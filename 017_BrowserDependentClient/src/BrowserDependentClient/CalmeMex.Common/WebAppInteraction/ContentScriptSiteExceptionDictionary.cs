/*
 * Caches site-specific script collections keyed by domain name, loads them from the API in
 * Initialise and looks them up by URL. Initialise empties the dictionary, fetches compiled
 * templates with a time limit and merges them through AddAccountTemplates. It records success in
 * Ready or the kind of failure in ReadinessReason. Lookups try the URL's authority before its
 * host, the same order Prepare uses.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CalmeMex.Common.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Common.WebAppInteraction
{
	public class ContentScriptSiteExceptionDictionary : Dictionary<string, DomainScriptCollectionModel>
	{
		public bool Ready { get; private set; }
		public Reason? ReadinessReason { get; private set; }

		public enum Reason
		{
			Connectivity,
			Timeout,
			Server
		}

		public const int TimeoutSeconds = 15;

		readonly IApiClient2 _apiClient2;

		public ContentScriptSiteExceptionDictionary(IApiClient2 apiClient2)
		{
			_apiClient2 = apiClient2;
		}

		public async Task<bool> Initialise()
		{
			// Reset before fetching so a failed reload leaves an empty, not-ready dictionary
			// rather than stale entries.
			Ready = false;
			ReadinessReason = null;

			Clear();

			try
			{
                ApiBaseResponse<List<DataSetInstanceTemplateModel>> response = await _apiClient2.FetchAsync<RequestMessageBaseParameters, ApiBaseResponse<List<DataSetInstanceTemplateModel>>>("/api/v3/DataSetInstanceTemplate/GetCompiledSystemExceptions", new RequestMessageBaseParameters<bool> { Payload = true, UseHMAC = false }).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds));

				if (response.Payload != null)
				{
					AddAccountTemplates(response.Payload);
					Ready = true;
				}
				else
				{
					// Status 500 or above counts as Server; any lower status with no payload
					// counts as Connectivity.
					if (response.HttpStatusCode >= HttpStatusCode.InternalServerError)
						ReadinessReason = Reason.Server;
					else
						ReadinessReason = Reason.Connectivity;
				}
			}
			catch
			{
				// Any exception, not only a timeout, is reported as Timeout.
				ReadinessReason = Reason.Timeout;
			}

			return Ready;
		}

		public void AddAccountTemplates(List<DataSetInstanceTemplateModel> templates)
		{
			foreach (DataSetInstanceTemplateModel model in templates)
			{
				// Templates sharing a domain name are merged into one collection, since Add would
				// throw on a duplicate key.
				if (TryGetValue(model.DomainName, out DomainScriptCollectionModel scripts))
				{
					scripts.Populate(model);
				}
				else
				{
					Add(model.DomainName, new DomainScriptCollectionModel(model));
				}
			}
		}

		public DomainScriptCollectionModel GetSiteException(string url)
		{
			if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
			{
				if (TryGetValue(uri.Authority, out DomainScriptCollectionModel exceptions) || TryGetValue(uri.Host, out exceptions))
				{
					return exceptions;
				}
			}

			return null;
		}

		public List<string> GetSiteJoinedDomains(string url)
		{
			DomainScriptCollectionModel model = GetSiteException(url);
			// Returns a fresh empty list when nothing matches, so callers need no null check.
			return model == null ? new List<string>() : model.JoinedDomains;
		}
	}
}
