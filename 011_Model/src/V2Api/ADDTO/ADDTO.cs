/*
 * Directory objects as data transfer shapes: ADConnectorDTO holds the name, SID, GUID,
 * distinguished name and optional owner id that both subclasses share, and each subclass adds
 * lists of related integer ids.
 */
namespace CalmeMex.Model.Common.V2Api.ADDTO
{
    using System.Collections.Generic;

    public class ADConnectorDTO
    {
        public string Name { get; set; }

        public string Sid { get; set; }

        public string Guid { get; set; }

        public string DistinguishedName { get; set; }

        public int? OwnerId { get; set; }
    }

    public class OrganizationalUnitServerDTO : ADConnectorDTO
    {
        public List<int> WorkgroupIds { get; set; }

        public List<int> ChildIds { get; set; }

        public List<int> UserIds { get; set; }
    }

    public class UserServerDTO : ADConnectorDTO
    {
        public int? OrganizationalUnitId { get; set; }

        public List<int> WorkgroupIds { get; set; }
    }
}
