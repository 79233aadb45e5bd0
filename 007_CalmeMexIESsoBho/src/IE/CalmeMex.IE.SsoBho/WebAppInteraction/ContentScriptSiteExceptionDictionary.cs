/*
 * Caches per-domain script collections built from system exception templates, keyed by template
 * DomainName, and looks them up by page URL. Initialise replaces the contents from a single API
 * fetch. AddAccountTemplates merges templates, so several templates sharing a domain feed one
 * DomainScriptCollectionModel. GetSiteException and GetSiteJoinedDomains read that map.
 */
using System.Collections.Generic;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;
using System;
using System.Threading.Tasks;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction
{
  public class ContentScriptSiteExceptionDictionary : Dictionary<string, DomainScriptCollectionModel>
  {
    private BhoBackground Background { get; set; }
    private readonly IApiClient _apiClient;

    public ContentScriptSiteExceptionDictionary(IApiClient apiClient,BhoBackground background)
    {
      Background = background;
      _apiClient = apiClient;
    }

    public async Task Initialise()
    {
      // Clearing before the fetch means a failed or empty response leaves the dictionary empty
      // rather than holding the previous contents.
      Clear();
      try
      {
        var requestTemplates = await _apiClient.FetchAsync<RequestMessageBaseParametersV3T<bool>, ApiBaseResponse<List<DataSetInstanceTemplateModel>>>("api/v3/DataSetInstanceTemplate/GetCompiledSystemExceptions", new RequestMessageBaseParametersV3T<bool>{Payload = true});
        if (requestTemplates != null && requestTemplates.Payload != null)
        {
          AddAccountTemplates(requestTemplates.Payload);
        }
      }
      catch
      {
        // Never fail or kill the search
      }
    }

    public void AddAccountTemplates(List<DataSetInstanceTemplateModel> templates)
    {
      foreach (var template in templates)
      {
        DomainScriptCollectionModel domainScriptCollectionModel;
        // A domain already present is populated further instead of being replaced, so earlier
        // templates for it are kept.
        if (TryGetValue(template.DomainName, out domainScriptCollectionModel))
        {
          domainScriptCollectionModel.Populate(template);
        }
        else
        {
          Add(template.DomainName, new DomainScriptCollectionModel(template, Background));
        }
      }
    }

    public DomainScriptCollectionModel GetSiteException(string url)
    {
      Uri uri;
      if (Uri.TryCreate(url, UriKind.Absolute, out uri))
      {
        DomainScriptCollectionModel domainScriptCollectionModel;
        if (TryGetValue(uri.Authority, out domainScriptCollectionModel) ||
            TryGetValue(uri.Host, out domainScriptCollectionModel))
        {
          return domainScriptCollectionModel;
        }
      }
      return null;
    }
    public List<string> GetSiteJoinedDomains(string url)
    {
      var exception = GetSiteException(url);
      if (exception != null)
      {
        return exception.JoinedDomains;
      }
      // Returns an empty list rather than null when the URL does not parse or has no entry.
      return new List<string>();
    }
  }
}
