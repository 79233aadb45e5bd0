namespace CalmeMex.Model.Common.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Models the signups for a service.
    /// </summary>
    public class SignupOverviewModel
    {
        /// <summary>
        /// Gets or sets the name of the service.
        /// </summary>
        /// <value>
        /// The name of the service.
        /// </value>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets the signups.
        /// </summary>
        /// <value>
        /// The signups.
        /// </value>
        public Dictionary<DateTime, int> Signups { get; set; }
    }
}
