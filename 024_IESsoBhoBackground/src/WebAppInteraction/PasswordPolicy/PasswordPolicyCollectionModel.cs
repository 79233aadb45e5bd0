/*
 * Caches compiled password policies fetched from the server and picks the policy that applies to a
 * URL. RequestData replaces the whole list when the server returns a payload and passes every
 * non-null policy template to the site exception dictionary. GetPolicyForUrl first looks for an
 * exact domain match on a template and then falls back to the template's domain matching rule,
 * which is turned into regular expressions. Delete and Update edit only the local list.
 */
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction.PasswordPolicy
{
    public class PasswordPolicyCollectionModel
    {
        private readonly IApiClient2 _apiClient;

        public List<PasswordPolicyModel> Policies { get; private set; }

        public PasswordPolicyCollectionModel(IApiClient2 client)
        {
            _apiClient = client;
            Policies = new List<PasswordPolicyModel>();
        }

        public async Task RequestData(LoginResult3 sessionMetadata, ContentScriptSiteExceptionDictionary siteExceptions)
        {
            // The session identifiers are copied from the login metadata onto the request, and
            // UseHMAC is set on it.
            var response = await _apiClient.FetchAsync<RequestMessageBaseParametersV3T<bool>, ApiBaseResponse<List<PasswordPolicyModel>>>("api/v3/PasswordPolicy/GetCompiledPasswordPolicies", new RequestMessageBaseParametersV3T<bool>
            {
                SessionIdentifier = sessionMetadata.SessionIdentifier,
                SystemUserIdentifier = sessionMetadata.SystemUserIdentifier,
                UserSessionId = sessionMetadata.UserSessionId,
                UseHMAC = true,
                Payload = true
            });

            // With a null response or payload, the previous Policies are kept and siteExceptions
            // is not touched.
            if (response?.Payload != null)
            {
                Policies = response.Payload;

                var accountTemplates = new List<DataSetInstanceTemplateModel>();
                foreach (var policy in Policies)
                {
                    if (policy.Template != null)
                    {
                        accountTemplates.Add(policy.Template);
                    }
                }

                siteExceptions.AddAccountTemplates(accountTemplates);
            }
        }

        public PasswordPolicyModel GetPolicyForUrl(string url)
        {
            PasswordPolicyModel policy = null;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                policy = Policies.FirstOrDefault(x => x.Template != null && x.Template.DomainName == uri.Authority);
            }

            if (policy != null)
            {
                return policy;
            }

            // The fallback receives the raw url even when it failed to parse as an absolute URI.
            return Policies.FirstOrDefault(x => x.Template != null && UrlMatchesPolicyDomainMatchingRule(url, x.Template.DomainMatchingRule));
        }

        public void Delete(int passwordPolicyId)
        {
            // Only the first policy with this id is removed.
            var policy = Policies.FirstOrDefault(x => x.PasswordPolicyId == passwordPolicyId);
            if (policy != null)
            {
                Policies.Remove(policy);
            }
        }

        public void Update(PasswordPolicyModel passwordPolicy)
        {
            Delete(passwordPolicy.PasswordPolicyId);
            // Update appends, so a replaced policy moves to the end and is checked after the
            // others in GetPolicyForUrl.
            Policies.Add(passwordPolicy);
        }

        public bool UrlMatchesPolicyDomainMatchingRule(string url, string domainMatchingRule)
        {
            // Returns true when any regex produced from the rule matches the URL, and false when
            // the rule yields none.
            return DomainMatchingRuleHandler.TransformCalmeMexDomainMatchingRuleToRegexCollection(domainMatchingRule).Any(x => DomainMatchingRuleHandler.UrlMatchesDomainMatchingRule(url, x));
        }
    }
}
