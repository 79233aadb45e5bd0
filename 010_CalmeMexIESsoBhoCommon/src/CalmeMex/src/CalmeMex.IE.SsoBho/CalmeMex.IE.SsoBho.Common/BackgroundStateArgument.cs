using System;

namespace CalmeMex.IE.SsoBho.Common
{
    [Serializable]
    public class BackgroundStateArgument
    {
        /// <summary>
        /// Name of the pipe message sent to the background process to send the state of the background process.
        /// </summary>
        public const string PipeMessageName = "BackgroundState";

        public bool IsCredentialsLogin { get; private set; }

        public bool IsIndividualUser { get; private set; }

        public bool LoggedIn { get; private set; }

        public string WebAppUrl { get; private set; }

        public string WhitelabelWebAppUrl { get; private set; }

        public BackgroundStateArgument(
            bool isCredentialsLogin,
            bool isIndividualUser,
            bool loggedIn,
            string webAppUrl,
            string whitelabelWebAppUrl)
        {
            IsCredentialsLogin = isCredentialsLogin;
            IsIndividualUser = isIndividualUser;
            LoggedIn = loggedIn;
            WebAppUrl = webAppUrl;
            WhitelabelWebAppUrl = whitelabelWebAppUrl;
        }
    }
}
