/*
 * Holds the account's domain listing rules fetched from the API and answers per-URL questions from
 * them. Initialise must run first, since it refills the list and stores the login result that
 * AddWebsiteToPartyExclusionList builds its request from. Rules with DomainRuleTypeId 100 feed the
 * whitelist and rules with 102 feed the blacklist. Both dictionaries are rebuilt from the list on
 * every call, so rules added by AddToExclusionList show up in later lookups without a refetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;

namespace CalmeMex.IE.SsoBho.WebAppInteraction
{
  public class DomainAccountListingRulesList
  {
    public List<DomainAccountListingRuleModel> DomainAccountListingRules { get; private set; }
    private readonly IApiClient2 _apiClient;
    private LoginResult _loginResult;

    public DomainAccountListingRulesList(IApiClient2 apiClient)
    {
      _apiClient = apiClient;
      DomainAccountListingRules = new List<DomainAccountListingRuleModel>();
    }

    public async Task Initialise(LoginResult loginResult)
    {
      _loginResult = loginResult;
      // Cleared before the await, so callers reading the list while the fetch runs see it empty.
      DomainAccountListingRules.Clear();
      var filtersMessage = new SearchRequestBaseParameters
        {
          AccountId = loginResult.User.AccountId,
          PartyId = loginResult.User.PartyId
        };
      filtersMessage.SetApiCallParameters(_loginResult);

      var requestRules = await _apiClient.FetchAsync<SearchRequestBaseParameters, ApiBaseResponse<AccountDomainScopeModel>>("/api/v2/DomainFiltering/AccountFilters", filtersMessage);
      if (requestRules != null && requestRules.Payload != null)
      {
        DomainAccountListingRules.AddRange(requestRules.Payload.DomainRanges);
      }
    }

    public bool IsUrlWhitelisted(string url)
    {
      Uri uri;
      return Uri.TryCreate(url, UriKind.Absolute, out uri) && DomainAccountListingRules.Any(x => x.DomainRuleTypeId == 100 && (x.DomainName == uri.Authority || x.DomainName == uri.Host));
    }
    public Dictionary<string, DomainAccountListingRuleModel> GetAccountBlacklist()
    {
      var dict = new Dictionary<string, DomainAccountListingRuleModel>();
      foreach (var rule in DomainAccountListingRules.Where(x => x.DomainRuleTypeId == 102))
      {
        // Indexer assignment keeps the last rule when a domain name appears more than once.
        dict[rule.DomainName] = rule;
      }
      return dict;
    }

    public Dictionary<string, DomainAccountListingRuleModel> GetAccountWhitelist()
    {
      var dict = new Dictionary<string, DomainAccountListingRuleModel>();
      foreach (var rule in DomainAccountListingRules.Where(x => x.DomainRuleTypeId == 100))
      {
        dict.Add(rule.DomainName, rule);
      }
      return dict;
    }

    public void AddToExclusionList(string domain)
    {
      if (string.IsNullOrWhiteSpace(domain))
      {
        // Blank or whitespace domains are ignored, so no empty-named rule enters the list.
        return;
      }
      var element = new DomainAccountListingRuleModel { DomainName = domain, DomainRuleTypeId = 102 };
      DomainAccountListingRules.Add(element);
    }

    public DomainAccountListingRuleModel ReturnDomainListingRuleForUrl(string url)
    {
      Uri uri;
      if (Uri.TryCreate(url, UriKind.Absolute, out uri))
      {
        var blackList = GetAccountBlacklist();
        var whiteList = GetAccountWhitelist();
        DomainAccountListingRuleModel result;
        // Only Authority is checked, and the blacklist is searched first, so a domain present in
        // both dictionaries returns its blacklist rule.
        if (blackList.TryGetValue(uri.Authority, out result) || whiteList.TryGetValue(uri.Authority, out result))
        {
          return result;
        }
      }
      return null;
    }

    public async Task AddWebsiteToPartyExclusionList(string url)
    {
      Uri uri;
      if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
      {
        return;
      }
      var domain = uri.Authority;

      // Relies on _loginResult having been set by Initialise.
      var partyPreferenctRequest = new RequestMessageBaseParametersV3T<PartyPreferencesPayload>(_loginResult);
      partyPreferenctRequest.Payload = new PartyPreferencesPayload {Settings = new List<PartySettingModel>()};
      partyPreferenctRequest.Payload.Settings.Add(new PartySettingModel
        {
          PartySettingTypeId = (int)Api.PartySettingTypeEnum.DomainBlacklist,
          Metadata = domain
        });

      await _apiClient.PostAsync<RequestMessageBaseParametersV3T<PartyPreferencesPayload>, ApiBaseResponse<PartyPreferencesPayload>>("api/v3/PartyPreferences/CU_Caller", partyPreferenctRequest);
      // The local rule is added only after the post completes, so if the post throws, the
      // in-memory list stays unchanged.
      AddToExclusionList(domain);
    }
  }
}
