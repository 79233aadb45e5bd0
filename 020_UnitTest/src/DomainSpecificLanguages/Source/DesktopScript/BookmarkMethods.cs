/*
 * Bit flags for interactive bookmark selection that combine with bitwise OR, with None as zero.
 */
using System;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript
{
    [Flags]
    public enum InteractiveSelectBookmarkOptions
    {
        None = 0,
        SelectOnly = 0x1,
        InjectUsername = 0x2,
        InjectPassword = 0x4
    }
}
