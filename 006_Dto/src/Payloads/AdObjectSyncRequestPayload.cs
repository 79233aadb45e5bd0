/*
 * Groups the OU, group, user and deleted-object DTOs for one account directory in a single sync
 * request. Every list starts empty, so callers can add to them without null checks, and CanRetry
 * is nullable so that leaving it unset stays distinct from false.
 */
using System.Collections.Generic;
using CalmeMex.ActiveDirectory;
using CalmeMex.ActiveDirectory.Dto;

namespace CalmeMex.ActiveDirectory.Payloads
{
    public class AdObjectSyncRequestPayload
    {
        public int AccountDirectoryId { get; set; }
        public bool UploadUserAttributeChanges { get; set; } = false;
        public List<AdOuDto> AdOuObjects { get; set; } = new List<AdOuDto>();
        public List<AdGroupDto> AdGroupObjects { get; set; } = new List<AdGroupDto>();
        public List<AdUserDto> AdUserObjects { get; set; } = new List<AdUserDto>();
        public List<AdDeletedObjectDto> AdDeletedObjects { get; set; } = new List<AdDeletedObjectDto>();
        public bool? CanRetry { get; set; }
    }
}
