/*
 * Links a party to an account service by their ids.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class PartyAccountServiceModel
    {
        public Int32 PartyAccountServiceId { get; set; }
        public int AccountServiceId { get; set; }
        public Int32 PartyId { get; set; }       
    }
}
