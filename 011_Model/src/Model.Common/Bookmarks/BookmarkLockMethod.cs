using System;

namespace CalmeMex.Model.Common.Bookmarks
{
    /// <summary>
    /// Different methods that a bookmark can be locked - this defines how a bookmark
    /// is locked - it does not define whether it is locked/unlocked. (i.e. 1 == locked, 0 == not locked)
    /// </summary>
    [Flags]
    public enum BookmarkLockMethod
    {
        /// <summary>
        /// No locking mechanism - totally unlocked.
        /// </summary>
        None = (0),
        
        /// <summary>
        /// Locked via an account access policy.
        /// </summary>
        AccessPolicy = (1 << 0),

        /// <summary>
        /// Locked via a number of temporal availability rules.
        /// </summary>
        TemporalAvailability = (1 << 1),

        /// <summary>
        /// Locked until the user unlocks it with a password.
        /// </summary>
        BookmarkPassword = (1 << 2),

        /// <summary>
        /// Locked by the system: neither offered nor used.
        /// </summary>
        System = (1 << 3),

        AccountAppAccessPolicy = AccessPolicy,
        TemporalAvailabilities = TemporalAvailability,
        Password = BookmarkPassword,
        LockedByMasterPassword = BookmarkPassword,
        ByManualUnlock = BookmarkPassword,

        /// <summary>
        /// Locked via all methods - you should convert your integer into this if
        /// you want to check if it has all locking mechanisms.
        /// </summary>
        All = (AccessPolicy | TemporalAvailability)
    }
}
