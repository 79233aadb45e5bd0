namespace CalmeMex.Model.Common.Dto
{
    /// <summary>
    /// Makes the directory objects of a cloud directory (Entra): the tenant and its administrative units as OUs, its groups
    /// </summary>
    public static class AdObjectDtoFactory
    {
        public static AdOuDto CreateOuFrom(string name, string id)
        {
            return new AdOuDto(name, id);
        }

        public static AdGroupDto CreateGroupFrom(string displayName, string id, string parentId)
        {
            return new AdGroupDto(displayName, id, parentId);
        }
    }
}
