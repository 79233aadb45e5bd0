/*
 * Groups child entries, each a data set instance id with an optional previous parent role id,
 * under one optional parent folder id.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V3Api.DataSetInstance
{
    public class DataSetInstanceHierarchyChildModel
    {
        public int DataSetInstanceId { get; set; }
        public int? PreviousParentRoleId { get; set; }
    }
    public class DataSetInstanceHierarchyMoveModel
    {
        public int? ParentFolderId { get; set; }
        public List<DataSetInstanceHierarchyChildModel> Children { get; set; }
    }
}
