/*
 * Describes one service attached to an account: its start and optional end dates, a row version,
 * nullable limits on data set instances and users, an optional UI configuration id, and the
 * service's own id, name, description and stand-alone flag.
 */
using System;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.Models.SAML;

namespace CalmeMex.Model.Common.Models
{
    public class AccountServiceModel
    {
        public int AccountServiceId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Null leaves a limit unset; this model enforces none of them.
        /// </summary>
        public int? MaxNumDataSetInstances { get; set; }
        public int? MaxNumUsers { get; set; }
        public int? ServiceUiConfigurationId { get; set; }

        public int AccountId { get; set; }

        public int ServiceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? AvailableStandAlone { get; set; }
    }
}
