using System;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;
using IAdcServiceEndpoint = CalmeMex.ActiveDirectory.Comet.AgentEnd.IAdcServiceEndpoint;
using ISyslogEndpoint = CalmeMex.ActiveDirectory.Comet.AgentEnd.ISyslogEndpoint;

namespace CalmeMex.EntraDirectory.Comet.AgentEnd
{
    public interface IEdsServiceEndpoint : CalmeMex.ActiveDirectory.Comet.EitherEnd.IEdsServiceEndpoint
    {
        bool ControlsCloudDirectory(int cloudDirectoryId);
    }

    /// <summary>
    /// The Entra directory sync's end of the cloud's WebAppHub: 004's AgentFaceplate (the connection, its retries and the hub's messages),
    /// with the Entra responder set. The EDS service answers the hub's reloadConfiguration and requestStartFullSync/actualStartFullSync
    /// for its cloud directory, and the encryption and syslog messages; it has no directory logins, so no ActiveDirectory responder.
    /// </summary>
    public sealed class AgentFaceplate : IDisposable
    {
        private readonly CalmeMex.ActiveDirectory.Comet.AgentEnd.AgentFaceplate _faceplate;

        public AgentFaceplate(string account, string key, Guid adcIdentifier, string adcVersion, Uri webAppUri,
            IEncryptionEndpoint encryptionResponder, IEdsServiceEndpoint edsServiceResponder, ISyslogEndpoint syslogResponder,
            ILogger logger, SupportedFeatures supportedFeatures)
        {
            _faceplate = new CalmeMex.ActiveDirectory.Comet.AgentEnd.AgentFaceplate(account, key, adcIdentifier, adcVersion, webAppUri,
                null, encryptionResponder, new CloudDirectoryService(edsServiceResponder), syslogResponder, logger, supportedFeatures);
        }

        public static TimeSpan LastCalledTimeout => CalmeMex.ActiveDirectory.Comet.AgentEnd.AgentFaceplate.LastCalledTimeout;

        public DateTime LastCalledAt => _faceplate.LastCalledAt;

        public Task<bool> StartListening() => _faceplate.StartListening();

        public void StopListening() => _faceplate.StopListening();

        public void Dispose() => _faceplate.Dispose();

        /// <summary>
        /// The EDS service as the faceplate's service responder: its cloud directory in place of an account directory
        /// </summary>
        private sealed class CloudDirectoryService : IAdcServiceEndpoint
        {
            private readonly IEdsServiceEndpoint _eds;

            public CloudDirectoryService(IEdsServiceEndpoint eds) => _eds = eds;

            public bool ControlsAccountDirectory(int accountDirectoryId) => _eds.ControlsCloudDirectory(accountDirectoryId);

            public Task ReloadConfiguration(int accountDirectoryId) => _eds.ReloadConfiguration(accountDirectoryId);

            public Task<DateTime> StartFullSync(int accountDirectoryId) => _eds.StartFullSync(accountDirectoryId);
        }
    }
}
