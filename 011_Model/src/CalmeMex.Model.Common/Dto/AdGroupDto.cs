using System.Collections.Generic;

namespace CalmeMex.Model.Common.Dto
{
    public class AdGroupDto : AdObjectDto
    {
        public bool IsDomainUsersGroup => ObjectSid != null && ObjectSid.EndsWith("-513");


        public AdGroupDto()
        {
            DtoType = AdDtoType.adGroup;
        }

        public AdGroupDto(string displayName, string guid, string tenantId)
            :this()
        {
            Guid = guid;
            Name = displayName;
            MemberOfGuids = new List<string>()
            {
                tenantId //Add the GUID of the tenant to the parents of this group
            };
        }
    }
}
