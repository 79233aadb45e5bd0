/*
 * Bit flags for data set instance rights; Create and Delete can be combined.
 */
using System;

namespace CalmeMex.Model.Common
{
    [Flags]
    public enum DataSetInstancePermissions
    {
        Create = 0x01,
        Delete = 0x02,
    }
}
