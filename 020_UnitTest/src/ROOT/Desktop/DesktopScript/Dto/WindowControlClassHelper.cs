/*
 * Maps a raw window class name to the first WindowControlClass member whose simplified name it
 * contains, and falls back to NONE when nothing matches.
 */
using System;

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto;

public static class WindowControlClassHelper
{
    public static WindowControlClass FromRealClassName(string realClassName)
    {
        foreach (WindowControlClass enumerator in Enum.GetValues(typeof(WindowControlClass)))
        {
            // The member name loses each "Control" and underscore and is lowercased before
            // matching.
            string ssToFind = enumerator.ToString().Replace("Control", "").Replace("_", "").ToLowerInvariant();
            // This is a case-insensitive substring test, so declaration order decides which member
            // wins when several match, and a null name throws here.
            if (realClassName.ToLowerInvariant().Contains(ssToFind))
            {
                return enumerator;
            }
        }
        return WindowControlClass.NONE;
    }
}
