/*
 * Ties an API key to an account, with nullable start and end dates.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class AccountApiAccessModel
    {
        public int AccountApiAccessId { get; set; }
        public string ApiKey { get; set; }
        public int AccountId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
