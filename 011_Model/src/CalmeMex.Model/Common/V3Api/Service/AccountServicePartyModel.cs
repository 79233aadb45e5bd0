/*
 * Links a named party to its account service record; this is the element type of the add and
 * remove lists used when managing party services.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.Service
{
    public class AccountServicePartyModel
    {
        public string Name { get; set; }
        public int PartyId { get; set; }
        public PartyAccountServiceModel PartyAccountService { get; set; }
    }
}
