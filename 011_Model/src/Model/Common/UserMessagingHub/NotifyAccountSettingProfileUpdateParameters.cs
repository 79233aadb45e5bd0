/*
 * Lists the users to notify as strings; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.UserMessagingHub
{
    public class NotifyAccountSettingProfileUpdateParameters
    {
        public List<string> UsersToNotify { get; set; }
    }
}
