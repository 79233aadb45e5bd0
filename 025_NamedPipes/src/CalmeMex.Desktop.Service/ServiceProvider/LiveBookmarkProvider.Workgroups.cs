using System.Collections.Generic;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    internal partial class LiveBookmarkProvider
    {
        /// <summary>
        /// The web service has no call that lists a desktop user's workgroups, and the login result carries none,
        /// so the live provider has none to give (as the UAT test provider).
        /// </summary>
        public List<DesktopWorkgroup> GetWorkgroupsForUser(LoginResult loginResult)
        {
            return new List<DesktopWorkgroup>();
        }
    }
}
