/*
 * Holds a list of domain rules that is refilled from the server for each login. Rules of type 100
 * back the whitelist lookups and rules of type 102 back the blacklist and exclusion lookups. URL
 * lookups parse the input as an absolute URI and compare each rule's DomainName with either the
 * authority (host plus any non-default port) or the bare host. Initialise stores the login result
 * that AddWebsiteToPartyExclusionList later uses, so it has to run first. AddToExclusionList and
 * Update change only the in-memory list.
 */
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction
{
    public class DomainAccountListingRulesList : List<DomainAccountListingRuleModel>
    {
        #region WebAppInteractions
        private readonly IApiClient2 _apiClient;
        private LoginResult _loginResult;

        public DomainAccountListingRulesList(IApiClient2 apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task Initialise(LoginResult loginResult)
        {
            _loginResult = loginResult;

            // The list is cleared first, so calling this again replaces the rules instead of
            // appending. If the response or its Payload is null, the list is left empty.
            Clear();
            var apiCallParameters = new RequestMessageBaseParametersV3T<bool>() { Payload = false };

            apiCallParameters.SetApiCallParameters(_loginResult);
            var response = await _apiClient.FetchAsync<RequestMessageBaseParametersV3T<bool>, ApiBaseResponse<List<DomainAccountListingRuleModel>>>("/api/v3/Domain/GetDomainAccountListingRules", apiCallParameters);
            if (response?.Payload != null)
            {
                AddRange(response.Payload);
            }
        }

        public bool IsUrlWhitelisted(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var uri) &&
            this.Any(x => x.DomainRuleTypeId == 100 && (x.DomainName == uri.Authority || x.DomainName == uri.Host));

        public Dictionary<string, DomainAccountListingRuleModel> GetAccountBlacklist()
        {
            var tmp = new Dictionary<string, DomainAccountListingRuleModel>();
            foreach (var item in this.Where(x => x.DomainRuleTypeId == 102))
            {
                // Indexer assignment means a domain that appears more than once keeps its last
                // rule.
                tmp[item.DomainName] = item;
            }
            return tmp;
        }

        public Dictionary<string, DomainAccountListingRuleModel> GetAccountWhitelist()
        {
            var tmp = new Dictionary<string, DomainAccountListingRuleModel>();
            foreach (var item in this.Where(x => x.DomainRuleTypeId == 100))
            {
                // Unlike the blacklist, Add throws ArgumentException if two type 100 rules share a
                // domain name.
                tmp.Add(item.DomainName, item);
            }
            return tmp;
        }

        /// <summary>
        /// Adds a domain account blacklist to the domain rule list
        /// </summary>
        /// <param name="domain"></param>
        public void AddToExclusionList(string domain)
        {
            // Blank input is ignored. Existing entries are not checked, so the same domain can be
            // added twice.
            if (string.IsNullOrWhiteSpace(domain))
            {
                return;
            }

            var newPadlockPartySetting = new DomainAccountListingRuleModel()
            {
                DomainName = domain,
                DomainRuleTypeId = 102
            };
            Add(newPadlockPartySetting);
        }

        /// <summary>
        /// Return the Domain account listing Rule for a given URL.
        /// If url is whitelisted returns it
        /// or if not returns the blacklist rule
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public DomainAccountListingRuleModel GetDomainListingRuleForUrl(string url)
        {
            Uri uri;
            DomainAccountListingRuleModel domainAccountListingRuleModel = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                // The type 102 rule is searched first, so a domain that has both rule types
                // returns the 102 rule. The result is null when neither type matches or the URL is
                // not absolute.
                domainAccountListingRuleModel = this.FirstOrDefault(x => x.DomainRuleTypeId == 102 && (x.DomainName == uri.Authority || x.DomainName == uri.Host));
                if (domainAccountListingRuleModel == null)
                {
                    domainAccountListingRuleModel = this.FirstOrDefault(x => x.DomainRuleTypeId == 100 && (x.DomainName == uri.Authority || x.DomainName == uri.Host));
                }
            }
            return domainAccountListingRuleModel;
        }

        /// <summary>
        /// Adds a domain account blacklist to the domain rule list
        /// then updates the Party Settings
        /// </summary>
        /// <param name="url"></param>
        public async Task AddWebsiteToPartyExclusionList(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return;
            }

            // The request is built from the login result stored by Initialise, and it sends a
            // party setting of type 100 whose metadata is the URL's authority.
            var partyPayload = new RequestMessageBaseParametersV3T<PartyPreferencesPayload>(_loginResult)
            {
                Payload = new PartyPreferencesPayload()
                {
                    Settings = new List<PartySettingModel>
                    {
                        new PartySettingModel {PartySettingTypeId = 100, Metadata = uri.Authority}
                    }
                }
            };

            await _apiClient.PostAsync<RequestMessageBaseParametersV3T<PartyPreferencesPayload>, ApiBaseResponse<PartyPreferencesPayload>>("api/v3/PartyPreferences/CU_Caller", partyPayload);
            // The local rule is added only after the post has been awaited, so if the post throws,
            // nothing is added locally. The response itself is not inspected.
            AddToExclusionList(uri.Authority);
        }

        public void Update(DomainAccountListingRuleModel rule)
        {
            // Every rule with the same id is removed and the new one is appended at the end; a
            // rule with an unseen id is simply appended.
            RemoveAll(o => o.DomainAccountListingRuleId == rule.DomainAccountListingRuleId);
            Add(rule);
        }
        #endregion
    }
}
