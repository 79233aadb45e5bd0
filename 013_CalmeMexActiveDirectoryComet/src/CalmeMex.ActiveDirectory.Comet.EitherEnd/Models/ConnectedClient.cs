using System;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd
{
    /// <summary>
    /// Object that represents a connected client.
    /// </summary>
    public class ConnectedClient
    {
        /// <summary>
        /// Gets or sets the connection id.
        /// </summary>
        public string ConnectionId { get; private set; }

        /// <summary>
        /// Gets or sets the type of directory being connected to.
        /// </summary>
        public string DirectoryType { get; set; }

        /// <summary>
        /// Gets or sets the type of Comet being connected to.
        /// </summary>
        public string DirectoryConnectorType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating which features are supported by the Comet.
        /// </summary>
        public SupportedFeatures Features { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the ADC.
        /// </summary>
        public string AdcIdentifier { get; set; }


        /// <summary>
        /// Gets or sets the version of the software that is on the client.
        /// </summary>
        public string AdcVersion { get; set; }

        /// <summary>
        /// Gets or sets the timestamp for when they connected.
        /// </summary>
        public DateTime Timestamp { get; set; }

        public ConnectedClient(string connectionId, int directoryConnectorTypeId, SupportedFeatures features, string adcIdentifier, string adcVersion, DateTime time)
        {
            ConnectionId = connectionId;
            Features = features;
            AdcIdentifier = string.IsNullOrWhiteSpace(adcIdentifier) ? "Identifier not available" : adcIdentifier;
            AdcVersion = string.IsNullOrWhiteSpace(adcVersion) ? "Version not available" : adcVersion;
            Timestamp = time;

            this.SetDirectoryConnectorTypeProperties(directoryConnectorTypeId);
        }

        /// <summary>
        /// Gets the hash code, which will be based on the connection id.
        /// We will need this in case we replace this object whenever we receive a new heartbeat.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return ConnectionId.GetHashCode(); // Connection ID's should be unique.
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            ConnectedClient other = obj as ConnectedClient;
            return other != null && other.ConnectionId == this.ConnectionId; // Check the connection id property.
        }

        private void SetDirectoryConnectorTypeProperties(int directoryConnectorTypeId)
        {
            switch (directoryConnectorTypeId)
            {
                case 1:
                    DirectoryConnectorType = "EDS";
                    DirectoryType = "Entra Directory";
                    break;

                default:
                    DirectoryConnectorType = "ADC";
                    DirectoryType = "Active Directory";
                    break;
            }
        }
    }
}
