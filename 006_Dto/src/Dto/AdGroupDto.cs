/*
 * Group DTO that tags itself as adGroup on construction; a null ObjectSid counts as not the Domain
 * Users group rather than throwing.
 */
using System;

namespace CalmeMex.ActiveDirectory.Dto
{
    public class AdGroupDto : AdObjectDto
    {
        /// <summary>
        /// Is this the 'Domain Users' group?
        /// </summary>
        public bool IsDomainUsersGroup
        {
            get
            {
                return ObjectSid != null && ObjectSid.EndsWith("-513");
            }
        }
        public AdGroupDto() : base()
        {
            DtoType = AdDtoType.adGroup;
        }
    }
}
