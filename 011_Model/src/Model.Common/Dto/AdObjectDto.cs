using System.Collections.Generic;

namespace CalmeMex.Model.Common.Dto
{
    public class AdObjectDto
    {
        public AdDtoType DtoType { get; protected set; }
        public string Guid { get; set; }
        public string DistinguishedName { get; set; }
        public string Name { get; set; }
        public List<string> MemberOf { get; set; }
        public List<string> MemberOfGuids { get; set; }
        public bool Enabled { get; set; }
        public bool IsDeleted { get; set; }
        public string ObjectSid { get; set; }

        public AdObjectDto()
        {
            MemberOf = new List<string>();
            MemberOfGuids = new List<string>();
            DtoType = AdDtoType.adOther;
        }
    }
}
