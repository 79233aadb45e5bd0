using System.Collections.Generic;
using CalmeMex.Model.Common.Dto;

namespace CalmeMex.Model.Common.ApiPayloads
{
    /// <summary>
    /// A batch of the Entra directory sync for /api/v3/CloudDirectory/CUD_CloudUsers: 006's CloudDirectorySyncRequestPayload typed on
    /// this assembly's directory objects (CalmeMex.Model.Common.Dto), which the Entra sync makes
    /// </summary>
    public class CloudDirectorySyncRequestPayload
    {
        public int CloudDirectoryId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
        public List<AdUserDto> CloudUserObjects { get; set; }
        public List<AdGroupDto> CloudGroupObjects { get; set; }
        public List<AdOuDto> CloudOrgObjects { get; set; }
        public List<AdDeletedObjectDto> CloudDeletedObjects { get; set; }
        public bool? CanRetry { get; set; }
        public CloudDirectorySyncRequestPayload()
        {
            CloudUserObjects = new List<AdUserDto>();
            CloudGroupObjects = new List<AdGroupDto>();
            CloudOrgObjects = new List<AdOuDto>();
            CloudDeletedObjects = new List<AdDeletedObjectDto>();
        }
    }
}
