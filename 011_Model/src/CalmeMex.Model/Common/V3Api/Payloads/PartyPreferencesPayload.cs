/*
 * Carries a party's settings, each of them either a party setting or an account setting, told
 * apart by which type id is set.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class PartyPreferencesPayload
    {
        public List<PartySettingModel> Settings { get; set; }

        public PartyPreferencesPayload()
        {
            this.Settings = new List<PartySettingModel>();
        }
    }

    public class PartySettingModel
    {
        /// <summary>
        /// True only when AccountSettingTypeId has a value and PartySettingTypeId is null; if both
        /// are set, say 5 and 2, it is false, and if neither is set it is also false.
        /// </summary>
        public bool IsAccountSetting
        {
            get
            {
                return this.AccountSettingTypeId.HasValue && !this.PartySettingTypeId.HasValue;
            }
        }

        public int PartyId { get; set; }
        public int PartySettingId { get; set; }
        public int? PartySettingTypeId { get; set; }
        public int? AccountSettingTypeId { get; set; }
        public string Code { get; set; }
        public string ValueText { get; set; }
        public int? ValueInt { get; set; }
        public string Metadata { get; set; }
    }
}
