/*
 * Defines the shared bookmark contract, which holds credentials, ownership, template, script,
 * policy and lock data. It also defines a desktop variant that adds an application path, arguments
 * and launch timing. The web bookmark contract builds on the same base.
 */
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Data
{
    public interface IBookmarkModel
    {
        /// <summary>
        /// Nullable ids mark optional links, while plain int ids such as DataSetId can never be
        /// null.
        /// </summary>
        int? AccountTemplateGroupCredentialId { get; set; }
        string BackgroundColour { get; set; }
        bool? CredentialsRequired { get; set; }
        int DataSetId { get; set; }
        int DataSetInstanceId { get; set; }
        int DataSetInstanceRoleId { get; set; }
        int? DataSetInstanceTemplateId { get; set; }
        int? EnforcedAccountAppAccessPolicyId { get; set; }
        string ExtraEncrypted1 { get; set; }
        string ExtraEncrypted2 { get; set; }
        bool IsSaml { get; set; }
        int KeyStatusId { get; set; }
        BookmarkLockMethod LockedBy { get; set; }
        bool IsDecrypted { get; set; }
        bool? MeetsPolicy { get; set; }
        string Notes { get; set; }
        bool OwnedByUser { get; set; }
        int OwningPartyId { get; set; }
        string OwningPartyName { get; set; }
        int OwningWorkgroupId { get; set; }
        string Password { get; set; }
        /// <summary>
        /// Held as a string rather than a date type, so each implementation sets its format.
        /// </summary>
        string PasswordLastChanged { get; set; }
        /// <summary>
        /// Get-only, so callers can read the strength but can't assign it.
        /// </summary>
        int PasswordStrength { get; }
        int Permissions { get; set; }
        string Script { get; set; }
        int? ScriptVersion { get; set; }
        DataSetInstanceTemplateModel Template { get; set; }
        string Title { get; set; }
        string Username { get; set; }
    }

    public interface IDesktopBookmarkModel : IBookmarkModel
    {
        bool AllowOsLaunch { get; set; }
        string CommandLineArguments { get; set; }
        int LaunchDelay { get; set; }
        int PageDelay { get; set; }
        string PathToApp { get; set; }
        int WaitDelay { get; set; }
    }
}
