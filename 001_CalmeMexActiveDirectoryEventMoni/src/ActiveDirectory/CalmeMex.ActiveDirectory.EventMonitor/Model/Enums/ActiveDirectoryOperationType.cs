/*
 * Lists the kinds of change a directory object can undergo.
 */
namespace CalmeMex.ActiveDirectory.EventMonitor.Model.Enums
{
    public enum ActiveDirectoryOperationType
    {
        New,
        Updated,
        Deleted,
        Enabled,
        Disabled,
    }
}
