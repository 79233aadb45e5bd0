/*
 * Bundles one directory's user, group, org-unit and deleted-object records into a single sync
 * request, plus its id, an upload flag and a retry hint.
 */
using CalmeMex.ActiveDirectory.Dto;
using System.Collections.Generic;

namespace CalmeMex.ActiveDirectory.Payloads
{
    public class CloudDirectorySyncRequestPayload
    {
        public int CloudDirectoryId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }
        public List<AdUserDto> CloudUserObjects { get; set; }
        public List<AdGroupDto> CloudGroupObjects { get; set; }
        public List<AdOuDto> CloudOrgObjects { get; set; }
        public List<AdDeletedObjectDto> CloudDeletedObjects { get; set; }
        /// <summary>
        /// Nullable, so null stays distinct from an explicit true or false.
        /// </summary>
        public bool? CanRetry { get; set; }
        /// <summary>
        /// Starts every list empty rather than null so items can be added at once; setters may
        /// still assign null.
        /// </summary>
        public CloudDirectorySyncRequestPayload()
        {
            CloudUserObjects = new List<AdUserDto>();
            CloudGroupObjects = new List<AdGroupDto>();
            CloudOrgObjects = new List<AdOuDto>();
            CloudDeletedObjects = new List<AdDeletedObjectDto>();
        }
    }
}
