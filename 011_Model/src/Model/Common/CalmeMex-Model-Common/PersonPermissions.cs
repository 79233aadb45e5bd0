/*
 * Combinable per-person rights: one bit each for ownership transfer, login type and folder
 * management.
 */
using System;

namespace CalmeMex.Model.Common
{
    [Flags]
    public enum PersonPermissions
    {
        TransferOwnership = 0x01,
        SetLoginType = 0x02,
        ManageFolders = 0x04,
    }
}
