namespace CalmeMex.Model.Common.DesktopClient
{
    /// <summary>
    /// The three possible AD login types
    /// </summary>
    public enum AdDesktopLogonType
    {
        /// <summary>
        /// two-factor security, 2nd factor chosen by user
        /// </summary>
        Desktop = 0,

        /// <summary>
        /// two-factor security, 2nd factor passcode
        /// </summary>
        Desktop2 = 1,

        /// <summary>
        /// two-factor security, 2nd factor push
        /// </summary>
        Desktop3 = 2,
    }
}
