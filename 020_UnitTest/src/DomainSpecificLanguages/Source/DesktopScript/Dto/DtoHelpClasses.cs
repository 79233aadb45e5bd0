/*
 * Declares plain enums for the desktop script DTOs, none with explicit values or flags, so each
 * member's number is its position, counting from zero.
 */
#region


#endregion

namespace CalmeMex.DomainSpecificLanguages.DesktopScript.Dto
{
    public enum BringToForegroundOption
    {
        Auto,
        Switch,
        ThreadLink,
        AltTab,
        MinRest,
        Restore
    }

    public enum WindowSizeConstraintQualifier
    {
        HeightLowerThan,
        HeightHigherThan,
        WidthLowerThan,
        WidthHigherThan,
        /// <summary>
        /// None is declared last, so a default-initialized value is HeightLowerThan, not None.
        /// </summary>
        None
    }

    public enum WindowControlClass
    {
        NONE,
        ControlButton,
        ControlComboBox,
        ControlEdit,
        ControlListBox,
        ControlMdiClient,
        ControlScrollBar,
        ControlStatic,
        Custom
    }

    public enum StringMatch
    {
        StartsWith,
        Contains,
        EndsWith,
        Regex,
        /// <summary>
        /// Unsupported is last, so a default StringMatch is StartsWith.
        /// </summary>
        Unsupported
    }

    public enum BookmarkAttribute
    {
        bmAppPath,
        bmAppArgument,
        bmUserName,
        bmPassword,
        bmTitle,
        bmNotes,
        bmEnc1,
        bmEnc2,
        bmNewPassword,
        Unsupported
    }
}
