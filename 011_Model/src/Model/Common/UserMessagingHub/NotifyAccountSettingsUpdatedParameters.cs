/*
 * Adds a list of AccountSettingModel entries to the inherited UserMessagingHubParameters members;
 * the list is null until assigned.
 */
using CalmeMex.Model.Common.Models.Account;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyAccountSettingsUpdatedParameters : UserMessagingHubParameters
    {
        public List<AccountSettingModel> AccountSettings { get; set; }
    }
}
