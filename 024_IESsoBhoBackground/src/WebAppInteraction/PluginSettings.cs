/*
 * Loads plugin settings into the eight integer properties inherited from SettingsDataModel. Three
 * request methods fetch setting records from different API endpoints through the injected
 * IApiClient2, and UpdateAccountSettings takes records directly. Each path feeds every record's
 * code and values through PopulateSetting, which maps known codes onto properties and converts
 * values with GetSettingValue. Each call overwrites only the properties whose codes it sees, so
 * for a shared code the latest call wins and the other properties keep their earlier values.
 * RequestPartySettings also routes settings of type 100 into the exclusion list it is given.
 */
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalmeMex.IE.SsoBho.Background.WebAppInteraction
{
    public class PluginSettings : SettingsDataModel
    {
        #region RequestSettings
        private readonly IApiClient2 _apiClient2;

        public PluginSettings(IApiClient2 client)
        {
            _apiClient2 = client;
        }

        // This function is used to populate the metadata object Account Settings.  This is for a Background request
        //  (because we are not talking to a webpage(content script) and receiving a LoginResult.
        //  In this case we are using the application's LoginResult)
        public async Task RequestAccountSettings(LoginResult loginResult)
        {
            // The payload is the account id from the login result, and the request goes out
            // without HMAC, unlike RequestUserAccountSettingTypeAreas.
            var adiscRequest = new RequestMessageBaseParametersV3T<int>(loginResult) { Payload = loginResult.User.AccountId, UseHMAC = false };
            var adiscResponse = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<int>, ApiBaseResponse<List<SettingTypeAreaModel>>>("/api/v3/account/GetAccountSettings", adiscRequest);
            // A null response or null payload leaves every current setting unchanged.
            if (adiscResponse?.Payload != null)
            {
                // Only the first area whose code is exactly Plugin is read, matched
                // case-sensitively; all other areas are ignored.
                var plugin = adiscResponse.Payload.Find(x => x.Code == "Plugin");
                if (plugin != null)
                {
                    foreach (var setting in plugin.AccountSettings)
                    {
                        PopulateSetting(setting.Code, setting.ValueInt, setting.ValueText);
                    }
                }
            }
        }

        /// <summary>
        /// Codes are matched case-sensitively. Any unknown code reaches default and is dropped
        /// without error, leaving all properties untouched.
        /// </summary>
        private void PopulateSetting(string code, int? intValue, string stringValue)
        {
            switch (code)
            {
                case "VaultForeground":
                    VaultForeground = GetSettingValue(intValue, stringValue);
                    return;
                case "EnableFormFinder":
                    EnableFormFinder = GetSettingValue(intValue, stringValue);
                    return;
                case "PluginStoreDefault":
                    PluginStoreDefault = GetSettingValue(intValue, stringValue);
                    return;
                case "ShowPadlocks":
                    ShowPadlocks = GetSettingValue(intValue, stringValue);
                    return;
                case "AllowGenericPasswordChange":
                    AllowGenericPasswordChange = GetSettingValue(intValue, stringValue);
                    return;
                case "OpenVaultOnStartup":
                    OpenVaultOnStartup = GetSettingValue(intValue, stringValue);
                    return;
                case "SsoPwdVault":
                    SsoPwdVault = GetSettingValue(intValue, stringValue);
                    return;
                case "AppDiscovery":
                    AppDiscovery = GetSettingValue(intValue, stringValue);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Prefers the integer value and falls back to parsing the text. For example, (null, "7")
        /// gives 7, and (null, "yes") or (null, null) gives 0. (3, "7") gives 3, because the text
        /// is never read.
        /// </summary>
        private static int GetSettingValue(int? intValue, string stringValue)
        {
            if (intValue != null)
            {
                return (int)intValue;
            }

            bool converted = int.TryParse(stringValue, out var ret);

            if (converted)
            {
                return ret;
            }

            return 0;
        }

        // This function is used to populate the User Settings (obtained from the Party Settings API),
        //   but also to extract the Padlock exclusion list
        //   and load it into the domain account listing rules.
        public async Task RequestPartySettings(LoginResult loginResult, DomainAccountListingRulesList domainAccountListingRulesList)
        {
            // No payload is assigned, so the request carries only what the login result supplies.
            var partyRequest = new RequestMessageBaseParametersV3T<object>(loginResult);
            var partyResponse = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<object>, ApiBaseResponse<PartyPreferencesPayload>>("api/v3/PartyPreferences/R_Caller", partyRequest);
            if (partyResponse?.Payload != null)
            {
                foreach (var setting in partyResponse.Payload.Settings)
                {
                    // Settings of type 100 pass their Metadata to the exclusion list and never
                    // reach PopulateSetting, even when IsAccountSetting is set. Settings that are
                    // neither type 100 nor account settings are skipped.
                    if (setting.PartySettingTypeId == 100)
                    {
                        domainAccountListingRulesList.AddToExclusionList(setting.Metadata);
                    }
                    else if (setting.IsAccountSetting)
                    {
                        PopulateSetting(setting.Code, setting.ValueInt, setting.ValueText);
                    }
                }
            }
        }

        public async Task RequestUserAccountSettingTypeAreas(LoginResult3 loginresult)
        {
        
            // Unlike the other requests, this one is built field by field from a LoginResult3 and
            // is signed with HMAC.
            var request = new RequestMessageBaseParametersV3 { SessionIdentifier = loginresult.SessionIdentifier, UserSessionId = loginresult.UserSessionId, SystemUserIdentifier = loginresult.SystemUserIdentifier, UseHMAC = true };
            var response = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<List<SettingTypeAreaModel>>>("/api/v3/AccountSettings/GetUserAccountSettingTypeAreas", request);

            // This endpoint's response must also report Successful; a failed or empty response
            // leaves the settings as they were.
            if (response != null && response.Successful && response.Payload != null)
            {
                var pluginTypeArea = response.Payload.FirstOrDefault(x => x.Code == "Plugin");
                // A missing Plugin area or a null AccountSettings list both end the method without
                // changes.
                if (pluginTypeArea?.AccountSettings != null)
                {
                    foreach (var setting in pluginTypeArea.AccountSettings)
                    {                                                                                            
                        PopulateSetting(setting.Code, setting.ValueInt, setting.ValueText);
                    }
                }
            }
        }

        /// <summary>
        /// UpdateAccountSettings is designed to patch through settings passed from the eventListener
        /// </summary>
        /// <param name="settings"></param>
        public void UpdateAccountSettings(List<AccountSettingModel> settings)
        {
            // Settings are applied in list order, so if a code appears twice the later entry wins.
            // A null list throws on enumeration.
            foreach (var setting in settings)
            {
                PopulateSetting(setting.Code, setting.ValueInt, setting.ValueText);
            }
        }
        #endregion
    }

    /// <summary>
    /// Every value defaults to 0, which is also what GetSettingValue returns for unparseable text.
    /// An unset setting and an unparseable one therefore look the same.
    /// </summary>
    public class SettingsDataModel
    {
        public int AppDiscovery { get; set; }

        public int SsoPwdVault { get; set; }

        public int PluginStoreDefault { get; set; }

        public int EnableFormFinder { get; set; }

        public int VaultForeground { get; set; }

        public int OpenVaultOnStartup { get; set; }

        public int ShowPadlocks { get; set; }

        public int AllowGenericPasswordChange { get; set; }
    }
}
