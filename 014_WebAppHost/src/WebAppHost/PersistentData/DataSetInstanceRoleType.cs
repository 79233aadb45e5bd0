namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    /// <summary>
    /// DataSetInstanceRole.DataSetInstanceRoleTypeId values: a user's own role on its person key, and the organisation's (administrator's) share of it, type 101 (as 005's ServiceLocalCache and 007 use it)
    /// </summary>
    public static class DataSetInstanceRoleType
    {
        public const int Owner = 100;
        public const int PartyDataSetInstanceRole = Owner;
        public const int Account = 101;
        public const int PersonKeyAdministrator = Account;
    }
}
