/*
 * Loads plugin settings from v3 API endpoints into one shared SettingsDataModel, which starts with
 * every value at zero and is updated in place. Account settings come from the "Plugin" settings
 * area. Party settings also feed it, and they send type-100 metadata to a domain exclusion list
 * instead. Both paths map codes through the same switch, so a later call overwrites any code that
 * an earlier call set. A separate overload looks up an account's domain name from a short code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Account;
using CalmeMex.Model.Common.V3Api.Payloads;

namespace CalmeMex.IE.SsoBho.WebAppInteraction
{
    public class PluginSettings
    {
        private readonly IApiClient2 _apiClient2;

        public SettingsDataModel Settings { get; private set; }

        public PluginSettings(IApiClient2 client)
        {
            _apiClient2 = client;
            Settings = new SettingsDataModel();
        }

        public async Task RequestAccountSettings(LoginResult loginResult)
        {
            // The payload is the user's account id, and the request is sent without HMAC.
            var requestModel = new RequestMessageBaseParametersV3T<int>(loginResult)
            {
                Payload = loginResult.User.AccountId,
                UseHMAC = false
            };
            var result = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<int>, ApiBaseResponse<List<Model.Common.Models.SettingTypeAreaModel>>>("api/v3/account/GetAccountSettings", requestModel);
            // A null response or null payload leaves Settings unchanged and raises no error.
            if (result != null && result.Payload != null)
            {
                // Only the area whose Code is "Plugin" is used, and if there is none nothing
                // changes.
                var pluginSettings = result.Payload.Find(x => x.Code == "Plugin");
                if (pluginSettings != null)
                {
                    foreach (AccountSettingModel accountSetting in pluginSettings.AccountSettings)
                    {
                        PopulateSetting(Settings, accountSetting.Code, accountSetting.ValueInt, accountSetting.ValueText);
                    }
                }
            }
        }

        /// <summary>
        /// Codes that match no case fall through and are ignored, so the field keeps its earlier
        /// value.
        /// </summary>
        private static void PopulateSetting(SettingsDataModel settings, string code, int? intValue, string stringValue)
        {
            switch (code)
            {
                case "PluginStoreDefault":
                    settings.PluginStoreDefault = GetSettingValue(intValue, stringValue);
                    break;
                case "EnableFormFinder":
                    settings.EnableFormFinder = GetSettingValue(intValue, stringValue);
                    break;
                case "VaultForeground":
                    settings.VaultForeground = GetSettingValue(intValue, stringValue);
                    break;
                case "OpenVaultOnStartup":
                    settings.OpenVaultOnStartup = GetSettingValue(intValue, stringValue);
                    break;
                case "ShowPadlocks":
                    settings.ShowPadlocks = GetSettingValue(intValue, stringValue);
                    break;
            }
        }

        /// <summary>
        /// Prefers the integer value, then tries to parse the text, and falls back to 0. For
        /// example, (null, "1") gives 1 and (5, "9") gives 5, while (null, "yes") and (null, null)
        /// both give 0.
        /// </summary>
        private static int GetSettingValue(int? intValue, string stringValue)
        {
            if (intValue != null) return (int) intValue;
            int value;
            if (int.TryParse(stringValue, out value)) return value;
            return 0;
        }

        public async Task RequestPartySettings(LoginResult loginResult, DomainAccountListingRulesList domainAccountListingRulesList)
        {
            var request = new RequestMessageBaseParametersV3T<object>(loginResult);
            var result = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<object>, ApiBaseResponse<PartyPreferencesPayload>>("api/v3/PartyPreferences/R_Caller", request);
            if (result != null && result.Payload != null)
            {
                foreach (PartySettingModel setting in result.Payload.Settings)
                {
                    // Type-100 settings go only to the exclusion list and never reach Settings,
                    // even when they are flagged as account settings.
                    if (setting.PartySettingTypeId == 100)
                    {
                        domainAccountListingRulesList.AddToExclusionList(setting.Metadata);
                    }
                    else if (setting.IsAccountSetting)
                    {
                        // Party settings supply their text through ValueString, whereas account
                        // settings use ValueText.
                        PopulateSetting(Settings, setting.Code, setting.ValueInt, setting.ValueString);
                    }
                }
            }
        }

        /// <summary>
        /// This overload sends the short code with service id 102 and returns the account's
        /// DomainName. It returns null when the response or payload is missing, and it never
        /// touches Settings.
        /// </summary>
        public async Task<string> RequestAccountSettings(LoginResult3 loginResult)
        {
            var requestModel = new RequestMessageBaseParametersV3T<AccountWhitelabelRequestModel>()
            {
                Payload = new AccountWhitelabelRequestModel()
                {
                    ShortCode = loginResult.ShortCode,
                    ServiceId = 102
                },
                UseHMAC = false
            };
            var result = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<AccountWhitelabelRequestModel>, ApiBaseResponse<Model.Common.Models.AccountWhiteLabelModel>>("/api/v3/account/FetchAccountFromCode", requestModel);
            if (result != null && result.Payload != null)
            {
                return result.Payload.DomainName;
            }
            return null;
        }
    }
}
