namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    /// <summary>
    /// Party.PartyTypeId values the controllers look for (AccountController and WorkgroupController use 101 and 102 as numbers)
    /// </summary>
    public static class PartyType
    {
        public const int Organisation = 101;
    }
}
