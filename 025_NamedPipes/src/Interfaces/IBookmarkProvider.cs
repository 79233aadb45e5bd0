/*
 * Contract for fetching, creating or updating, and deleting a user's bookmarks, application
 * templates and grouped credentials, plus workgroup lookup and audit posting. Every member except
 * GetWorkgroupsForUser returns a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Models.Auditing;

namespace CalmeMex.Desktop.Service.Interfaces
{
    public interface IBookmarkProvider
    {
        /// <summary>
        /// Only the two full-list getters take the readOnlyIfOffline flag.
        /// </summary>
        Task<DesktopBookmarkResponse> GetUsersBookmarksAsync(DesktopUserContext userContext, bool readOnlyIfOffline);

        Task<ApplicationTemplateResponse> GetAllTemplatesAsync(DesktopUserContext userContext, bool readOnlyIfOffline);

        /// <summary>
        /// This is the one synchronous member, and the only one that takes a LoginResult instead of
        /// a user context.
        /// </summary>
        List<DesktopWorkgroup> GetWorkgroupsForUser(LoginResult loginResult);

        /// <summary>
        /// Create and update share one call that takes a list, and it returns the same response
        /// type as the matching getter.
        /// </summary>
        Task<ApplicationTemplateResponse> CreateUpdateApplicationTemplatesAsync(DesktopUserContext userContext, IList<DesktopApplicationTemplate> applicationTemplates);

        Task<DesktopBookmarkResponse> CreateUpdateDesktopBookmarksAsync(DesktopUserContext userContext, IList<DesktopBookmark> bookmarks);

		Task CreateAuditEventAsync(DesktopUserContext userContext, AuditEntryModel entryModel);

        Task<DesktopBookmarkResponse> DeleteBookmarkAsync(DesktopUserContext userContext, DesktopBookmark bookmark);

        Task<ApplicationTemplateResponse> DeleteTemplateAsync(DesktopUserContext userContext, DesktopApplicationTemplate template);

        Task<GroupCredentialResponse> GetGroupedCredentialsAsync(DesktopUserContext userContext);

        Task<GroupCredentialResponse> CreateUpdateGroupedCredentialsAsync(DesktopUserContext userContext, IList<GroupCredential> groupCredentials);

        Task<GroupCredentialResponse> DeleteGroupedCredentialsAsync(DesktopUserContext userContext, IList<GroupCredential> groupCredentials);
    }
}
