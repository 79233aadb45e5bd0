namespace CalmeMex.ActiveDirectory.EventMonitor.Model
{
    /// <summary>
    /// A filter that includes (or excludes) directory objects: an LDAP filter or the DN of a container, with the result of its validation
    /// </summary>
    public class ActiveDirectoryFilter
    {
        public int ActiveDirectoryFilterId { get; set; }

        public string FilterExpression { get; set; }

        public bool IsInclusive { get; set; }

        public bool? IsValid { get; set; }

        public string ValidationResult { get; set; }
    }
}
