/*
 * Plain data carrier for an account record: identity, status, type, channel and currency ids,
 * audit fields and display texts, plus the authentication object created alongside it; it has no
 * behaviour of its own.
 */
using System;
using CalmeMex.Crypto.Models;
using CalmeMex.Model.Common.V3Api.Authentication;

namespace CalmeMex.Model.Common.Models
{
    public class AccountModel
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public DateTime CreatedOn { get; set; }
        /// <summary>
        /// CreatedBy is nullable while CreatedOn is not, so a record can carry a creation time with
        /// no creator id.
        /// </summary>
        public int? CreatedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int? ModifiedBy { get; set; }
        /// <summary>
        /// Raw bytes carried as given; nothing in this type reads or compares them.
        /// </summary>
        public byte[] RowVersion { get; set; }
        public int AccountStatusId { get; set; }
        public string ReferringURL { get; set; }
        public string Description { get; set; }
        public string LogonMessage { get; set; }

        public string LandingPage { get; set; }
        public DateTime? FirstVisitDate { get; set; }

        public int ChannelId { get; set; }

        public int CurrencyId { get; set; }
        public string Identifier { get; set; }
        public int AccountTypeId { get; set; }

        /// <summary>
        /// used to return created userauthentication object 
        /// </summary>
        public UserAuthentication3Model CreatedUserAuthenticationModel { get; set; }
    }
}
