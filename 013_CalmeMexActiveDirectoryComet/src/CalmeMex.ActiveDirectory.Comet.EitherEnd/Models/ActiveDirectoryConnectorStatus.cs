using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd
{
    public class ActiveDirectoryConnectorStatus
    {
        /// <summary>
        /// Gets or sets a value indicating whether the ADC is currently syncing data to the cloud.
        /// </summary>
        public bool IsSyncing { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ADC is actively monitoring a Domain.
        /// </summary>
        public bool IsDomainMonitoring { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the ADC is allowed to start a Full Sync based on SignalR communication as well as a recently completed Full Sync.
        /// </summary>
        public bool CanStartFullSync { get; set; }

        /// <summary>
        /// Gets or sets a value for the last time a client notified the service of an action they took.
        /// </summary>
        public DateTime LastUpdate { get; set; }       
    }
}
