/*
 * Defines combinable lock flags for bookmarks; All sets both bits.
 */
using System;

namespace CalmeMex.Data
{
    [Flags]
    public enum BookmarkLockMethod
    {
        None         = 0,
        AccessPolicy = 1 << 0,
        TemporalAvailability = 1 << 1,
        All = AccessPolicy | TemporalAvailability
    }
}
