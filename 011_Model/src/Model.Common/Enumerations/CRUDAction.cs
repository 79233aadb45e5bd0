/*
 * The kind of change made: created, deleted or updated. There is no read value.
 */
namespace CalmeMex.Model.Common.Enumerations
{
    public enum CRUDAction
    {
        Created,
        Deleted,
        Updated
    }
}
