using System;

namespace CalmeMex.Model.Common.Models
{
    public class SinceRequestModel
    {
        public PaginationModel Pagination { get; set; }

        // Store this as a string so that we don't risk having marshalled formatting
        // differences from system to system
        public string PublicKeyPem { get; set; }

        /// <summary>
        /// Defaults Since to DateTime.MinValue, the earliest value DateTime allows.
        /// </summary>
        public SinceRequestModel() : this(DateTime.MinValue)
        {
        }

        /// <summary>
        /// Pagination stays null here and in the parameterless constructor; only the skip/take and
        /// PaginationModel constructors set it.
        /// </summary>
        public SinceRequestModel(DateTime since)
        {
           Since = since;
        }

        public SinceRequestModel(DateTime since, Int32 skip, Int32 take)
            : this(since, new PaginationModel(skip, take))
        {
        }

        public SinceRequestModel(DateTime since, PaginationModel pagination)
        {
            Pagination = pagination;
            Since = since;
        }

        public System.DateTime Since { get; set; }
    }
}
