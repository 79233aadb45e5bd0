/*
 * Report model for a data set instance, listing its title, link and owner, with one entry per
 * share holding the access route, recipient, and permission and key status codes.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{

    public class DataSetInstanceReportModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public string OwningPartyUsername { get; set; }
        public List<DataSetInstanceRoleReportModel> Shares { get; set; }
    }
    public class DataSetInstanceRoleReportModel
    {
        public string AccessedVia { get; set; }
        public string Recipient { get; set; }
        public int Permissions { get; set; }
        public int KeyStatusId { get; set; }
    }
}
