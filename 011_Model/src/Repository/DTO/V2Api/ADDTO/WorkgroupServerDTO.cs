/*
 * Extends ADConnectorDTO with lists of workgroup ids and parent workgroup ids. Neither list is
 * created by the class.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V2Api.ADDTO
{
    public class WorkgroupServerDTO : ADConnectorDTO
    {

        public List<int> WorkgroupIds { get; set; }
        public List<int> ParentWorkgroupIds { get; set; }


    }
}
