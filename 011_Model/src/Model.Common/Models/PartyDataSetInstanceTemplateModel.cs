/*
 * Links a party to a data set instance template by id, with a name for the link and the template's
 * own name alongside.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    // Maps to table PartyDataSetInstanceTemplate
    public class PartyDataSetInstanceTemplateModel
    {
        public Int32 PartyDataSetInstanceTemplateId { get; set; }
        public Int32 PartyId { get; set; }
        public Int32 DataSetInstanceTemplateId { get; set; }
   
        public String Name { get; set; }

        public String DataSetInstanceTemplateName { get; set; }
    }
}
