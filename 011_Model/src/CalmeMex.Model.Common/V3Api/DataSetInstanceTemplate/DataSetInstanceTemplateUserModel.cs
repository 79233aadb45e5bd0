/*
 * Carries one user's link to a data set instance template: the user's ids, username and name, the
 * template id and a list of instance ids.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.DataSetInstanceTemplate
{
    public class DataSetInstanceTemplateUserModel
    {
        public List<int> DataSetInstanceIds { get; set; }
        public int SystemUserId { get; set; }
        public int PartyId { get; set; }
        public string Username { get; set; }
        public string Name { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
    }
}
