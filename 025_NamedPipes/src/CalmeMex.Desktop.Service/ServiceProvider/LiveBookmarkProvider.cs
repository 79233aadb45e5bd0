/*
 * Sends a desktop user's bookmark, application template, group credential and audit requests to a
 * remote service over HTTP and returns the service's response objects. Every method builds a fresh
 * ApiClient2 for the user's ServiceUri, wraps the user's LoginResult in a request-parameters
 * object, calls FetchAsync, PostAsync or DeleteAsync on a fixed path, logs the outcome and hands
 * the response back unchanged. The bookmark and template reads also clear IsModified on the
 * returned models while the static NotifyPropertyChangedBase.IsInitialising flag is briefly
 * switched off. Apart from that flag and the static logger, calls share no state and may be made
 * in any order. Only the audit call catches exceptions; the rest let them reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using CalmeMex.Desktop.Service.BusinessObjects;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.Audit;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    internal partial class LiveBookmarkProvider : IBookmarkProvider
    {
        /// <summary>
        /// One logger for the whole class, named after the declaring type found by reflection, so
        /// every method's messages share a single logger name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads the user's bookmarks in a single fetch, then resets their modified flags before
        /// returning. The returned response may have Successful set to false; it is returned
        /// anyway, so callers must check it.
        /// </summary>
        public async Task<DesktopBookmarkResponse> GetUsersBookmarksAsync(DesktopUserContext userContext,
            bool readOnlyIfOffline)
        {
            log.Debug("In Live Bookmark Provider GetUsersBookmarks");
            var path = "/api/v3/DesktopBookmark/R_DesktopBookmarks";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            // A new client is created for each call, with the user's ServiceUri as the base
            // address; new Uri throws if that string is null or not a valid absolute URI.
            var client = new Model.Common.WebClient.ApiClient2<DesktopBookmarkResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new DesktopBookmarkRequestParameters(userContext.LoginResult);
            // UseHMAC is set before the request is sent so the client sees it during the fetch;
            // every bookmark, template and group credential call sets it in the same way.
            requestMessage.UseHMAC = true;
            var bm = await client.FetchAsync(path, requestMessage).ConfigureAwait(false);

            // Ensure that the machine models are not marked as modified!
            bool oldIsinitialisingValue  = NotifyPropertyChangedBase.IsInitialising;
            // IsInitialising is static and so shared by every model. Its previous value is saved
            // first and put back after the loop, so code running afterwards sees the same setting
            // it had before this method.
            NotifyPropertyChangedBase.IsInitialising = false;
            // Each returned bookmark is cleared. For example, a response with three entries leaves
            // all three with IsModified false. A null ModifyResultBookmarks collection would throw
            // here.
            foreach (var result in bm.ModifyResultBookmarks)
            {
                result.Bookmark.IsModified = false;
            }
            NotifyPropertyChangedBase.IsInitialising = oldIsinitialisingValue;

            // Only the first comment is logged. Comments ["a", "b"] log "a", and an empty list
            // logs "None". A null Comments list would throw here, after the request has already
            // gone through.
            log.DebugFormat("GetUsersBookmarksAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Creates or updates every given bookmark in one POST.
        /// </summary>
        public async Task<DesktopBookmarkResponse> CreateUpdateDesktopBookmarksAsync(DesktopUserContext userContext,
            IList<Model.Common.DesktopClient.DesktopBookmark> bookmarks)
        {
            log.Debug("In Live Bookmark Provider CreateUpdateDesktopBookmarksAsync");
            var path = "/api/v3/DesktopBookmark/CU_DesktopBookmarks";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<DesktopBookmarkResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new DesktopBookmarkRequestParameters(userContext.LoginResult);
            // ToList copies the caller's IList into a new list, so later adds or removes on the
            // caller's list do not change the request. The bookmark objects themselves are the
            // same references. A null list throws ArgumentNullException.
            requestMessage.Bookmarks = bookmarks.ToList();
            requestMessage.UseHMAC = true;
            var bm = await client.PostAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("CreateUpdateDesktopBookmarksAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Deletes one bookmark, sending the request through DeleteAsync.
        /// </summary>
        public async Task<DesktopBookmarkResponse> DeleteBookmarkAsync(DesktopUserContext userContext,
            Model.Common.DesktopClient.DesktopBookmark bookmark)
        {
            log.Debug("In Live Bookmark Provider DeleteBookmarkAsync");
            var path = "/api/v3/DesktopBookmark/D_DesktopBookmarks";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<DesktopBookmarkResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new DesktopBookmarkRequestParameters(userContext.LoginResult);
            // The request carries a list, so the single bookmark is wrapped in a new one-element
            // list.
            requestMessage.Bookmarks = new List<Model.Common.DesktopClient.DesktopBookmark>();
            requestMessage.Bookmarks.Add(bookmark);
            requestMessage.UseHMAC = true;
            var bm = await client.DeleteAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("DeleteBookmarkAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Reads all application templates. It follows the same fetch, clear-flags and restore
        /// pattern as GetUsersBookmarksAsync, but with template types.
        /// </summary>
        public async Task<ApplicationTemplateResponse> GetAllTemplatesAsync(DesktopUserContext userContext,
            bool readOnlyIfOffline)
        {
            log.Debug("In Live Bookmark Provider GetAllTemplates");
            var path = "/api/v3/DesktopBookmark/R_ApplicationTemplates";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<ApplicationTemplateResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new ApplicationTemplateRequestParameters(userContext.LoginResult);
            requestMessage.UseHMAC = true;
            var bm = await client.FetchAsync(path, requestMessage).ConfigureAwait(false);

            // Ensure that the models are not marked as modified!
            bool oldIsinitialisingValue = NotifyPropertyChangedBase.IsInitialising;
            // Same save, clear and restore of the shared static flag as in the bookmark read. Here
            // it covers the Template of each ModifyResultTemplates entry.
            NotifyPropertyChangedBase.IsInitialising = false;
            foreach (var result in bm.ModifyResultTemplates)
            {
                result.Template.IsModified = false;
            }
            NotifyPropertyChangedBase.IsInitialising = oldIsinitialisingValue;

            log.DebugFormat("GetAllTemplates Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Creates or updates all given templates in one POST. The caller's list is copied with
        /// ToList, as in the bookmark version.
        /// </summary>
        public async Task<ApplicationTemplateResponse> CreateUpdateApplicationTemplatesAsync(DesktopUserContext userContext,
            IList<Model.Common.DesktopClient.DesktopApplicationTemplate> applicationTemplates)
        {
            log.Debug("In Live Bookmark Provider CreateUpdateApplicationTemplates");
            var path = "/api/v3/DesktopBookmark/CU_ApplicationTemplates";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<ApplicationTemplateResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new ApplicationTemplateRequestParameters(userContext.LoginResult);
            requestMessage.Templates = applicationTemplates.ToList();
            requestMessage.UseHMAC = true;
            var bm = await client.PostAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("CreateUpdateApplicationTemplatesAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Deletes one template by wrapping it in a one-element Templates list and calling
        /// DeleteAsync.
        /// </summary>
        public async Task<ApplicationTemplateResponse> DeleteTemplateAsync(DesktopUserContext userContext,
            Model.Common.DesktopClient.DesktopApplicationTemplate template)
        {
            log.Debug("In Live Bookmark Provider DeleteTemplateAsync");
            var path = "/api/v3/DesktopBookmark/D_ApplicationTemplates";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<ApplicationTemplateResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new ApplicationTemplateRequestParameters(userContext.LoginResult);
            requestMessage.Templates = new List<Model.Common.DesktopClient.DesktopApplicationTemplate>();
            requestMessage.Templates.Add(template);
            requestMessage.UseHMAC = true;
            var bm = await client.DeleteAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("DeleteTemplateAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Posts one audit entry to a different API version path. UseHMAC is not set here, and the
        /// response is logged but not returned.
        /// </summary>
        public async Task CreateAuditEventAsync(DesktopUserContext userContext, AuditEntryModel entryModel)
        {
            // Everything, including building the Uri and the client, is inside the try block. Any
            // failure is therefore logged at Debug level and swallowed, and the returned task
            // completes without an exception.
            try
            {
                var path = "/api/v2/UserAudit/CreateAudit";
                log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

                var client = new Model.Common.WebClient.ApiClient2<ApiBaseResponse>(new Uri(userContext.ServiceUri));
                var requestMessage = new CreateAuditRequestParameters(userContext.LoginResult);
                requestMessage.EntryModel = entryModel;

                var bm = await client.PostAsync(path, requestMessage).ConfigureAwait(false);

                log.DebugFormat("CreateAuditEvent Success:{0}, Result: {1}, Errors: {2}",
                    bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            }
            catch (Exception ex)
            {
                // We are going to all this trouble to log an auditing event, so 
                // it's not much fun to fail loudly when someone presses "F5" because
                // of your own bugs!
                log.Debug("Exception in audit call", ex);
            }
        }

        /// <summary>
        /// Reads the user's group credentials. Unlike the bookmark and template reads, it does not
        /// touch IsModified or IsInitialising.
        /// </summary>
        public async Task<GroupCredentialResponse> GetGroupedCredentialsAsync(DesktopUserContext userContext)
        {
            log.Debug("In Live Bookmark Provider GetGroupedCredentialsAsync");
            var path = "/api/v3/DesktopBookmark/R_GroupCredentials";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<GroupCredentialResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new GroupCredentialRequestParameters(userContext.LoginResult);
            requestMessage.UseHMAC = true;
            var result = await client.FetchAsync(path, requestMessage).ConfigureAwait(false);
            // The placeholders are out of order on purpose: {3} is the fourth argument,
            // GroupCredentials.Count. For example, 5 items, result "OK" and no comments log
            // "Success:True, No. Found: 5, Result: 'OK', Errors: None". A null GroupCredentials
            // would throw here.
            log.DebugFormat("GetGroupedCredentialsAsync Success:{0}, No. Found: {3}, Result: '{1}', Errors: {2}",
                                    result.Successful, result.Result,
                                    result.Comments.Count > 0 ? result.Comments[0] : "None",
                                    result.GroupCredentials.Count);

            return result;
        }

        /// <summary>
        /// Posts the whole credential list in one request, copying it with ToList first.
        /// </summary>
        public async Task<GroupCredentialResponse> CreateUpdateGroupedCredentialsAsync(DesktopUserContext userContext, IList<Model.Common.DesktopClient.GroupCredential> groupCredentials)
        {
            log.Debug("In Live Bookmark Provider CreateUpdateGroupedCredentialssAsync");
            var path = "/api/v3/DesktopBookmark/CU_GroupCredentials";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<GroupCredentialResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new GroupCredentialRequestParameters(userContext.LoginResult);
            requestMessage.GroupCredentials = groupCredentials.ToList();
            requestMessage.UseHMAC = true;
            var bm = await client.PostAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("CreateUpdateGroupedCredentialssAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }

        /// <summary>
        /// Unlike the single-item bookmark and template deletes, this takes a list. The whole list
        /// is copied with ToList and sent in one DeleteAsync call.
        /// </summary>
        public async Task<GroupCredentialResponse> DeleteGroupedCredentialsAsync(DesktopUserContext userContext, IList<Model.Common.DesktopClient.GroupCredential> groupCredentials)
        {
            log.Debug("In Live Bookmark Provider DeleteGroupedCredentialssAsync");
            var path = "/api/v3/DesktopBookmark/D_GroupCredentials";
            log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri, path);

            var client = new Model.Common.WebClient.ApiClient2<GroupCredentialResponse>(new Uri(userContext.ServiceUri));
            var requestMessage = new GroupCredentialRequestParameters(userContext.LoginResult);
            requestMessage.GroupCredentials = groupCredentials.ToList();
            requestMessage.UseHMAC = true;
            var bm = await client.DeleteAsync(path, requestMessage).ConfigureAwait(false);

            log.DebugFormat("DeleteGroupedCredentialsAsync Success:{0}, Result: {1}, Errors: {2}",
                bm.Successful, bm.Result, bm.Comments.Count > 0 ? bm.Comments[0] : "None");
            return bm;
        }
    }
}
