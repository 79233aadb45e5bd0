/*
 * Links a party to a service role within an account, with the party's username and a start date
 * plus an optional end date.
 */
using CalmeMex.Crypto.Models;
using System;

namespace CalmeMex.Model.Common.Models
{
    public class PartyServiceRoleModel
    {
        public int PartyServiceRoleId { get; set; }

        public int PartyId { get; set; }

        public int ServiceId { get; set; }

        public int ServiceRoleId { get; set; }

        public int AccountId { get; set; }

        public string Username { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    }
}
