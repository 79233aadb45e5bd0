/*
 * Asks to add and remove parties for one service id; neither list is initialised here, so either
 * may be null.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.Service
{
    public class ManagePartyAccountServicesModel
    {
        public int ServiceId { get; set; }
        public List<AccountServicePartyModel> PartiesToAdd { get; set; }
        public List<AccountServicePartyModel> PartiesToRemove { get; set; }
    }
}
