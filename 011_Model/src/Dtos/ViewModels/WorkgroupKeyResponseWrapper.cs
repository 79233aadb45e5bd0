/*
 * Response wrapper carrying one data set instance model for a workgroup.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common
{
    public class WorkgroupKeyResponseWrapper : ResponseWrapperBaseModel
    {   
        public DataSetInstanceModel WorkgroupDsi { get; set; }
    }
}
