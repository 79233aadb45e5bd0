/*
 * Carries one directory sync batch for an account directory, with objects split into OU, group,
 * user and deleted lists.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Ldap;

namespace CalmeMex.Model.Common.V3Api.Payloads
{
    public class AdObjectSyncRequestPayload
    {
        public int AccountDirectoryId { get; set; }
        public bool UploadUserAttributeChanges { get; set; }

        public List<AdOuDto> AdOuObjects { get; set; }
        public List<AdGroupDto> AdGroupObjects { get; set; }
        public List<AdUserDto> AdUserObjects { get; set; }
        public List<AdDeletedObjectDto> AdDeletedObjects { get; set; }

        /// <summary>
        /// All four lists start empty, so a kind with no objects can still be enumerated without a
        /// null check.
        /// </summary>
        public AdObjectSyncRequestPayload()
        {
            AdOuObjects = new List<AdOuDto>();
            AdGroupObjects = new List<AdGroupDto>();
            AdUserObjects = new List<AdUserDto>();
            AdDeletedObjects = new List<AdDeletedObjectDto>();
        }
    }
}
