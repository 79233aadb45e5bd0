/*
 * Combinable folder rights, each a distinct bit from 0x01 to 0x20, with no zero member.
 */
using System;

namespace CalmeMex.Model.Common
{
    [Flags]
    public enum FolderPermissions
    {
        Read = 0x01,
        ListContents = 0x02,
        Write = 0x04,
        Modify = 0x08,
        Rename = 0x10,
        Delete = 0x20,
    }
}
