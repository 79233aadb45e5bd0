/*
 * Loads compiled password policies for a signed-in session from the v3 API, and finds the policy
 * whose template's domain matches a URL's authority. Policies starts empty, so GetPolicyForUrl
 * finds nothing until RequestData has succeeded. A successful fetch also passes every non-null
 * policy template to the background's site exceptions. The background is held through a weak
 * reference, so this collection does not keep it alive, and that hand-off is skipped once it has
 * been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;

namespace CalmeMex.IE.SsoBho.WebAppInteraction.PasswordPolicy
{
    public class PasswordPolicyCollectionModel
    {
        private readonly IApiClient2 _apiClient;
        public List<PasswordPolicyModel> Policies { get; private set; }
        public WeakReference<BhoBackground> Background { get; private set; }

        public PasswordPolicyCollectionModel(BhoBackground background, IApiClient2 client)
        {
            _apiClient = client;
            Policies = new List<PasswordPolicyModel>();
            Background = new WeakReference<BhoBackground>(background);
        }

        /// <summary>
        /// Sends the session and user identifiers with HMAC on and a Payload of true. If the
        /// response or its payload is null, Policies keeps its earlier contents and nothing is
        /// forwarded.
        /// </summary>
        public async Task RequestData(LoginResult3 sessionMetadata)
        {
            var result = await _apiClient.FetchAsync<RequestMessageBaseParametersV3T<bool>, ApiBaseResponse<List<PasswordPolicyModel>>>("api/v3/PasswordPolicy/GetCompiledPasswordPolicies",
                new RequestMessageBaseParametersV3T<bool>()
                {
                    SessionIdentifier = sessionMetadata.SessionIdentifier,
                    SystemUserIdentifier = sessionMetadata.SystemUserIdentifier,
                    UseHMAC = true,
                    Payload = true
                });
            if (result != null && result.Payload != null)
            {
                // Replaces the whole list; policies without a template stay in Policies but are
                // not forwarded.
                Policies = result.Payload;
                var dsitms = new List<DataSetInstanceTemplateModel>();
                foreach (var policyModel in Policies)
                {
                    if (policyModel.Template != null)
                    {
                        dsitms.Add(policyModel.Template);
                    }                   
                }
                
                BhoBackground back;

                if (Background.TryGetTarget(out back))
                {
                    back.SiteExceptions.AddAccountTemplates(dsitms);  
                }
                

            }

        }

        public PasswordPolicyModel GetPolicyForUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return
                    Policies.FirstOrDefault(x => x.Template != null && x.Template.DomainName == uri.Authority);
            }
            return null;
        }

    }
}
