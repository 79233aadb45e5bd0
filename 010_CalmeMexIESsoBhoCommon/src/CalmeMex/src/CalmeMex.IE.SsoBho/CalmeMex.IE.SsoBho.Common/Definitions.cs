using System;

namespace CalmeMex.IE.SsoBho.Common
{
    public static class Definitions
	{
        /// <summary>
        /// The name of the Background process.
        /// </summary>
        public const string BackgroundProcessName = "CalmeMex.IE.SsoBho.Background";



        /// <summary>
        /// Gets the name of the pipe used for communication between the BHO, Toolbar and Background process.
        /// </summary>
        public static string PipeName => Environment.UserName + "_" + "SsoBho";

        /// <summary>
        /// The name of the string message passed to the pipe, calling the GetUrlToOpen method on the background process.
        /// </summary>
        public const string GetUrlToOpen = nameof(GetUrlToOpen);

        /// <summary>
        /// The name of the string message passed to the pipe to instruct the background process to set a URL to be opened in a new tab.
        /// </summary>
        public const string SetUrlToOpen = nameof(SetUrlToOpen);

        /// <summary>
        /// The name of the string message passed to the pipe, calling the GetWebAppUri method on the background process.
        /// </summary>
        public const string GetWebAppUri = nameof(GetWebAppUri);

        /// <summary>
        /// The name of the string message passed to the pipe, calling the GetLocalActiveDirectoryConnectorUri method on the background process.
        /// </summary>
        public const string GetLocalActiveDirectoryConnectorUri = nameof(GetLocalActiveDirectoryConnectorUri);

        /// <summary>
        /// The name of the string message passed to the pipe for checking URLs from being blacklisted.
        /// </summary>
        public const string IsUrlBlacklisted = nameof(IsUrlBlacklisted);

        /// <summary>
        /// The name of the string message passed to the pipe for getting permitted BHO domains.
        /// </summary>
        public const string GetPermittedBHODomains = nameof(GetPermittedBHODomains);
    }
}
