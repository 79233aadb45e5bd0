/*
 * Groups three lists of party-to-template links to add, update and remove in one request. No
 * constructor sets them, so any of the lists may be null.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V3Api.DataSetInstanceTemplate
{
    public class ManagePartyDataSetInstanceTemplatesModel
    {
        public List<PartyDataSetInstanceTemplateModel> PartiesToAdd { get; set; }
        public List<PartyDataSetInstanceTemplateModel> PartiesToUpdated { get; set; }
        public List<PartyDataSetInstanceTemplateModel> PartiesToRemove { get; set; }
    }
}
