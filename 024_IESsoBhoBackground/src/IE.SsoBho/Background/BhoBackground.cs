/*
 * Runs the background side of a browser helper. Named messages from browser tabs, each tab
 * identified by a BHO id string, are routed through HandleMessage to the methods marked with
 * BhoBackgroundHandler, which the constructor finds by reflection. A login, either LogIn or the
 * manual AuthenticatePlugin then PersonKeyReady pair, fills LoginResult. FinaliseLogin then loads
 * site exceptions, listing rules, settings, password policies and bookmarks, and starts the
 * SignalR hub connection and the local desktop agent link. Per-tab state lives in dictionaries and
 * lists keyed by tab id, and LogOut clears all of it; both API clients point at a local connector
 * in local cache mode and at WebAppUrl otherwise.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.BookmarksList;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Crypto;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.IE.SsoBho.Background.WebAppInteraction.PasswordPolicy;
using CalmeMex.IE.SsoBho.Common;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.UserMessagingHub;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Account;
using CalmeMex.Model.Common.V3Api.Authentication;
using CalmeMex.Model.Common.V3Api.SystemUser;
using CalmeMex.ActiveDirectory;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.IE.SsoBho.Background.Properties;
using CalmeMex.Windows.Native.Win32;
using Newtonsoft.Json;
using AuthenticationResult = CalmeMex.Model.Common.V3Api.LoginResult3;
using Microsoft.AspNetCore.SignalR.Client;
using Path = System.IO.Path;
using System.Text.RegularExpressions;

namespace CalmeMex.IE.SsoBho.Background
{
    public sealed class BhoBackground : IDisposable
    {
        /// <summary>
        /// LoadBlacklist reads this file from the storage folder under the LocalLow path.
        /// </summary>
        private const string BlacklistFilename = "Blacklist.txt";
        /// <summary>
        /// ConnectToDesktopAgent probes consecutive loopback ports starting here; with 100 ports
        /// tried, that is 49153 through 49252.
        /// </summary>
        private const int DesktopAgentConnectionStartPort = 49153;
        /// <summary>
        /// Port count for the desktop agent probe. AuthenticateBookmark also uses this value, 100,
        /// as its first wait in milliseconds while polling for a bookmark to unlock.
        /// </summary>
        private const int DesktopAgentConnectionTryPorts = 100;
        private const string CalmeMexDirectory = "CalmeMex";
        /// <summary>
        /// The local storage JSON holds the single key LocalActiveDirectoryConnectorUrl;
        /// SaveAdcUrlToStorage rewrites the whole file with just that key.
        /// </summary>
        private const string LocalStorageFilename = "LocalStorage.json";
        /// <summary>
        /// Period of OnlineLoginTimer after AttemptAutomaticLogin succeeds in local cache mode: 5
        /// gives a first tick after 5 minutes and then one every 5 minutes.
        /// </summary>
        public const uint OnlineTestIntervalMinutes = 5;

        /// <summary>
        /// Serialises login, logout and the SignalR connection start; the handlers that touch the
        /// per-tab collections do not take it.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Handed to AllBookmarks at construction; AttachSignalREventsAndMessages later binds it to
        /// the live hub connection through SetProxy.
        /// </summary>
        private readonly HubProxyUpdateEvents _updateEvents = new HubProxyUpdateEvents();
        private Microsoft.AspNetCore.SignalR.Client.HubConnection _connection;
        /// <summary>
        /// Subscriptions returned by _connection.On. They are disposed and cleared each time
        /// handlers are re-attached after a connect, and disposed after the connection in Dispose.
        /// </summary>
        private readonly List<IDisposable> _connectionHandlers = new List<IDisposable>();
        /// <summary>
        /// Cache behind PermittedBHODomains. It is filled in the constructor and fetched again on a
        /// read whenever it is null or empty.
        /// </summary>
        private string _permittedBHODomains;

        /// <summary>
        /// Username steps of multi-step login forms. CredentialsCaptured pairs each with its
        /// password step by TargetTabId and URL authority.
        /// </summary>
        public List<BookmarkDataModel> BookmarksWaitingForPasswordCapture { get; private set; }
        /// <summary>
        /// Bookmark edits parked per tab id by StashBookmarkUpdate. CommitBookmarkUpdate saves
        /// them, and RequestContentScriptData puts them into a running script.
        /// </summary>
        public Dictionary<string, BookmarkDataModel> BookmarkUpdateStash { get; private set; }
        /// <summary>
        /// Captured credentials waiting for their tab to confirm the save. Entries are found by
        /// TargetTabId and removed by RemoveItemToValidate or LogOut.
        /// </summary>
        public List<BookmarkDataModel> BookmarksToValidate { get; private set; }

        public static string GenerateBookmarkTitle(Uri location, BookmarkDataModel bookmark)
        {
            string result = null;
            if (bookmark.FormType == "Login" && bookmark.FormSubType == "Registration")
            {
                return location.AbsoluteUri.Replace(location.AbsolutePath, "");
            }

            // The dot count decides which label names the site. A port stays on the last label
            // because Authority includes it.
            int instanceCount = location.Authority.Count(x => x == '.');

            switch (instanceCount)
            {
                case 1:
                    {
                        result = location.Authority.Split('.')[0];
                        break;
                    }
                case 2:
                    {
                        result = location.Authority.Split('.')[1];
                        break;
                    }
                case 3:
                case 4:
                    {
                        string friendlyNameHost = location.Authority.Split('.')[1];
                        string subDomain = location.Authority.Split('.')[0];

                        if (subDomain != "www")
                        {
                            subDomain = subDomain[0].ToString().ToUpperInvariant() + subDomain.Substring(1);
                            result = (friendlyNameHost + " " + subDomain);
                        }
                        else
                        {
                            result = friendlyNameHost;
                        }
                        break;
                    }
                // Zero dots, or five or more, keep the whole authority; an empty authority gives
                // N/A.
                default:
                    {
                        result = location.Authority.Length > 0 ? location.Authority : "N/A";
                        break;
                    }
            }

            // Only the first character is upper-cased; the rest keep their original case.
            return result[0].ToString().ToUpperInvariant() + result.Substring(1);
        }

        /// <summary>
        /// Removes at most one entry for the tab from BookmarksToValidate and, when asked, at most
        /// one from BookmarksWaitingForPasswordCapture. Because FirstOrDefault is used, a second
        /// entry with the same tab id would stay.
        /// </summary>
        public void RemoveItemToValidate(string bhoId, bool includeBookmarksWaitingForPasswordCapture)
        {
            BookmarkDataModel itemToRemove = BookmarksToValidate.FirstOrDefault(x => x.TargetTabId == bhoId);
            if (itemToRemove != null)
            {
                BookmarksToValidate.Remove(itemToRemove);
            }

            if (includeBookmarksWaitingForPasswordCapture)
            {
                itemToRemove = BookmarksWaitingForPasswordCapture.FirstOrDefault(x => x.TargetTabId == bhoId);
                if (itemToRemove != null)
                {
                    BookmarksWaitingForPasswordCapture.Remove(itemToRemove);
                }
            }
        }

        /// <summary>
        /// Records a failed audit entry of type 111 when a tab drops a capture. For Update the
        /// entry points at the bookmark's DataSetInstance row; for Create there is no target row
        /// yet. The post is started without being awaited, so the handler returns at once with no
        /// response.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse AuditCredentialsCaptureCancelled(string bhoId, string data)
        {
            var request = JsonConvert.DeserializeObject<BookmarkDataModel>(data);

            _apiClient2.PostAsync<UnifiedRequestMessageBaseParametersT<AuditEntryModel>, ApiBaseResponse>("/api/v3/Audit/CreateAuditEntry", new UnifiedRequestMessageBaseParametersT<AuditEntryModel>
            {
                Payload = new AuditEntryModel
                {
                    AuditEntryTypeId = 111,
                    TargetLabel = $"Cancelled capturing credentials on {request.URL}",
                    TargetRootTable = request.Action == "Update" ? "DataSetInstance" : null,
                    TargetRootId = request.Action == "Update" ? request.DataSetInstanceId : (int?)null,
                    When = DateTime.UtcNow,
                    OutcomeLabel = request.Action == "Create" ? "Save Cancelled" : "Update Cancelled",
                    OutcomeSuccess = false,
                    Duration = null
                },
                ClientIdentifier = LoginResult.SystemUserIdentifier,
                HmacSigningKey = LoginResult.SessionIdentifier,
                HmacSigningKeyType = Model.Common.V3Api.HmacSigningKeyType.SessionIdentifier,
                UseHMAC = true
            }).ConfigureAwait(false);

            return null;
        }

        /// <summary>
        /// Drops the tab's pending save prompt but keeps any username step still waiting for its
        /// password step. It then answers with the CredentialsCaptureCancelled label and no data.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse RemoveCapturedCredentials(string bhoId, string data)
        {
            RemoveItemToValidate(bhoId, false);
            return new BackgroundMessageResponse(null, "CredentialsCaptureCancelled");
        }

        /// <summary>
        /// Expects data shaped like {"dsi":{"DataSetInstanceId":12}}. It blocks on the refresh of
        /// that bookmark and returns the bookmark as JSON.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse GetUpdatedBookmarks(string bhoId, string data)
        {
            dynamic rawData = JsonConvert.DeserializeObject(data);
            int id = Convert.ToInt32(rawData["dsi"]["DataSetInstanceId"].Value);

            return new BackgroundMessageResponse(JsonConvert.SerializeObject(AllBookmarks.GetUpdatedBookmark(id).Result));
        }

        /// <summary>
        /// Commits credentials the user confirmed in a tab. Both per-tab pending lists are cleared
        /// first, so the tab is not prompted again whatever happens next. Nothing is saved unless
        /// logged in. Create adds a new web bookmark. Update finds the stored bookmark by id,
        /// applies the policy's hide flag on password changes, copies the new credentials and
        /// replaces the bookmark in AllBookmarks. Both paths that save answer RefreshBookmarkData.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse ValidateCapturedCredentials(string bhoId, string data)
        {
            var bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            BookmarkDataModel storedBookmark;
            RemoveItemToValidate(bhoId, true);

            Logger.Trace($"BHO {bhoId} ValidateCapturedCredentials Bookmark ID: {bookmarkData.DataSetInstanceId}");

            if (LoggedIn)
            {
                Logger.Trace($"BHO {bhoId} ValidateCapturedCredentials Action: {bookmarkData.Action}");
                if (bookmarkData.Action == "Create")
                {
                    // AuthenticateBookmark treats data set 99 as a browser bookmark and opens its
                    // URL in a tab; data set 100 goes to the desktop agent instead.
                    bookmarkData.DataSetId = 99;
                    // Add is started without waiting, so the new bookmark may not be in
                    // AllBookmarks yet when this handler returns.
                    AllBookmarks.Add(bookmarkData).ConfigureAwait(false);
                    SetBookmarkLoggedIn(bookmarkData);
                    // Puts the new id into SkipAutoSubmitList, so content scripts see
                    // SkipAutoSubmit set for its next fill.
                    SetBookmarkAutoSubmit(bookmarkData.DataSetInstanceId, false);
                    return new BackgroundMessageResponse(null, "RefreshBookmarkData");
                }
                else if (bookmarkData.Action == "Update")
                {
                    // Update works on the instance held in Bookmarks, not on the posted copy. An
                    // id that is not found there ends with no response and nothing saved.
                    if ((storedBookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == bookmarkData.DataSetInstanceId)) == null)
                    {
                        return null;
                    }

                    // The hide flag is reconciled only for password changes, and only when a
                    // policy matches the stored URL.
                    if (bookmarkData.AutomatedPasswordChange || bookmarkData.FormType == "PasswordChange")
                    {
                        storedBookmark.PasswordLastChanged = bookmarkData.PasswordLastChanged;

                        var urlPolicy = PasswordPolicyCollection.GetPolicyForUrl(storedBookmark.URL);

                        if (urlPolicy != null)
                        {
                            bool updateOnServer = false;

                            // Permissions is an int of flags. Each branch checks the HidePassword
                            // bit first, so adding its value sets the bit and subtracting it
                            // clears the bit without touching other bits. The server share is
                            // updated only when the bit actually changed.
                            if (urlPolicy.HideUpdatedPasswordFromUser &&
                                !((DataSetInstanceRolePermissions)storedBookmark.Permissions).HasFlag(DataSetInstanceRolePermissions.HidePassword))
                            {
                                updateOnServer = true;
                                storedBookmark.Permissions += (int)DataSetInstanceRolePermissions.HidePassword;
                            }
                            else if (!urlPolicy.HideUpdatedPasswordFromUser &&
                                ((DataSetInstanceRolePermissions)storedBookmark.Permissions).HasFlag(DataSetInstanceRolePermissions.HidePassword))
                            {
                                updateOnServer = true;
                                storedBookmark.Permissions -= (int)DataSetInstanceRolePermissions.HidePassword;
                            }

                            if (updateOnServer)
                            {
                                // Not awaited; the local Permissions value has already changed
                                // whether or not the server call succeeds.
                                _apiClient2.PutAsync<RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>, ApiBaseResponse<DataSetInstanceRoleModel>>("/api/v3/DataSharing/UpdateSharePermission", new RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>
                                {
                                    Payload =
                                        new DataSetInstanceSharingUpdateMetadata
                                        {
                                            DataSetInstanceRoleId = storedBookmark.DataSetInstanceRoleId,
                                            Permissions = storedBookmark.Permissions
                                        },
                                    SystemUserIdentifier = LoginResult.SystemUserIdentifier,
                                    UserSessionId = LoginResult.UserSessionId,
                                    SessionIdentifier = LoginResult.SessionIdentifier,
                                    UseHMAC = true
                                }).ConfigureAwait(false);
                            }
                        }
                    }

                    // The old password is kept as PreviousPassword before it is overwritten. Only
                    // the password, the two extra fields and the username come from the capture;
                    // other stored fields stay as they are.
                    storedBookmark.PreviousPassword = storedBookmark.Password;
                    storedBookmark.Password = bookmarkData.Password;
                    storedBookmark.ExtraEncrypted1 = bookmarkData.ExtraEncrypted1;
                    storedBookmark.ExtraEncrypted2 = bookmarkData.ExtraEncrypted2;
                    storedBookmark.Username = bookmarkData.Username;
                    // Replace needs the position of this same instance within AllBookmarks.
                    int index = AllBookmarks.IndexOf(storedBookmark);

                    Logger.Trace($"BHO {bhoId} ValidateCapturedCredentials Replacing Bookmark Id: {storedBookmark.DataSetInstanceId} in AllBookmarks");

                    AllBookmarks.Replace(index, storedBookmark).ConfigureAwait(false);

                    // A locked bookmark is reported as not decrypted. The &= can only clear
                    // IsDecrypted, never set it.
                    storedBookmark.IsDecrypted &= storedBookmark.LockedBy == BookmarkLockMethod.None;

                    SetBookmarkLoggedIn(storedBookmark);
                    // Unlike Create, an update re-enables auto-submit by removing the id from
                    // SkipAutoSubmitList.
                    SetBookmarkAutoSubmit(storedBookmark.DataSetInstanceId, true);

                    return new BackgroundMessageResponse(null, "RefreshBookmarkData");
                }
            }

            return null;
        }

        /// <summary>
        /// Decides what to do with credentials a tab captured from a submitted form. It matches
        /// them to a stored bookmark, merges the two halves of a multi-step login, records a login
        /// with unchanged credentials as a delayed execution audit, or offers the tab a Create or
        /// Update save. Username halves are parked in BookmarksWaitingForPasswordCapture until a
        /// password half arrives from the same tab and authority. Nothing happens in local cache
        /// mode.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse CredentialsCaptured(string bhoId, string data)
        {
            if (!RunningInLocalCacheMode)
            {
                BookmarkDataModel storedBookmark = null;

                var bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
                // The listing rule for this URL later decides whether the tab gets a save prompt
                // at all, and whether it saves without asking (rule type 100).
                DomainAccountListingRuleModel domainSettings = DomainAccountListingRules.GetDomainListingRuleForUrl(bookmarkData.URL);

                if (!Uri.TryCreate(bookmarkData.URL, UriKind.Absolute, out Uri location))
                {
                    Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Invalid Url: {bookmarkData.URL}");
                    return null;
                }

                bookmarkData.Title = GenerateBookmarkTitle(location, bookmarkData);
                if (bookmarkData.FormType == "Login" && bookmarkData.FormSubType == "Registration")
                {
                    bookmarkData.URL = $"{location.Scheme}://{location.Authority}";
                }
                // From here on the capture belongs to this tab, and any earlier save prompt for
                // the tab is discarded.
                bookmarkData.TargetTabId = bhoId;
                RemoveItemToValidate(bhoId, false);

                // Looks for a bookmark on the same domain, or matched by a domain rule, with an
                // identical username. GetBookmarksForUrl leaves out bookmarks whose KeyStatusId is
                // 100.
                storedBookmark = GetBookmarksForUrl(bookmarkData.URL).FirstOrDefault(x =>
                    (x.Username == bookmarkData.Username));

                BookmarkDataModel bookmarkWithRequiredFilling = null;

                if (storedBookmark == null)
                {
                    // With no username match, looks for a bookmark whose KeyStatusId is 100,
                    // either non-SAML on the same authority or matched by a domain rule. These are
                    // the bookmarks GetBookmarksForUrl skipped, and one found here is treated as
                    // needing its credentials filled in.
                    var sameDomainBookmarks = Bookmarks.Where(x =>
                        x.IsSaml == false &&
                        CompareAuthority(location, x.URL)).ToList();

                    sameDomainBookmarks.AddRange(AllBookmarks.GetBookmarksFromDomainMatchingRules(bookmarkData.URL));

                    bookmarkWithRequiredFilling =
                        sameDomainBookmarks.FirstOrDefault(x => x.KeyStatusId == 100);

                    // Raised for every capture without a username match. CreateShadowITAlert
                    // itself limits it to once per authority per login, and only when AppDiscovery
                    // is on.
                    CreateShadowITAlert(bookmarkData.URL, location.Authority);

                    storedBookmark = bookmarkWithRequiredFilling;
                }

                // Update the ID of the bookmark that was automatically found to the one just received from the browsers BHO
                if (storedBookmark != null)
                {
                    bookmarkData.DataSetInstanceId = storedBookmark.DataSetInstanceId;
                }

                // If stored bookmark is null, try to create a new one if administration mode is allowed.
                if (storedBookmark == null)
                {
                    Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': No stored bookmark found.");
                    // Creating new bookmarks needs SsoPwdVault at 1 or more; otherwise the capture
                    // is dropped.
                    if (Settings.SsoPwdVault >= 1)
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Creating bookmark. Bookmark FormSubType is: {bookmarkData.FormSubType}");

                        bookmarkData.Action = "Create";
                        
                        // If it is a multi step login username part form then store the data for this form in memory and
                        // continue. This needs to be stored at this point in case no password part form is ever filled.
                        if (bookmarkData.FormSubType == "MultiStepLoginUsernamePart")
                        {
                            // A new username step replaces any earlier ones parked for this tab.
                            // The capture itself is parked later, and only if the save gate
                            // passes.
                            foreach (var bm in BookmarksWaitingForPasswordCapture.Where(x => x.TargetTabId == bhoId).ToList())
                            {
                                BookmarksWaitingForPasswordCapture.Remove(bm);
                            }
                        }

                        // If it is the password part and it has an empty username, then get the data from the
                        // MultiStepLoginUsernamePart form, recalculate how the bookmark should be saved and then
                        // continue as if the whole form had been filled already.
                        else if (bookmarkData.FormSubType == "MultiStepLoginPasswordPart" &&
                            string.IsNullOrWhiteSpace(bookmarkData.Username))
                        {
                            // The password half is paired with the parked username half by tab and
                            // authority; scheme and path may differ.
                            var bookmarkToValidateWaitingForPasswordCapture = this.BookmarksWaitingForPasswordCapture.FirstOrDefault(x =>
                                CompareAuthority(location, x.URL) && x.TargetTabId == bookmarkData.TargetTabId);

                            if (bookmarkToValidateWaitingForPasswordCapture != null)
                            {
                                Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': bookmarkToValidateWaitingForPasswordCapture {bookmarkToValidateWaitingForPasswordCapture.Action}");
                                // At this point we need to re-check if we still need to "Create" or "Update" the
                                // bokmark.
                                if (bookmarkToValidateWaitingForPasswordCapture.Action == "Update")
                                {
                                    // The parked half was an Update. If the password half changed
                                    // anything, its non-blank fields are merged onto the parked
                                    // object and that object carries on. If nothing changed, the
                                    // login counts as using known credentials and goes to the
                                    // delayed execution audit.
                                    bool updateBaseOnUsernamePart = BookmarkHasBeenUpdated(bookmarkData,
                                        bookmarkToValidateWaitingForPasswordCapture);

                                    if (updateBaseOnUsernamePart)
                                    {
                                        bookmarkToValidateWaitingForPasswordCapture.ExtraEncrypted1 = !string.IsNullOrWhiteSpace(bookmarkData.ExtraEncrypted1)
                                            ? bookmarkData.ExtraEncrypted1
                                            : bookmarkToValidateWaitingForPasswordCapture.ExtraEncrypted1;
                                        bookmarkToValidateWaitingForPasswordCapture.ExtraEncrypted2 = !string.IsNullOrWhiteSpace(bookmarkData.ExtraEncrypted2)
                                            ? bookmarkData.ExtraEncrypted2
                                            : bookmarkToValidateWaitingForPasswordCapture.ExtraEncrypted2;
                                        bookmarkToValidateWaitingForPasswordCapture.Password = !string.IsNullOrWhiteSpace(bookmarkData.Password)
                                            ? bookmarkData.Password
                                            : bookmarkToValidateWaitingForPasswordCapture.Password;

                                        // From here bookmarkData refers to the parked object
                                        // itself, which is removed from the waiting list below.
                                        bookmarkData = bookmarkToValidateWaitingForPasswordCapture;
                                        bookmarkData.FormSubType = "MultiStepLoginPasswordPart";
                                        bookmarkData.Action = bookmarkToValidateWaitingForPasswordCapture.Action;

                                        bookmarkData.DataSetInstanceId =
                                            bookmarkToValidateWaitingForPasswordCapture.DataSetInstanceId;
                                    }
                                    else
                                    {
                                        bookmarkData.DataSetInstanceId =
                                            bookmarkToValidateWaitingForPasswordCapture.DataSetInstanceId;

                                        return CreateDelayedExecutionAudit(bookmarkData);
                                    }
                                }
                                else
                                {
                                    // The parked half was a Create. Only the username and the
                                    // first extra field come from it; the password half keeps its
                                    // own password and second extra field.
                                    bookmarkData.Username = bookmarkToValidateWaitingForPasswordCapture.Username;
                                    bookmarkData.ExtraEncrypted1 =
                                        bookmarkToValidateWaitingForPasswordCapture.ExtraEncrypted1;

                                }

                                // Removing the parked half here means a repeated password
                                // submission on the same tab finds nothing and ends at the return
                                // below.
                                this.BookmarksWaitingForPasswordCapture.Remove(bookmarkToValidateWaitingForPasswordCapture);
                            }
                            // If there is no corresponding bookmark already in memory to associate this password
                            // part of the multi-step bookmark with, then return without doing anything else, we'll
                            // still be waiting on the username part.
                            else
                            {
                                return null;
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': BookmarkId is: {bookmarkData.DataSetInstanceId}");
                    Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Bookmark Type is: {bookmarkData.FormSubType}");

                
                    // A username half that matches a stored bookmark prepares an Update and parks
                    // it if the save gate passes, replacing whatever the tab had parked before.
                    if (bookmarkData.FormSubType == "MultiStepLoginUsernamePart")
                    {
                        var formEncryptedData1 = bookmarkData.ExtraEncrypted1;
                        var formEncryptedData2 = bookmarkData.ExtraEncrypted2;

                        if (bookmarkWithRequiredFilling != null)
                        {
                            var capturedUsername = bookmarkData.Username;
                            var formSubType = bookmarkData.FormSubType;

                            // When the match needed filling in, bookmarkData becomes the stored
                            // bookmark instance itself. The username and extra fields set below
                            // therefore change that stored bookmark in memory straight away.
                            bookmarkData = storedBookmark;
                            bookmarkData.FormSubType = formSubType;
                            bookmarkData.Username = capturedUsername;
                        }
                        else
                        {
                            bookmarkData.DataSetInstanceId = storedBookmark.DataSetInstanceId;
                        }

                        // In the fill-in case this keeps the stored value when the captured one is
                        // blank; otherwise bookmarkData already holds the captured values.
                        if (!string.IsNullOrWhiteSpace(formEncryptedData1) &&
                            formEncryptedData1 != storedBookmark.ExtraEncrypted1)
                        {
                            bookmarkData.ExtraEncrypted1 = formEncryptedData1;
                        }

                        if (!string.IsNullOrWhiteSpace(formEncryptedData2) &&
                            formEncryptedData2 != storedBookmark.ExtraEncrypted2)
                        {
                            bookmarkData.ExtraEncrypted2 = formEncryptedData2;
                        }

                        bookmarkData.Action = "Update";
                        bookmarkData.TargetTabId = bhoId;

                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Bookmark abtion is set to {bookmarkData.Action}");

                        // Only the first parked entry for this tab is removed.
                        var bhoBookmarkToWaitingForSave = BookmarksWaitingForPasswordCapture.FirstOrDefault(x => x.TargetTabId == bhoId);

                        if (bhoBookmarkToWaitingForSave != null)
                        {
                            BookmarksWaitingForPasswordCapture.Remove(bhoBookmarkToWaitingForSave);
                        }
                    }
                    else if (bookmarkData.FormSubType == "MultiStepLoginPasswordPart" &&
                        string.IsNullOrWhiteSpace(bookmarkData.Username))
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Bookmark of type MultiStepLoginPasswordPart with empty username.");

                        // A password half with a stored match but no username borrows the username
                        // and extra fields from the parked half, then is compared with the stored
                        // bookmark.
                        var bookmarkWaitingForPasswordCapture = this.BookmarksWaitingForPasswordCapture.FirstOrDefault(x =>
                             CompareAuthority(location, x.URL) && x.TargetTabId == bookmarkData.TargetTabId);

                        if (bookmarkWaitingForPasswordCapture != null)
                        {
                            Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Found other half of Bookmark for MultiStep Form.");

                            // Copy the username from the first step.
                            bookmarkData.Username = bookmarkWaitingForPasswordCapture.Username;
                            bookmarkData.ExtraEncrypted1 = bookmarkWaitingForPasswordCapture.ExtraEncrypted1;
                            bookmarkData.ExtraEncrypted2 = bookmarkWaitingForPasswordCapture.ExtraEncrypted2;
                            bookmarkData.DataSetInstanceId = bookmarkWaitingForPasswordCapture.DataSetInstanceId;

                            // Continue as if the whole form had been filled from the beginning.
                            bookmarkData.Action = "Update";

                            // Check if the credentials has been updated
                            var bookmarkStoredUpdated = BookmarkHasBeenUpdated(bookmarkData, storedBookmark);

                            // Nothing changed, so both pending lists for the tab are cleared and
                            // the tab gets no response.
                            if (!bookmarkStoredUpdated)
                            {
                                RemoveItemToValidate(bhoId, true);
                                return null;
                            }
                        }
                        // If there is no corresponding bookmark already in memory to associate this password
                        // part of the multi-step bookmark with, then return without doing anything else, we'll
                        // still be waiting on the username part.
                        else
                        {
                            return null;
                        }
                    }
                    else if (BookmarkHasBeenUpdated(bookmarkData, storedBookmark))
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Bookmark CapturedCredentials action set to update");

                        bookmarkData.Action = "Update";
                    }
                    else
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Adding bookmakr to CreateDelayedExecutionAudit");
                        bookmarkData.DataSetInstanceId = storedBookmark.DataSetInstanceId;

                        return CreateDelayedExecutionAudit(bookmarkData);
                    }
                }

                Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Enable FormFinder is set to: {Settings.EnableFormFinder}, domainSettingsRuleTypeis:, {domainSettings?.DomainRuleTypeId}, bookmarkRequireFilling? {bookmarkWithRequiredFilling != null}");
                // This is the save gate. A prompt is offered when FormFinder is on, when the
                // domain rule type is 100, or when the match needed filling in. Otherwise the
                // capture is dropped, although a username half may already have cleared the tab's
                // parked entries above.
                if ((Settings.EnableFormFinder >= 1 || (domainSettings != null && domainSettings.DomainRuleTypeId == 100)) || bookmarkWithRequiredFilling != null)
                {
                    // Username halves are parked instead of prompting; the prompt waits for the
                    // password half.
                    if (bookmarkData.FormSubType == "MultiStepLoginUsernamePart")
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': FormSubtype is MultiStepUsernamePart, adding Bookmark to BookmarksWaitingForPasswordCapture");
                        BookmarksWaitingForPasswordCapture.Add(bookmarkData);
                        
                        return null;
                    }
                    else
                    {
                        Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Bookmark added to the bookmarks to Validate");
                        BookmarksToValidate.Add(bookmarkData);
                    }

                    // SaveWithoutPrompt is true for a fill-in match or rule type 100, but not for
                    // FormFinder alone. For example, FormFinder at 1 with no rule and no fill-in
                    // gives a prompt with SaveWithoutPrompt false.
                    bookmarkData.SaveWithoutPrompt = bookmarkWithRequiredFilling != null ||
                        (domainSettings != null && domainSettings.DomainRuleTypeId == 100);

                    Logger.Trace($"BHO {bhoId} 'CredentialsCaptured': Sending CredentialsCaptured message for Bookmark ID: {bookmarkData.DataSetInstanceId}, SaveWithoutPrompt: {bookmarkData.SaveWithoutPrompt}");
                    return new BackgroundMessageResponse(JsonConvert.SerializeObject(bookmarkData));
                }
            }

            return null;
        }

        /// <summary>
        /// Any password difference counts, including blank against set; the extra fields count only
        /// when the new value is non-blank. For example, stored password p1 with extra x against
        /// new password p1 with a blank extra gives false, and a new password p2 gives true.
        /// </summary>
        private bool BookmarkHasBeenUpdated(BookmarkDataModel newBookmark, BookmarkDataModel storedBookmark)
        {
            var bookmarkNeedsToBeUpdated =
                ((storedBookmark.Password != newBookmark.Password) ||
                 (storedBookmark.ExtraEncrypted1 != newBookmark.ExtraEncrypted1 && !string.IsNullOrWhiteSpace(newBookmark.ExtraEncrypted1)) ||
                 (storedBookmark.ExtraEncrypted2 != newBookmark.ExtraEncrypted2 && !string.IsNullOrWhiteSpace(newBookmark.ExtraEncrypted2)));

            Logger.Trace($"BHO 'CredentialsCaptured': 'BookmarkHasBeenUpdated' Bookmark needs to be updated? {bookmarkNeedsToBeUpdated}");

            return bookmarkNeedsToBeUpdated;
        }

        /// <summary>
        /// Authorities already reported by CreateShadowITAlert during this login; LogOut clears the
        /// list.
        /// </summary>
        public List<string> ProcessedShadowITAlerts { get; private set; }

        /// <summary>
        /// Reports an unknown app's URL to the server at most once per authority string while
        /// logged in, and only when AppDiscovery is 1 or more. The authority is recorded as soon as
        /// the post starts, so a post that fails is not retried.
        /// </summary>
        public void CreateShadowITAlert(string url, string domain)
        {
            if (Settings.AppDiscovery >= 1 && !ProcessedShadowITAlerts.Any(x => x == domain))
            {
                _apiClient2.PostAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse>("/api/v3/DataSetInstanceTemplate/CreateShadowITDiscoveryAlert", new RequestMessageBaseParametersV3T<string>
                {
                    Payload = url,
                    UseHMAC = true,
                    SessionIdentifier = LoginResult.SessionIdentifier,
                    UserSessionId = LoginResult.UserSessionId,
                    SystemUserIdentifier = LoginResult.SystemUserIdentifier
                }).ConfigureAwait(false);

                ProcessedShadowITAlerts.Add(domain);
            }
        }

        /// <summary>
        /// Collects web bookmarks for the URL's domain plus those matched by domain rules, then
        /// drops the ones whose KeyStatusId is 100. Each remaining bookmark object is stamped with
        /// its password policy, and IsDecrypted is cleared while it is locked. Distinct then
        /// removes entries that both lookups returned.
        /// </summary>
        public List<BookmarkDataModel> GetBookmarksForUrl(string url)
        {
            var returnBookmarkArray = Bookmarks.GetBookmarksForDomain(url);
            returnBookmarkArray.AddRange(AllBookmarks.GetBookmarksFromDomainMatchingRules(url));
            returnBookmarkArray.RemoveAll(x => x.KeyStatusId == 100);

            foreach (var b in returnBookmarkArray)
            {
                b.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(b.URL);
                b.IsDecrypted &= b.LockedBy == BookmarkLockMethod.None;
            }

            Logger.Trace($"Found: {returnBookmarkArray.Distinct().Count()} for URL {url}");

            return returnBookmarkArray.Distinct().ToList();
        }

        /// <summary>
        /// The bookmark each tab should fill next, keyed by tab id. ExecuteBookmarkPasswordLogin
        /// sets entries; BookmarkAuthenticated removes them, and so does starting a script.
        /// </summary>
        public Dictionary<string, BookmarkDataModel> BookmarksToExecute { get; private set; }

        /// <summary>
        /// The login or password-change script running in a tab, keyed by tab id. StartLoginScript
        /// and StartPasswordChange allow one per tab.
        /// </summary>
        public Dictionary<string, DomainScriptModel> ExecutingScripts { get; private set; }

        /// <summary>
        /// Maps a URL authority (host plus any non-default port) to the id of the bookmark last
        /// used to log in there, one entry per authority.
        /// </summary>
        public Dictionary<string, int> DomainIndexedLoggedInBookmarks { get; private set; }
        /// <summary>
        /// Ids of bookmarks whose next fill should not auto-submit; content scripts read this
        /// through SkipAutoSubmit.
        /// </summary>
        public List<int> SkipAutoSubmitList { get; private set; }

        /// <summary>
        /// new Uri throws for a relative or malformed URL. Returns null when no login was recorded
        /// for the authority, or when that id is no longer among Bookmarks.
        /// </summary>
        public BookmarkDataModel GetLoggedInBookmark(string url)
        {
            var uri = new Uri(url);
            int dsiId;
            BookmarkDataModel loggedInBookmark = null;

            if (DomainIndexedLoggedInBookmarks.TryGetValue(uri.Authority, out dsiId))
            {
                loggedInBookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dsiId);
            }

            if (loggedInBookmark != null)
            {
                loggedInBookmark.IsDecrypted &= loggedInBookmark.LockedBy == BookmarkLockMethod.None;
            }

            return loggedInBookmark;
        }

        public void SetBookmarkLoggedIn(BookmarkDataModel bookmark)
        {
            var uri = new Uri(bookmark.URL);

            if (DomainIndexedLoggedInBookmarks.ContainsKey(uri.Authority))
            {
                DomainIndexedLoggedInBookmarks.Remove(uri.Authority);
            }

            DomainIndexedLoggedInBookmarks.Add(uri.Authority, bookmark.DataSetInstanceId);
        }

        /// <summary>
        /// Echoes the posted data back unchanged after recording the login.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse SetBookmarkLoggedIn(string bhoId, string data)
        {
            var bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);

            SetBookmarkLoggedIn(bookmark);

            return new BackgroundMessageResponse(data);
        }

        /// <summary>
        /// The tab finished logging in, so its pending execution is dropped.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse BookmarkAuthenticated(string bhoId, string data)
        {
            BookmarksToExecute.Remove(bhoId);

            return null;
        }

        public bool GetBookmarkSkipAutoSubmitValue(int dsiId)
        {
            return SkipAutoSubmitList.Any(x => x == dsiId);
        }

        /// <summary>
        /// Keeps SkipAutoSubmitList free of repeats, so a single Remove in
        /// SetBookmarkAutoSubmit(true) fully clears the id.
        /// </summary>
        public void SkipNextBookmarkAutoSubmit(int dsiId)
        {
            if (!GetBookmarkSkipAutoSubmitValue(dsiId))
            {
                SkipAutoSubmitList.Add(dsiId);
            }
        }

        /// <summary>
        /// Launches a bookmark by id. An admin password-change request for an id not in
        /// AllBookmarks fetches that bookmark and answers only true or false. Data set 99 waits for
        /// the bookmark to unlock, refreshes it if dirty, registers it under its URL authority and
        /// opens its URL in a new foreground tab. Data set 100 asks the desktop agent to launch it.
        /// Other cases log and answer nothing.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse AuthenticateBookmark(string bhoId, string data)
        {
            var bookmarkData = JsonConvert.DeserializeObject<AuthenticateBookmarkRequestModel>(data);
            IBookmarkModel bookmark = AllBookmarks.FirstOrDefault(o => o.DataSetInstanceId == bookmarkData.DataSetInstanceId);

            if (bookmarkData.AdminPasswordChange && bookmark == null)
            {
                bookmark = AllBookmarks.GetAdminPasswordChangeBookmark(bookmarkData.DataSetInstanceId).Result;
                if (bookmark != null)
                {
                    bookmark.IsDecrypted &= bookmark.LockedBy == BookmarkLockMethod.None;
                }

                return new BackgroundMessageResponse(JsonConvert.SerializeObject(bookmark != null));
            }

            if (bookmark != null)
            {
                if (bookmark.DataSetId == 99)
                {
                    // The wait starts at 100 ms and doubles while it is below 1000. That gives
                    // waits of 100, 200, 400 and 800 ms, 1.5 s in all, before a still-locked
                    // bookmark is given up.
                    var delay = DesktopAgentConnectionTryPorts;

                    while ((bookmark == null || bookmark.LockedBy != BookmarkLockMethod.None) && delay < 1000)
                    {
                        Logger.Trace($"Waiting to see if bookmark/app {(string.IsNullOrEmpty(bookmark?.Title) ? bookmarkData.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")} unlocks.");
                        Task.Delay(delay).Wait(); // Wait for the 'unlocked' and Refresh Bookmark Cycle requests to complete.
                        delay *= 2; // exponential back off (doubles each pass)
                        // Re-read by id on each pass. If the id is gone, the loop keeps waiting
                        // and then reports the bookmark as disappeared.
                        bookmark = AllBookmarks.FirstOrDefault(o => o.DataSetInstanceId == bookmarkData.DataSetInstanceId);
                    }

                    if (bookmark == null)
                    {
                        Logger.Info($"Bookmark/app {bookmarkData.DataSetInstanceId} has disappeared.");
                        return null;
                    }

                    if (bookmark.LockedBy != BookmarkLockMethod.None)
                    {
                        Logger.Info($"Bookmark/app {(string.IsNullOrEmpty(bookmark.Title) ? bookmark.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")} is still locked.");
                        return null;
                    }

                    if (bookmark.Dirty)
                    {
                        Logger.Debug("Bookmark is dirty. Getting updates.");
                        bookmark = AllBookmarks.GetUpdatedBookmark(bookmark.DataSetInstanceId).Result;
                    }

                    var bookmarkData2 = bookmark as BookmarkDataModel;

                    if (Uri.TryCreate(bookmarkData2.URL, UriKind.Absolute, out Uri uri))
                    {
                        // Removing before adding keeps one entry per authority. Remove on a
                        // missing key does nothing, while Add alone throws on a duplicate key.
                        BookmarksToRegisterForExecution.Remove(uri.Authority);
                        BookmarksToRegisterForExecution.Add(uri.Authority, bookmarkData2);

                        Logger.Trace($"BHO {bhoId} set bookmark/app {(string.IsNullOrEmpty(bookmark.Title) ? bookmark.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")} to be used.");
                    }
                    else
                    {
                        Logger.Warn($"Bookmark/app {(string.IsNullOrEmpty(bookmark.Title) ? bookmark.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")} has a malformed URL.");
                    }

                    // The tab is opened even when the URL did not parse and nothing was
                    // registered.
                    OpenInNewTab(bhoId, true, bookmarkData2.URL);
                }
                else if (bookmark.DataSetId == 100)
                {
                    if (DesktopAgentHubProxy != null)
                    {
                        // Not awaited, so a failed launch is not reported back to the tab.
                        DesktopAgentHubProxy.InvokeAsync("LaunchDesktopBookmark", bookmarkData.DataSetInstanceId);
                    }
                    else
                    {
                        Logger.Trace($"Not connected to a desktop agent, so can't launch {(string.IsNullOrEmpty(bookmark.Title) ? bookmarkData.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")}.");
                    }
                }
                else
                {
                    Logger.Warn($"Unable to authenticate bookmark/app {(string.IsNullOrEmpty(bookmark.Title) ? bookmarkData.DataSetInstanceId.ToString() : $"\"{bookmark.Title}\"")} with unknown data set {bookmark.DataSetId}.");
                }
            }
            else
            {
                Logger.Warn($"Unable to find a bookmark/app with ID {bookmarkData.DataSetInstanceId}.");
            }

            return null;
        }

        /// <summary>
        /// false adds the id to SkipAutoSubmitList, at most once; true removes it.
        /// </summary>
        public void SetBookmarkAutoSubmit(int dataSetInstanceId, bool autoSubmit)
        {
            if (!autoSubmit) { SkipNextBookmarkAutoSubmit(dataSetInstanceId); return; }
            SkipAutoSubmitList.Remove(dataSetInstanceId);
        }

        /// <summary>
        /// Returns void, so the reflection wrapper built in the constructor yields a null response
        /// for this handler.
        /// </summary>
        [BhoBackgroundHandler]
        public void SetBookmarkAutoSubmit(string bhoId, string data)
        {
            var autoSubmitData = JsonConvert.DeserializeObject<BookmarkAutoSubmitModel>(data);
            SetBookmarkAutoSubmit(autoSubmitData.DataSetInstanceId, autoSubmitData.AutoSubmit);
        }

        /// <summary>
        /// data is the bookmark id as text. The bookmark becomes the tab's bookmark to execute.
        /// ExecuteOnMultiStepLoginPasswordPartForm is true only in the JSON sent back, because the
        /// flag is reset on the same instance BookmarksToExecute now holds right after serialising.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse ExecuteBookmarkPasswordLogin(string bhoId, string data)
        {
            if (int.TryParse(data, out int dataSetInstanceId))
            {
                var bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dataSetInstanceId);
                if (bookmark != null)
                {
                    bookmark.IsDecrypted &= bookmark.LockedBy == BookmarkLockMethod.None;
                    bookmark.ExecuteOnMultiStepLoginPasswordPartForm = true;
                    SetBookmarkToExecuteForTab(bhoId, bookmark);
                    string returnString = JsonConvert.SerializeObject(bookmark);
                    bookmark.ExecuteOnMultiStepLoginPasswordPartForm = false;

                    return new BackgroundMessageResponse(returnString);
                }
            }

            return null;
        }

        public BookmarkDataModel GetBookmarkToExecuteForTab(string bhoId)
        {
            if (BookmarksToExecute.TryGetValue(bhoId, out var result)) { return result; }
            return null;
        }

        /// <summary>
        /// Refreshes the bookmark's password policy, then replaces any earlier entry for the tab.
        /// </summary>
        public void SetBookmarkToExecuteForTab(string bhoId, BookmarkDataModel bookmark)
        {
            bookmark.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(bookmark.URL);

            if (BookmarksToExecute.ContainsKey(bhoId))
            {
                BookmarksToExecute.Remove(bhoId);
            }

            BookmarksToExecute.Add(bhoId, bookmark);
        }

        /// <summary>
        /// Logins made with unchanged credentials, waiting for their tab to report success or
        /// failure. CreateExecutionAudit removes the first entry for the tab.
        /// </summary>
        public List<BookmarkDataModel> BookmarkExecutionsToValidate { get; private set; }

        /// <summary>
        /// Tags the posted bookmark with the sending tab before queuing it.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse CreateDelayedExecutionAudit(string bhoId, string data)
        {
            var bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            bookmarkData.TargetTabId = bhoId;

            return CreateDelayedExecutionAudit(bookmarkData);
        }

        /// <summary>
        /// Queues the bookmark and asks the tab to confirm the login outcome with
        /// ConfirmDelayedExecutionAuditResult. The audit itself is written by CreateExecutionAudit
        /// when the tab answers.
        /// </summary>
        private BackgroundMessageResponse CreateDelayedExecutionAudit(BookmarkDataModel bookmarkData)
        {
            BookmarkExecutionsToValidate.Add(bookmarkData);

            return new BackgroundMessageResponse(JsonConvert.SerializeObject(bookmarkData), "ConfirmDelayedExecutionAuditResult");
        }

        /// <summary>
        /// Writes the execution audit for a tab's login outcome. When the bookmark has an enforced
        /// access policy, it is locked again through LockBookmarkOrWorkgroup. Nothing runs in local
        /// cache mode, so queued delayed audits stay queued there until LogOut.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse CreateExecutionAudit(string bhoId, string data)
        {
            if (!RunningInLocalCacheMode)
            {
                var bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
                CreateExecutionAudit(bookmarkData);

                var bookmark = AllBookmarks.FirstOrDefault(o => o.DataSetInstanceId == bookmarkData.DataSetInstanceId);

                if (bookmark != null)
                {
                    if (bookmark.EnforcedAccountAppAccessPolicyId.HasValue)
                    {
                        AllBookmarks.LockBookmarkOrWorkgroup(bookmark.EnforcedAccountAppAccessPolicyId.Value);
                    }
                }
            }

            return null;
        }

        public BookmarkDataModel GetBookmarkExecutionToValidateForTab(string bhoId)
        {
            return BookmarkExecutionsToValidate.FirstOrDefault(x => x.TargetTabId == bhoId);
        }

        /// <summary>
        /// Posts an Executed audit whose outcome follows LoginSuccessful, without waiting, then
        /// drops the first queued entry for the same tab.
        /// </summary>
        private void CreateExecutionAudit(BookmarkDataModel bookmarkData)
        {
            _apiClient2.PostAsync<UnifiedRequestMessageBaseParametersT<AuditEntryModel>, ApiBaseResponse>("/api/v3/Audit/CreateAuditEntry", new UnifiedRequestMessageBaseParametersT<AuditEntryModel>
            {
                Payload = new AuditEntryModel
                {
                    AuditEntryTypeId = (int)AuditAction.Executed,
                    TargetLabel = $"Web Application {bookmarkData.Title}",
                    TargetRootTable = "DataSetInstance",
                    TargetRootId = bookmarkData.DataSetInstanceId,
                    When = DateTime.UtcNow,
                    OutcomeLabel = bookmarkData.LoginSuccessful ? "Success" : "Failed",
                    OutcomeSuccess = bookmarkData.LoginSuccessful,
                    Duration = null
                },
                ClientIdentifier = LoginResult.SystemUserIdentifier,
                HmacSigningKey = LoginResult.SessionIdentifier,
                HmacSigningKeyType = Model.Common.V3Api.HmacSigningKeyType.SessionIdentifier,
                UseHMAC = true
            }).ConfigureAwait(false);

            var bookmarkFromList = BookmarkExecutionsToValidate.FirstOrDefault(x => x.TargetTabId == bookmarkData.TargetTabId);

            if (bookmarkFromList != null)
            {
                BookmarkExecutionsToValidate.Remove(bookmarkFromList);
            }
        }

        public static bool CompareAuthority(Uri wanted, string compare)
        {
            return Uri.TryCreate(compare, UriKind.Absolute, out Uri comparer) && wanted.Authority == comparer.Authority;
        }

        /// <summary>
        /// When the tab's URL equals UrlToTransferScriptExecutionTo exactly, moves the running
        /// script from ScriptExecutionTabUUID to this tab. The three transfer fields are then
        /// cleared, so the move happens once.
        /// </summary>
        public void CheckForScriptExecutionToTransfer(string bhoId, string url)
        {
            if (
                ScriptExecutionToTransfer != null &&
                UrlToTransferScriptExecutionTo == url
                )
            {
                Logger.Debug($"Found a tab (BHO {bhoId}) to transfer script execution to.");

                ExecutingScripts.Remove(ScriptExecutionTabUUID);
                ExecutingScripts.Add(bhoId, ScriptExecutionToTransfer);

                ScriptExecutionToTransfer = null;
                ScriptExecutionTabUUID = null;
                UrlToTransferScriptExecutionTo = null;
            }
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse GetAccountWhitelabel(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(Whitelabel));
        }

        /// <summary>
        /// First step of a manual login started from a tab. When already logged in, the session is
        /// checked first, and that check can log out. Then, under the lock and only if logged out,
        /// a partial LoginResult is built from the tab's data and the AES key is fetched by
        /// SecureCacheUuid. The tab gets its data back with the key. PersonKeyReady completes the
        /// login using this LoginResult.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse AuthenticatePlugin(string bhoId, string data)
        {
            if (LoggedIn)
            {
                Logger.Trace("Authenticating a manual login while already logged in, so checking the session.");
                // CheckSession may call LogOut and then AttemptAutomaticLogin, so LoggedIn is read
                // again inside the lock below.
                CheckSession().Wait();
            }

            lock (_lock)
            {
                if (!LoggedIn)
                {
                    Logger.Trace("Attempting to get authentication data for a manual login.");
                    var authenticationData = JsonConvert.DeserializeObject<VaultAuthenticationDataModel>(data);
                    // Set before the key fetch, so it stays in place even when the fetch fails.
                    LoginResult = new AuthenticationResult
                    {
                        SessionIdentifier = authenticationData.SessionIdentifier,
                        SystemUserIdentifier = authenticationData.SystemUserIdentifier,
                        UserSessionId = authenticationData.UserSessionId
                    };

                    authenticationData.JsonAesKey = _apiClient.GetAsync<string>("api/Dictionary/" + authenticationData.SecureCacheUuid).Result;

                    if (authenticationData.JsonAesKey == null)
                    {
                        Logger.Error($"No response to work with when attempting to get authentication data. Status code {_apiClient.ResponseStatusCode}.");
                    }
                    else
                    {
                        var uri = new Uri(authenticationData.AuthenticationUrl);
                        // Kept so FinaliseLogin adopts this domain as the whitelabel URL and then
                        // clears it.
                        VaultAuthenticationDomain = uri.Authority;

                        return new BackgroundMessageResponse(JsonConvert.SerializeObject(authenticationData));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Second step of a manual login. It stores the key sent by the tab and finishes the login
        /// through the vault session, blocking while it holds the lock. AuthenticatePlugin must
        /// have set LoginResult first.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse PersonKeyReady(string bhoId, string data)
        {
            lock (_lock)
            {
                LoginResult.ClearPersonKeyKey = data;
                LogInViaVaultSession().Wait();
            }

            return null;
        }

        /// <summary>
        /// Gives logged-in tabs the session values and the person key key; VaultUrl is
        /// WhitelabelWebAppUrl plus /Business.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse RequestSessionData(string bhoId, string data)
        {
            if (LoggedIn)
            {
                return new BackgroundMessageResponse(JsonConvert.SerializeObject(new VaultSessionData
                {
                    SessionIdentifier = LoginResult.SessionIdentifier,
                    SystemUserIdentifier = LoginResult.SystemUserIdentifier,
                    PersonKeyEncryptionKey = LoginResult.ClearPersonKeyKey,
                    UserSessionId = LoginResult.UserSessionId,
                    VaultUrl = WhitelabelWebAppUrl + "/Business"
                }));
            }

            return null;
        }

        /// <summary>
        /// The second argument here is the tab's URL. Builds everything a content script needs for
        /// the page: login state, settings, site exceptions and the listing rule type (101 when no
        /// rule matches). It adds the bookmarks for the URL, this tab's pending validate, execute,
        /// logged-in and delayed-audit entries, and any running script.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse RequestContentScriptData(string bhoId, string url)
        {
            var scriptData = new ContentScriptData();
            scriptData.LoggedIn = LoggedIn;
            scriptData.Settings = Settings;
            scriptData.DebugLoggingEnabled =
                Properties.Settings.Default.LogLevel.Equals(CalmeMex.Logging.LogLevel.Debug);

            var domainListingRuleForUrl = DomainAccountListingRules.GetDomainListingRuleForUrl(url);
            scriptData.Exceptions = SiteExceptions.GetSiteException(url);
            scriptData.DomainRuleTypeId = domainListingRuleForUrl != null
                ? domainListingRuleForUrl.DomainRuleTypeId
                : 101;

            var bookmarksForThisUrl = GetBookmarksForUrl(url);

            // Dirty bookmarks are refreshed one at a time, blocking, and the list is rebuilt so
            // the refreshed data is what gets returned.
            if (bookmarksForThisUrl.Where(x => x.Dirty).Any())
            {
                foreach (var dirtyBookmark in bookmarksForThisUrl.Where(x => x.Dirty))
                {
                    AllBookmarks.GetUpdatedBookmark(dirtyBookmark.DataSetInstanceId).Wait();
                }

                bookmarksForThisUrl = GetBookmarksForUrl(url);
            }

            foreach (var b in bookmarksForThisUrl)
            {
                b.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(b.URL);
                b.SkipAutoSubmit = GetBookmarkSkipAutoSubmitValue(b.DataSetInstanceId);
            }

            scriptData.Bookmarks = new GetUrlBookmarksResponseModel
            {
                BookmarkToValidate = BookmarksToValidate.FirstOrDefault(x => x.TargetTabId == bhoId),
                BookmarkToExecute = GetBookmarkToExecuteForTab(bhoId),
                LoggedInBookmark = GetLoggedInBookmark(url),
                BookmarkExecutionToValidate = GetBookmarkExecutionToValidateForTab(bhoId),
                Bookmarks = bookmarksForThisUrl.Distinct().ToList()
            };

            if (ExecutingScripts.TryGetValue(bhoId, out DomainScriptModel executingScript))
            {
                executingScript.ExecutingBookmark.PasswordPolicy =
                    PasswordPolicyCollection.GetPolicyForUrl(executingScript.ExecutingBookmark.URL);

                // A stashed edit for this tab replaces the script's bookmark, so later steps use
                // the edited values. Its PasswordPolicy is the stash's own, not the one set just
                // above.
                if (BookmarkUpdateStash.TryGetValue(bhoId, out var updateStash))
                {
                    executingScript.ExecutingBookmark = updateStash;
                }

                // The script is sent only when its URL rules accept this page.
                scriptData.Bookmarks.ExecutingScript = executingScript.CanRunOnUrl(url)
                    ? new ExecutingScriptModel(executingScript)
                    : null;
            }

            return new BackgroundMessageResponse(JsonConvert.SerializeObject(scriptData));
        }

        /// <summary>
        /// Only logins made through a tab (IsCredentialsLogin) can be ended from a tab; SSO logins
        /// ignore this message.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse Logout(string bhoId, string data)
        {
            if (LoggedIn && IsCredentialsLogin)
            {
                LogOutDesktopAgent();
                LogOut();
            }

            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse RequestContentSettings(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(Settings));
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse IsLoggedIn(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(LoggedIn));
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse ExcludeWebsiteForParty(string bhoId, string data)
        {
            // Not awaited; the handler returns at once.
            DomainAccountListingRules.AddWebsiteToPartyExclusionList(data).ConfigureAwait(false);
            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse GetTabCredentialsToSave(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(BookmarksToValidate.FirstOrDefault(x => x.TargetTabId == bhoId)));
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse RefreshBookmarks(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(GetBookmarksForUrl(data)));
        }

        /// <summary>
        /// Works like the bookmark part of RequestContentScriptData, but does not refresh dirty
        /// bookmarks or apply a stashed edit.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse GetLoginListUrlBookmarks(string bhoId, string data)
        {
            var url = data;
            var bookmarksForThisUrl = GetBookmarksForUrl(url);

            foreach (var b in bookmarksForThisUrl)
            {
                b.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(b.URL);
                b.SkipAutoSubmit = GetBookmarkSkipAutoSubmitValue(b.DataSetInstanceId);
            }

            var returnBookmarks = new GetUrlBookmarksResponseModel
            {
                BookmarkToValidate =
                    BookmarksToValidate.Where(x => x.TargetTabId == bhoId).FirstOrDefault(),
                BookmarkToExecute = GetBookmarkToExecuteForTab(bhoId),
                BookmarkExecutionToValidate = GetBookmarkExecutionToValidateForTab(bhoId),
                LoggedInBookmark = GetLoggedInBookmark(url),
                Bookmarks = bookmarksForThisUrl
            };

            if (ExecutingScripts.TryGetValue(bhoId, out DomainScriptModel executingScript))
            {
                executingScript.ExecutingBookmark.PasswordPolicy =
                    PasswordPolicyCollection.GetPolicyForUrl(executingScript.ExecutingBookmark.URL);

                returnBookmarks.ExecutingScript = executingScript.CanRunOnUrl(data)
                    ? new ExecutingScriptModel(executingScript)
                    : null;
            }

            return new BackgroundMessageResponse(JsonConvert.SerializeObject(returnBookmarks));
        }

        /// <summary>
        /// Forwards the page details to the desktop agent when one is connected; the call is not
        /// awaited.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse ContentScriptLoaded(string bhoId, string data)
        {
            if (DesktopAgentHubProxy != null)
            {
                var details = JsonConvert.DeserializeObject<BrowserContentScriptUserAgentDetails>(data);

                try
                {
                    DesktopAgentHubProxy.InvokeAsync("BrowserExtensionPageLoaded", details);
                }
                catch
                {
                    Logger.Warn($"Failed to notify the desktop agent that content script loaded on URL {(string.IsNullOrWhiteSpace(details.Url) ? "unknown" : details.Url)}.");
                }
            }

            return null;
        }

        /// <summary>
        /// Loads a bookmark for admin use, fetching an admin password-change bookmark when
        /// AllBookmarks does not hold it. Answers JSON true or false, or nothing when data is not
        /// an integer.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse LoadAdminBookmark(string bhoId, string data)
        {
            if (int.TryParse(data, out int dataSetInstanceId))
            {
                var bookmark = AllBookmarks.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId);

                if (bookmark == null)
                {
                    bookmark = AllBookmarks.GetAdminPasswordChangeBookmark(dataSetInstanceId).Result;
                }

                if (bookmark != null)
                {
                    bookmark.IsDecrypted &= bookmark.LockedBy == BookmarkLockMethod.None;
                }

                return new BackgroundMessageResponse(JsonConvert.SerializeObject(bookmark != null));
            }

            return null;
        }

        /// <summary>
        /// For a bookmark with an enforced access policy, asks the server for an unlock session. On
        /// success it opens the web app's UnlockApplication page in a new foreground tab, with the
        /// session id and validation code. The handler returns before the server answers.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse CreateBookmarkUnlockSession(string bhoId, string data)
        {
            if (int.TryParse(data, out int dataSetInstanceId))
            {
                var bookmark = AllBookmarks.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId);

                if (bookmark != null && bookmark.EnforcedAccountAppAccessPolicyId.HasValue)
                {
                    _apiClient2.PostAsync<UnifiedRequestMessageBaseParametersT<int>, ApiBaseResponse<UserAuthentication3Model>>("/api/v3/AccountAppAccessPolicy/CreateAccountAppAccessPolicyUnlockSession", new UnifiedRequestMessageBaseParametersT<int>
                    {
                        Payload = bookmark.EnforcedAccountAppAccessPolicyId.Value,
                        ClientIdentifier = LoginResult.SystemUserIdentifier,
                        HmacSigningKey = LoginResult.SessionIdentifier,
                        HmacSigningKeyType = Model.Common.V3Api.HmacSigningKeyType.SessionIdentifier,
                        UseHMAC = true
                    }).ContinueWith(t =>
                    {
                        if (t.Result.Successful)
                        {
                            OpenInNewTab(bhoId, true, $"{WhitelabelWebAppUrl}/Login/UnlockApplication?uasId={t.Result.Payload.UserAuthenticationSessionId}&vc={t.Result.Payload.ValidationCode}");
                        }
                    });
                }
                else
                {
                    Logger.Warn($"Unable to find a bookmark/app with ID {dataSetInstanceId}.");
                }
            }
            else
            {
                Logger.Error($"Unable to parse \"{data}\" as a bookmark/app ID.");
            }

            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse LogJavascriptException(string bhoId, string data)
        {
            Logger.Error($"Error in javascript execution for BHO {bhoId}, message : {data}");

            return null;
        }

        /// <summary>
        /// Starts the site's login script for a stored bookmark in this tab. The posted JSON
        /// supplies only the id; the stored instance is used. The first login script whose rules
        /// accept the bookmark URL is chosen. The bookmark is marked logged in and set to skip
        /// auto-submit even when the tab already runs a script.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse StartLoginScript(string bhoId, string data)
        {
            var bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            var dataSetInstanceId = bookmark.DataSetInstanceId;
            bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dataSetInstanceId);

            if (bookmark != null)
            {
                bookmark.IsDecrypted &= bookmark.LockedBy == BookmarkLockMethod.None;

                var domainSettingsCollection = SiteExceptions.GetSiteException(bookmark.URL);

                if (domainSettingsCollection != null)
                {
                    DomainScriptModel script = domainSettingsCollection.LoginScripts.FirstOrDefault(
                        x =>
                            x.CanRunOnUrl(bookmark.URL));

                    if (script != null)
                    {
                        SetBookmarkLoggedIn(bookmark);
                        SetBookmarkAutoSubmit(bookmark.DataSetInstanceId, false);

                        // ContainsKey is followed by Add inside a try. A concurrent Add for the
                        // same tab makes this Add throw; that is logged, and the existing script
                        // stays in place.
                        if (!ExecutingScripts.ContainsKey(bhoId))
                        {
                            script = new DomainScriptModel(script);

                            var scriptAdded = false;

                            try
                            {
                                ExecutingScripts.Add(bhoId, script);
                                scriptAdded = true;
                            }
                            catch
                            {
                                Logger.Error($"BHO {bhoId} unable to add a login script for bookmark/app data set instance {bookmark.DataSetInstanceId} to execute.");
                            }

                            if (scriptAdded)
                            {
                                script.ExecutingBookmark = bookmark;

                                // The script takes over from any pending execution for the tab.
                                // The root step goes back marked Completed.
                                BookmarksToExecute.Remove(bhoId);
                                var returnScript = script.RootScript();
                                returnScript.Completed = true;

                                return new BackgroundMessageResponse(JsonConvert.SerializeObject(returnScript));
                            }
                        }
                        else
                        {
                            Logger.Info($"BHO {bhoId} tried to add a login script script for bookmark/app data set instance {bookmark.DataSetInstanceId} to execute but already has a script to execute.");
                        }
                    }
                    else
                    {
                        Logger.Info($"BHO {bhoId} unable to find an applicable script for bookmark/app data set intance {bookmark.DataSetInstanceId} when trying to start login script.");
                    }
                }
                else
                {
                    Logger.Info($"BHO {bhoId} unable to find a collection of scripts for bookmark/app data set intance {bookmark.DataSetInstanceId} when trying to start login script.");
                }
            }
            else
            {
                Logger.Error($"BHO {bhoId} unable to find bookmark/app data set intance {dataSetInstanceId} when trying to start login script.");
            }

            return null;
        }

        /// <summary>
        /// Same flow as StartLoginScript, for password-change scripts. The script is matched
        /// against OriginTabUrl from the posted data rather than the bookmark URL. The bookmark
        /// stays flagged ChangingPassword until TerminateScript clears it.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse StartPasswordChange(string bhoId, string data)
        {
            var bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            var originTabUrl = bookmark.OriginTabUrl;
            var dataSetInstanceId = bookmark.DataSetInstanceId;
            bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dataSetInstanceId);

            if (bookmark != null)
            {
                bookmark.IsDecrypted &= bookmark.LockedBy == BookmarkLockMethod.None;

                var domainSettingsCollection = SiteExceptions.GetSiteException(bookmark.URL);

                if (domainSettingsCollection != null)
                {
                    DomainScriptModel script =
                        domainSettingsCollection.PasswordChangeScripts.FirstOrDefault(x =>
                            x.CanRunOnUrl(originTabUrl));

                    if (script != null)
                    {
                        SetBookmarkLoggedIn(bookmark);
                        SetBookmarkAutoSubmit(bookmark.DataSetInstanceId, false);
                        bookmark.ChangingPassword = true;

                        if (!ExecutingScripts.ContainsKey(bhoId))
                        {
                            script = new DomainScriptModel(script);

                            var scriptAdded = false;

                            try
                            {
                                ExecutingScripts.Add(bhoId, script);
                                scriptAdded = true;
                            }
                            catch
                            {
                                Logger.Error($"BHO {bhoId} unable to add a password change script for bookmark/app data set instance {bookmark.DataSetInstanceId} to execute.");
                            }

                            if (scriptAdded)
                            {
                                script.ExecutingBookmark = bookmark;

                                BookmarksToExecute.Remove(bhoId);
                                var returnScript = script.RootScript();
                                returnScript.Completed = true;

                                return new BackgroundMessageResponse(JsonConvert.SerializeObject(returnScript));
                            }
                        }
                        else
                        {
                            Logger.Info($"BHO {bhoId} tried to add a password change script for bookmark/app data set instance {bookmark.DataSetInstanceId} to execute but already has a script to execute.");
                        }
                    }
                    else
                    {
                        Logger.Info($"BHO {bhoId} unable to find an applicable script for bookmark/app data set intance {bookmark.DataSetInstanceId} when trying to change its password.");
                    }
                }
                else
                {
                    Logger.Info($"BHO {bhoId} unable to find a collection of scripts for bookmark/app data set intance {bookmark.DataSetInstanceId} when trying to change its password.");
                }
            }
            else
            {
                Logger.Error($"BHO {bhoId} unable to find bookmark/app data set intance {dataSetInstanceId} when trying to change its password.");
            }

            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse StashBookmarkUpdate(string bhoId, string data)
        {
            // Overwrites any earlier stash for the tab.
            BookmarkUpdateStash[bhoId] = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            return null;
        }

        /// <summary>
        /// Ends the tab's script and clears ChangingPassword on the stored bookmark. Any stashed
        /// edit for the tab stays in BookmarkUpdateStash.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse TerminateScript(string bhoId, string data)
        {
            if (ExecutingScripts.TryGetValue(bhoId, out DomainScriptModel executingScript))
            {
                ExecutingScripts.Remove(bhoId);
                var bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == executingScript.ExecutingBookmark.DataSetInstanceId);

                if (bookmark != null)
                {
                    bookmark.ChangingPassword = false;
                }
                else
                {
                    Logger.Error($"Unable to terminate script - cannot find bookmark/app data set instance {executingScript.ExecutingBookmark.DataSetInstanceId}.");
                }
            }

            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse SetCurrentScriptPointer(string bhoId, string data)
        {
            if (ExecutingScripts.TryGetValue(bhoId, out DomainScriptModel executingScript))
            {
                // Stores the tab's current position in the script exactly as sent, without
                // checking it.
                executingScript.CurrentPointer = data;
            }

            return null;
        }

        /// <summary>
        /// Moves the tab's stashed edit into BookmarksToValidate and saves it through
        /// ValidateCapturedCredentials. That method's response is discarded, so the tab gets none.
        /// </summary>
        [BhoBackgroundHandler]
        public BackgroundMessageResponse CommitBookmarkUpdate(string bhoId, string data)
        {
            if (BookmarkUpdateStash.TryGetValue(bhoId, out BookmarkDataModel updatedBookmark))
            {
                BookmarkUpdateStash.Remove(bhoId);
                BookmarksToValidate.Add(updatedBookmark);
                ValidateCapturedCredentials(bhoId, JsonConvert.SerializeObject(updatedBookmark));
            }

            return null;
        }

        [BhoBackgroundHandler]
        public BackgroundMessageResponse GetUrlPolicy(string bhoId, string data)
        {
            return new BackgroundMessageResponse(JsonConvert.SerializeObject(PasswordPolicyCollection.GetPolicyForUrl(data)));
        }

        /// <summary>
        /// Set when ConnectToDesktopAgent succeeds and cleared by DisconnectFromDesktopAgent; both
        /// properties hold the same connection.
        /// </summary>
        public Microsoft.AspNetCore.SignalR.Client.HubConnection DesktopAgentHubConnection { get; private set; }
        public Microsoft.AspNetCore.SignalR.Client.HubConnection DesktopAgentHubProxy { get; private set; }
        /// <summary>
        /// Inputs for CheckForScriptExecutionToTransfer: the script, the exact URL the new tab must
        /// have, and the old tab id.
        /// </summary>
        public DomainScriptModel ScriptExecutionToTransfer { get; private set; }
        public string UrlToTransferScriptExecutionTo { get; private set; }
        public string ScriptExecutionTabUUID { get; private set; }

        /// <summary>
        /// Set from LogIn's argument and then by the probe in FetchWhitelabel. It decides between
        /// SAML SSO and local cache mode.
        /// </summary>
        public bool CalmeMexApiOnline { get; private set; }

        /// <summary>
        /// True after a successful login against the local connector. FinaliseLogin then skips
        /// password policies and SignalR, and the capture and audit handlers do nothing.
        /// </summary>
        public bool RunningInLocalCacheMode { get; private set; }

        /// <summary>
        /// volatile because handler threads read LoggedIn without taking _lock.
        /// </summary>
        private volatile bool _loggedIn;
        public bool LoggedIn
        {
            get
            {
                return _loggedIn;
            }
            private set
            {
                _loggedIn = value;
            }
        }

        /// <summary>
        /// Maps a message name to its handler; filled once by reflection in the constructor.
        /// </summary>
        public Dictionary<string, Func<string, string, BackgroundMessageResponse>> Handlers { get; private set; }

        public AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel> AllBookmarks { get; private set; }
        /// <summary>
        /// Web bookmarks, taken from AllBookmarks.WebBookmarks() once in the constructor.
        /// </summary>
        public IEnumerable<BookmarkDataModel> Bookmarks { get; private set; }
        public ContentScriptSiteExceptionDictionary SiteExceptions { get; private set; }
        public PasswordPolicyCollectionModel PasswordPolicyCollection { get; private set; }
        public DomainAccountListingRulesList DomainAccountListingRules { get; private set; }

        public PluginSettings Settings { get; private set; }

        public AccountWhiteLabelModel Whitelabel { get; private set; }

        public ExternalScriptsManager ExternalScriptStore { get; private set; }
        /// <summary>
        /// Maps a URL authority to the bookmark that AuthenticateBookmark opened there.
        /// </summary>
        public Dictionary<string, BookmarkDataModel> BookmarksToRegisterForExecution { get; private set; }

        public string VaultUrl { get; private set; }
        public string WebAppUrl { get; private set; }
        public string WhitelabelWebAppUrl { get; private set; }
        /// <summary>
        /// Set by AuthenticatePlugin, then used and cleared by FinaliseLogin.
        /// </summary>
        public string VaultAuthenticationDomain { get; private set; }

        public AuthenticationResult LoginResult { get; private set; }
        /// <summary>
        /// True for logins completed through LogInViaVaultSession. It decides how Logout and
        /// CheckSession end a session.
        /// </summary>
        public bool IsCredentialsLogin { get; private set; }

        public Action<string, object> NotifyAction { get; private set; }
        public Action<string, bool> OpenUrlAction { get; private set; }

        /// <summary>
        /// Owned by the caller; only its schedule is changed here, in local cache mode.
        /// </summary>
        public Timer OnlineLoginTimer { get; private set; }

        /// <summary>
        /// Both clients start at WebAppUrl. LogIn points them at the local connector in local cache
        /// mode, and a failed login or LogOut points them back.
        /// </summary>
        private readonly ApiClient _apiClient;
        private readonly ApiClient2 _apiClient2;

        /// <summary>
        /// The user's UPN and GUID. When the constructor is not given them, FetchWhitelabel reads
        /// them from the current domain user.
        /// </summary>
        public string Upn { get; private set; }
        public string Guid { get; private set; }
        public Uri AdcUri { get; private set; }

        /// <summary>
        /// Fetched again, blocking on the network call, whenever the cached value is null or empty;
        /// a null answer from the server is fetched again on the next read.
        /// </summary>
        public string PermittedBHODomains { get => string.IsNullOrEmpty(_permittedBHODomains) ? _permittedBHODomains = GetPermittedBHODomainsAsync().Result : _permittedBHODomains; }

        /// <summary>
        /// Scheme of WebAppUrl, such as https, used to build whitelabel URLs; null when WebAppUrl
        /// does not parse.
        /// </summary>
        public string WebAppScheme
        {
            get
            {
                if (Uri.TryCreate(WebAppUrl, UriKind.Absolute, out var uri))
                {
                    return uri.Scheme;
                }

                return null;
            }
        }

        private ProtectedModeLogger _logger;

        /// <summary>
        /// Created on first use and named after BhoBackground, the type that declares this getter.
        /// </summary>
        private ProtectedModeLogger Logger => _logger ?? (_logger = ProtectedModeLogger.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName));
        /// <summary>
        /// Starts without a UPN or GUID; FetchWhitelabel discovers them later.
        /// </summary>
        public BhoBackground(Action<string, object> notifyAction, Action<string, bool> openUrlAction, Timer onlineLoginTimer)
            : this(notifyAction, openUrlAction, onlineLoginTimer, null, null)
        { }

        /// <summary>
        /// Patterns from LoadBlacklist; null until it runs.
        /// </summary>
        public List<Regex> Blacklist { get; private set; }

        /// <summary>
        /// Delay schedule shared by SignalR automatic reconnects and the manual retry timer: 2 s, 5
        /// s, 5 s, 15 s, 30 s, 1 min, then 49 entries of 5 min, 55 entries in all.
        /// </summary>
        private readonly LinkedList<TimeSpan> _reconnectDelays = new LinkedList<TimeSpan>();
        /// <summary>
        /// Runs TimerCallback_TryConnecting; it is created stopped and started by FinaliseLogin.
        /// </summary>
        private readonly Timer _hubConnectionTimer;
        /// <summary>
        /// Current position in _reconnectDelays; reset to the first node by FinaliseLogin and after
        /// each successful connect.
        /// </summary>
        private LinkedListNode<TimeSpan> _hubConnectionDueTime;

        /// <summary>
        /// Needs a valid absolute WebAppUrl setting, or new Uri throws, and it makes a blocking
        /// call for the permitted domains. Handlers are collected from every public method in the
        /// assembly that carries BhoBackgroundHandler. Their names must be unique, since
        /// ToDictionary throws on a repeat. Each must be an instance method of this class taking
        /// two strings, since it is invoked on this object.
        /// </summary>
        public BhoBackground(Action<string, object> notifyAction, Action<string, bool> openUrlAction, Timer onlineLoginTimer, string upn, string guid)
        {
            NotifyAction = notifyAction;
            OpenUrlAction = openUrlAction;
            OnlineLoginTimer = onlineLoginTimer;
            Upn = upn;
            Guid = guid;

            WebAppUrl = Properties.Settings.Default.WebAppUrl;
            VaultUrl = Properties.Settings.Default.VaultUrl;
            WhitelabelWebAppUrl = WebAppUrl;

            var webAppUri = new Uri(WebAppUrl, UriKind.Absolute);

            _apiClient = new ApiClient(webAppUri);
            _apiClient2 = new ApiClient2(webAppUri);

            _permittedBHODomains = GetPermittedBHODomainsAsync().Result;
            PasswordPolicyCollection = new PasswordPolicyCollectionModel(_apiClient2);
            Whitelabel = new AccountWhiteLabelModel();
            BookmarksToRegisterForExecution = new Dictionary<string, BookmarkDataModel>();
            DomainIndexedLoggedInBookmarks = new Dictionary<string, int>();
            BookmarkUpdateStash = new Dictionary<string, BookmarkDataModel>();
            Handlers = new Dictionary<string, Func<string, string, BackgroundMessageResponse>>();
            AllBookmarks = new AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel>(_apiClient2, new EncryptionMethods(), _updateEvents, new ProtectedModeLogger(typeof(AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel>)));
            Bookmarks = AllBookmarks.WebBookmarks();
            SiteExceptions = new ContentScriptSiteExceptionDictionary(_apiClient, this);
            BookmarksToExecute = new Dictionary<string, BookmarkDataModel>();
            BookmarksToValidate = new List<BookmarkDataModel>();
            BookmarksWaitingForPasswordCapture = new List<BookmarkDataModel>();
            SkipAutoSubmitList = new List<int>();
            ExecutingScripts = new Dictionary<string, DomainScriptModel>();
            BookmarkExecutionsToValidate = new List<BookmarkDataModel>();
            DomainAccountListingRules = new DomainAccountListingRulesList(_apiClient2);
            ProcessedShadowITAlerts = new List<string>();
            Settings = new PluginSettings(_apiClient2);
            ExternalScriptStore = new ExternalScriptsManager();
            IsCredentialsLogin = false;

            foreach (var pair in Assembly.GetExecutingAssembly().GetTypes()
                .SelectMany(t => t.GetMethods()).Where(m => m.GetCustomAttributes().OfType<BhoBackgroundHandlerAttribute>().Any())
                .ToDictionary(o => o.Name))
            {
                // Each loop pass gets its own pair, so every lambda invokes its own method. A
                // method that returns void, or any type other than BackgroundMessageResponse,
                // gives a null response through the as cast.
                Handlers.Add(pair.Key, (a, b) => pair.Value.Invoke(this, new[] { a, b }) as BackgroundMessageResponse);
            }

            _updateEvents.Resume();
            // Tabs learn which bookmark ids were unlocked through the BookmarksUnlocked
            // notification.
            AllBookmarks.ItemsUnlocked += (s, e) => NotifyAction?.Invoke("BookmarksUnlocked", new BookmarksUnlockedArgument(e.UnlockedItems.Select(o => o.DataSetInstanceId).ToList()));
            // The single-argument Timer constructor leaves the timer stopped until Change is
            // called.
            _hubConnectionTimer = new Timer(o => TimerCallback_TryConnecting());
            _reconnectDelays.AddLast(TimeSpan.FromSeconds(2));
            _reconnectDelays.AddLast(TimeSpan.FromSeconds(5));
            _reconnectDelays.AddLast(TimeSpan.FromSeconds(5));
            _reconnectDelays.AddLast(TimeSpan.FromSeconds(15));
            _reconnectDelays.AddLast(TimeSpan.FromSeconds(30));
            _reconnectDelays.AddLast(TimeSpan.FromMinutes(1));
            _reconnectDelays.AddLast(TimeSpan.FromMinutes(5));
            // 48 more entries after the 5-minute one above. The first node is used for the first
            // attempt, so a failing connection is retried 54 times, the last 49 of them 5 minutes
            // apart, which is roughly four hours, before retrying stops.
            for (int i = 0; i < 48; i++)
            {
                _reconnectDelays.AddLast(TimeSpan.FromMinutes(5));
            }

        }

        /// <summary>
        /// Builds and starts a new SignalR connection to the user messaging hub, signed with the
        /// current LoginResult, and waits up to 30 s for it. On success the delay position resets
        /// and the server messages are attached. On failure the next delay in _reconnectDelays
        /// schedules another try, until the list runs out.
        /// </summary>
        private void TimerCallback_TryConnecting()
        {
            _hubConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite); // Stop the timmer

            var connected = false;
            lock (_lock)
            {
                try
                {
                    var urlBuilder = new UriBuilder(Properties.Settings.Default.MessagingHubUrl + "/UserMessagingHub");

                    // The query string carries session values from LoginResult plus a signature
                    // from CryptoUtils, so LoginResult must be set.
                    urlBuilder.Query = UserMessagingHubParameters.GenerateQueryString(LoginResult, CryptoUtils.GenerateSignalRAuthenticationSignature);

                    // WithAutomaticReconnect gets the same 55 delays, so the client retries on its
                    // own before Closed is raised.
                    _connection = new Microsoft.AspNetCore.SignalR.Client.HubConnectionBuilder()
                        .WithUrl(urlBuilder.Uri)
                        .WithAutomaticReconnect(_reconnectDelays.ToArray())
                        .Build();

                    _connection.Reconnecting += e =>
                    {
                        Logger.Debug("Reconnecting SignalR.");
                        return Task.CompletedTask;
                    };
                    _connection.Reconnected += arg =>
                    {
                        Logger.Debug("Reconnected SignalR.");
                        return Task.CompletedTask;
                    };
                    // Closed is raised once the automatic reconnects are used up. The timer then
                    // tries a fresh connection after a random share of the next delay; for a next
                    // delay of 5 s, that is anywhere from 0 to 5 s.
                    _connection.Closed += arg =>
                    {
                        Logger.Debug("SignalR connection was closed.");
                        // Start the reconnect timer
                        _hubConnectionDueTime = _hubConnectionDueTime.Next;
                        Random rnd = new Random();
                        _hubConnectionTimer.Change((int)(rnd.NextDouble() * _hubConnectionDueTime.Value.TotalMilliseconds), Timeout.Infinite);
                        return Task.CompletedTask;
                    };

                    // Wait returns false after 30 s and the attempt counts as failed; exceptions
                    // from building or starting end in the catch.
                    connected = _connection.StartAsync().Wait(TimeSpan.FromSeconds(30));
                }
                catch
                {
                    // SignalR connection attempt has failed. We will reattempt it very soon.
                }
            }

            // Handlers are attached outside the lock, after the connection has started.
            if (connected)
            {
                _hubConnectionDueTime = _reconnectDelays.First;

                AttachSignalREventsAndMessages();

                Logger.Debug("Started the SignalR connection.");
            }
            else
            {
                // Start the reconnect timer
                _hubConnectionDueTime = _hubConnectionDueTime.Next;
                // The node after the last one is null, and that ends the retries.
                if (_hubConnectionDueTime != null)
                {
                    // One-shot: a period of -1 ms turns off repeats, and the callback also stops
                    // the timer on entry.
                    _hubConnectionTimer.Change(_hubConnectionDueTime.Value, TimeSpan.FromMilliseconds(-1));

                    Logger.Debug($"Unable to start the SignalR connection, so will try again later.");
                }
                else
                {
                    Logger.Info($"No longer trying to start the SignalR connection.");
                }
            }
        }

        /// <summary>
        /// Returns (true, null) for an unknown message name, so the caller can fall back to its own
        /// default. Otherwise it returns (false, the handler's response), and that response may
        /// itself be null.
        /// </summary>
        public Tuple<bool, BackgroundMessageResponse> HandleMessage(string bhoId, string name, string data)
        {
            BackgroundMessageResponse response = null;
            var returnDefault = false;

            if (Handlers.TryGetValue(name, out var handler))
            {
                response = handler(bhoId, data);
            }
            else
            {
                returnDefault = true;
            }

            return new Tuple<bool, BackgroundMessageResponse>(returnDefault, response);
        }

        /// <summary>
        /// Exchanges the session ids set by AuthenticatePlugin for a full LoginResult and marks the
        /// login as a credentials login, then finishes through FinaliseLogin. The person key key
        /// sent in PersonKeyReady is saved before LoginResult is replaced and set again on the new
        /// one.
        /// </summary>
        public async Task LogInViaVaultSession()
        {
            Logger.Info("Attempting to initialise from a manual login.");

            var accountRequest = new RequestMessageBaseParametersV3
            {
                SessionIdentifier = LoginResult.SessionIdentifier,
                UserSessionId = LoginResult.UserSessionId,
                SystemUserIdentifier = LoginResult.SystemUserIdentifier,
                UseHMAC = true
            };

            var personKeyEncryptionKey = LoginResult.ClearPersonKeyKey;

            var activeDirectoryResponse = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<AuthenticationResult>>("/api/v3/account/GetLoginResultFromSession", accountRequest);

            if (activeDirectoryResponse == null)
            {
                Logger.Error($"No response to work with when attempting to initialise from a manual login.");
                return;
            }

            if (activeDirectoryResponse.Successful)
            {
                IsCredentialsLogin = true;
                LoginResult = activeDirectoryResponse.Payload;
                LoginResult.ClearPersonKeyKey = personKeyEncryptionKey;

                if (await FinaliseLogin().ConfigureAwait(false))
                {
                    Logger.Info("Manual login succeeded.");
                }
                else
                {
                    Logger.Info("Manual login failed.");
                }
            }
            else
            {
                Logger.Info("Unable to initialise from a manual login.");

                if (activeDirectoryResponse.Comments != null)
                {
                    foreach (var comment in activeDirectoryResponse.Comments)
                    {
                        Logger.Info(comment);
                    }
                }
            }
        }

        /// <summary>
        /// True when the login's AccountServices contains 100.
        /// </summary>
        public bool IsIndividualUser => LoginResult != null && LoginResult.AccountServices != null && LoginResult.AccountServices.Any(o => o == 100);

        public void OpenInNewTab(string bhoId, bool foreground, string url)
        {
            NotifyAction?.Invoke("OpenUrlInTab", new OpenUrlInTabArgument(bhoId, foreground, url));
        }

        public void ConnectToDesktopAgent()
        {
            ConnectToDesktopAgent(null);
        }

        /// <summary>
        /// Fire-and-forget. On a background task it tries all 100 loopback ports in parallel,
        /// giving each connection 10 s to start. The first to start cancels the shared token, which
        /// ends the outer wait and stops tasks that have not begun. That connection becomes
        /// DesktopAgentHubConnection and then whenConnected runs. An attempt that throws disposes
        /// its connection.
        /// </summary>
        public void ConnectToDesktopAgent(Action whenConnected)
        {
            Task.Factory.StartNew(() =>
            {
                var tasks = new List<Task>();

                using (var tokenSource = new CancellationTokenSource())
                {
                    for (int port = DesktopAgentConnectionStartPort; port < (DesktopAgentConnectionStartPort + DesktopAgentConnectionTryPorts); port++)
                    {
                        var task = Task.Factory.StartNew((parameter) =>
                        {
                            var p = (int)parameter;
                            var connection = new Microsoft.AspNetCore.SignalR.Client.HubConnectionBuilder().WithUrl($"http://127.0.0.1:{p}/signalr").Build();
                            var hubProxy = connection;

                            try
                            {
                                if (connection.StartAsync().Wait(TimeSpan.FromSeconds(10)))
                                {
                                    tokenSource.Cancel();

                                    DesktopAgentHubConnection = connection;
                                    DesktopAgentHubProxy = hubProxy;
                                    // A closed connection clears both properties through
                                    // DisconnectFromDesktopAgent(Exception).
                                    DesktopAgentHubConnection.Closed += DisconnectFromDesktopAgent;

                                    Logger.Trace($"Connected to the desktop agent.");

                                    whenConnected?.Invoke();
                                }
                            }
                            catch
                            {
                                connection.DisposeAsync();
                            }
                        }, port, tokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

                        tasks.Add(task);
                    }

                    Task.WaitAll(tasks.ToArray(), tokenSource.Token);
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Unhooks Closed first, then starts disposal without waiting and clears both properties.
        /// With no connection it does nothing.
        /// </summary>
        public void DisconnectFromDesktopAgent()
        {
            if (DesktopAgentHubConnection != null)
            {
                DesktopAgentHubConnection.Closed -= DisconnectFromDesktopAgent;
                DesktopAgentHubConnection.DisposeAsync();
                DesktopAgentHubProxy = null;
                DesktopAgentHubConnection = null;

                Logger.Trace($"Disconnected from the desktop agent.");
            }
        }

        /// <summary>
        /// Closed-handler form, matching the Func&lt;Exception, Task&gt; shape the connection's
        /// Closed event takes.
        /// </summary>
        private Task DisconnectFromDesktopAgent(Exception error)
        {
            DisconnectFromDesktopAgent();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Makes the desktop agent follow this login. An existing connection is sent Logout, waited
        /// on and dropped. Then a new connection is made, and once it is up it is sent
        /// LoginFromWebAppSession with the current LoginResult.
        /// </summary>
        public void LogInDesktopAgent()
        {
            if (DesktopAgentHubProxy != null)
            {
                Logger.Debug("Ensuring the desktop agent is logged out.");

                DesktopAgentHubProxy.InvokeAsync("Logout").Wait();
                DisconnectFromDesktopAgent(); // before the connection's Closed, which this client raises later, on another thread
            }

            ConnectToDesktopAgent(() =>
            {
                DesktopAgentHubProxy.InvokeAsync("LoginFromWebAppSession", LoginResult)
                    .ContinueWith(t => Logger.Debug("Asked the desktop agent to log in."));
            });
        }

        /// <summary>
        /// Asks a connected agent to log out without waiting; the connection itself is kept.
        /// </summary>
        public void LogOutDesktopAgent()
        {
            if (DesktopAgentHubProxy != null)
            {
                DesktopAgentHubProxy.InvokeAsync("Logout").ContinueWith(t => Logger.Debug("Asked the desktop agent to log out."));
            }
        }

        /// <summary>
        /// Reads the connector URL saved by SaveAdcUrlToStorage. Returns null when the file or key
        /// is missing, and deletes a file that does not parse as a JSON object of strings.
        /// </summary>
        public string LoadAdcUrlFromStorage()
        {
            string adcUrl = null;

            try
            {
                string lapPath = Path.Combine(Win32Helper.GetLocalLowFolderPath(), CalmeMexDirectory, LocalStorageFilename);
                if (File.Exists(lapPath))
                {
                    string json = File.ReadAllText(lapPath);
                    try
                    {
                        JsonConvert.DeserializeObject<Dictionary<string, string>>(json).TryGetValue("LocalActiveDirectoryConnectorUrl", out adcUrl);
                    }
                    catch
                    {
                        File.Delete(lapPath);

                        Logger.Warn($"Unable to read and parse the local storage file, so it was deleted.");
                    }
                }
            }
            catch
            {
                Logger.Warn($"Unable to load from the local storage file.");
            }

            return adcUrl;
        }

        /// <summary>
        /// Creates the folder if needed and overwrites the file; errors only log a warning.
        /// </summary>
        public void SaveAdcUrlToStorage(string adcUrl)
        {
            try
            {
                string directoryPath = Path.Combine(Win32Helper.GetLocalLowFolderPath(), CalmeMexDirectory);
                string lapPath = Path.Combine(directoryPath, LocalStorageFilename);

                Directory.CreateDirectory(directoryPath);

                var storageData = new Dictionary<string, string>();
                storageData.Add("LocalActiveDirectoryConnectorUrl", adcUrl);

                File.WriteAllText(lapPath, JsonConvert.SerializeObject(storageData));
            }
            catch
            {
                Logger.Warn($"Unable to save to the local storage file.");
            }
        }

        /// <summary>
        /// Tries LogIn once. On success in local cache mode, OnlineLoginTimer starts at the
        /// 5-minute online test interval; in normal mode the vault may open at startup, depending
        /// on settings. When SSO needs a second factor, the login page opens in the foreground.
        /// Otherwise the user is left to log in manually while a background loop retries
        /// FetchWhitelabel after 5 s, 30 s and 1 min.
        /// </summary>
        public async Task AttemptAutomaticLogin(bool allowOpeningVault)
        {
            Logger.Info("Attempting an automatic login.");

            if (await LogIn().ConfigureAwait(false))
            {
                Logger.Info("Automatic login succeeded.");

                if (RunningInLocalCacheMode)
                {
                    var onlineTestInterval = TimeSpan.FromMinutes(OnlineTestIntervalMinutes);
                    OnlineLoginTimer?.Change(onlineTestInterval, onlineTestInterval);
                }
                else if (allowOpeningVault && Settings.OpenVaultOnStartup == 1)
                {
                    OpenUrlAction?.Invoke($"{WhitelabelWebAppUrl}/Login", Settings.VaultForeground == 1);
                }

                NotifyAction?.Invoke("RefreshBookmarks", new RefreshBookmarksArgument());
            }
            else if (LoginResult != null && LoginResult.SingleSignOnSecondFactorRequired)
            {
                Logger.Info("Automatic login succeeded, but a second factor is required.");

                OpenUrlAction?.Invoke($"{WhitelabelWebAppUrl}/Login", true);
            }
            else
            {
                Logger.Info("Leaving to a manual login.");

                // A stack pops in reverse push order, so the waits come out as 5 s, 30 s, then 1
                // min.
                var delays = new Stack<TimeSpan>();
                delays.Push(TimeSpan.FromMinutes(1));
                delays.Push(TimeSpan.FromSeconds(30));
                delays.Push(TimeSpan.FromSeconds(5));

                Task.Run(async () =>
                {
                    // The loop stops once Guid is known or all three waits are used;
                    // FetchWhitelabel sets Guid when the current user can be read.
                    while (string.IsNullOrEmpty(Guid))
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(Guid) || delays.Count == 0) { break; }

                            var delay = delays.Pop();

                            Logger.Trace($"Will retry fetching Whitelabel in {delay.TotalSeconds} seconds.");

                            Task.Delay(delay).Wait();

                            await FetchWhitelabel();
                        }
                        catch (Exception e)
                        {
                            Logger.Error(e, "Error fetching whitelabel.");
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns true at once when already logged in. Otherwise it fetches the whitelabel, which
        /// may find the API online. Online, it logs in via SAML SSO and saves the connector URL it
        /// gets back; offline, it logs in against the saved connector URL in local cache mode. A
        /// successful LoginResult goes through FinaliseLogin(true), and a failed one resets both
        /// clients to WebAppUrl.
        /// </summary>
        public async Task<bool> LogIn(bool knownToBeOnline = false, string whitelabel = null)
        {
            if (LoggedIn) { return true; }

            Logger.Trace($"Attempting to log in automatically.");

            CalmeMexApiOnline = knownToBeOnline;
            var activeDirectory = new Authentication(_apiClient2, new ProtectedModeLogger(typeof(Authentication)));

            await FetchWhitelabel(whitelabel);

            if (CalmeMexApiOnline)
            {
                var parameters = new AdLoginParameters
                {
                    CalmeMexUsername = Upn,
                    UserGuid = Guid
                };

                var result = await activeDirectory.LogInViaSamlSso(parameters).ConfigureAwait(false);

                LoginResult = result.Item1;
                AdcUri = result.Item2;
                // Saved so a later offline start can find the connector through
                // LoadAdcUrlFromStorage.
                SaveAdcUrlToStorage(result.Item2.ToString());
            }
            else // LOCAL CACHE MODE
            {
                if (Uri.TryCreate(LoadAdcUrlFromStorage(), UriKind.Absolute, out var localAdcUri))
                {
                    AdcUri = localAdcUri;

                    // Logs in through a separate client for the connector; the shared clients
                    // switch over only after the login succeeds.
                    LoginResult = await activeDirectory.LogInViaLocalCache(new ApiClient2(localAdcUri, true)).ConfigureAwait(false);

                    if (LoginResult != null && LoginResult.Successful)
                    {
                        _apiClient.SetUri(localAdcUri, true);
                        _apiClient2.SetUri(localAdcUri, true);
                        RunningInLocalCacheMode = true;

                        Logger.Debug($"Running in local cache mode with an ADC at {localAdcUri}.");
                    }
                }
                else
                {
                    Logger.Debug($"Unable to run in local cache mode because the ADC URL is unknown.");
                }

            }

            var loginSuccess = LoginResult != null && LoginResult.Successful;

            if (loginSuccess)
            {
                loginSuccess = await FinaliseLogin(true).ConfigureAwait(false);
            }
            else
            {
                RunningInLocalCacheMode = false;
                var webAppUri = new Uri(WebAppUrl, UriKind.Absolute);
                _apiClient.SetUri(webAppUri);
                _apiClient2.SetUri(webAppUri);

                Logger.Trace($"Unable to log in automatically.");
            }

            return loginSuccess;
        }

        public async Task FetchWhitelabel(string whitelabel = null)
        {
            if (string.IsNullOrWhiteSpace(Guid))
            {
                try
                {
                    using (UserPrincipal userPrincipal = UserPrincipal.Current)
                    {
                        if (userPrincipal.Guid.HasValue)
                        {
                            Guid = userPrincipal.Guid.Value.ToString();
                            Upn = userPrincipal.UserPrincipalName;
                            Logger.Debug($"Discovered the user's UPN is {Upn}.");
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Warn($"Unable to discover the user's UPN and GUID.");
                    Logger.Trace(e, $"UPN and GUID fetching failed");
                }
            }

            if (!CalmeMexApiOnline && !string.IsNullOrWhiteSpace(Upn) && !string.IsNullOrWhiteSpace(Guid))
            {
                var activeDirectoryRequest = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<AdDirectoryModel>>("/api/v3/SystemUser/GetUserAgentFromExternalIdentifier", new RequestMessageBaseParametersV3T<string> { Payload = Guid, UseHMAC = false }).ConfigureAwait(false);

                whitelabel = activeDirectoryRequest?.Payload?.AccountWhitelabelDomain;
                CalmeMexApiOnline = activeDirectoryRequest != null && activeDirectoryRequest.Successful;

                Logger.Debug($"CalmeMex API appears to be {(CalmeMexApiOnline ? "" : "un")}reachable.");
            }

            if (!string.IsNullOrWhiteSpace(whitelabel))
            {
                WhitelabelWebAppUrl = $"{WebAppScheme}://{whitelabel}";
                Logger.Debug($"Whitelabel domain found, now using {WhitelabelWebAppUrl}.");
            }
        }

        /// <summary>
        /// Completes any login once LoginResult is set. The whitelabel URL comes from a pending
        /// vault authentication domain, or else from the account domain on SSO logins. Loading then
        /// runs in this order: site exceptions, listing rules, party settings (which use the
        /// rules), the whitelabel model, password policies (which use the site exceptions and are
        /// skipped in local cache mode), and bookmarks. Normal mode schedules SignalR. Tabs are
        /// told of the login, and the desktop agent is connected for SSO or logged in for manual
        /// logins.
        /// </summary>
        public async Task<bool> FinaliseLogin(bool finalisedViaSSO = false)
        {
            Logger.Debug("Attempting to finalise a login.");

            // Set before loading, so handlers see the user as logged in while the data below is
            // still arriving.
            LoggedIn = true;

            var accountWhiteLabelDomain = $"{WebAppScheme}://{LoginResult.AccountWhitelabelDomain}";

            if (!String.IsNullOrWhiteSpace(VaultAuthenticationDomain))
            {
                WhitelabelWebAppUrl = $"{WebAppScheme}://{VaultAuthenticationDomain}";
                VaultAuthenticationDomain = null;
                Logger.Debug($"Whitelabel set from vault authentication domain, now using {WhitelabelWebAppUrl}.");
            }
            else if (string.IsNullOrWhiteSpace(LoginResult.AccountWhitelabelDomain))
            {
                Logger.Debug($"No whitelabel domain to adopt, so still using {WhitelabelWebAppUrl}.");
            }
            else if (finalisedViaSSO && WhitelabelWebAppUrl != accountWhiteLabelDomain)
            {
                WhitelabelWebAppUrl = accountWhiteLabelDomain;
                Logger.Debug($"Whitelabel domain adopted, now using {WhitelabelWebAppUrl}.");
            }

            byte[] privatePersonKeyEncryptionKey;
            byte[] encryptedPrivateKey;
            string organisationPublicKey;

            try
            {
                privatePersonKeyEncryptionKey = !string.IsNullOrWhiteSpace(LoginResult.ClearPersonKeyKey) ? Convert.FromBase64String(LoginResult.ClearPersonKeyKey) : null;
                encryptedPrivateKey = LoginResult.User.EncryptedPrivateKey != null ? Convert.FromBase64String(LoginResult.User.EncryptedPrivateKey) : null;
                // All three conversions share one try, so a bad or missing Base64 value in any of
                // them aborts the login and drops LoggedIn again.
                organisationPublicKey = Encoding.UTF8.GetString(Convert.FromBase64String(LoginResult.OrganisationPublicRsaKey));
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error in converting the clear person key key or encrypted private key.");
                LoggedIn = false;
                return false;
            }

            Logger.Debug($"Fetching site exceptions.");
            await SiteExceptions.Initialise();
            // Tabs are told to refresh as soon as site exceptions are in, before the bookmarks
            // finish loading.
            NotifyAction?.Invoke("RefreshBookmarks", new RefreshBookmarksArgument());
            Logger.Debug($"Fetched site exceptions.");

            Logger.Debug($"Fetching domain account listing rules.");
            await DomainAccountListingRules.Initialise(LoginResult);
            Logger.Debug($"Fetched domain account listing rules.");

            Logger.Debug($"Fetching account and party settings.");
            await Settings.RequestPartySettings(LoginResult, DomainAccountListingRules);
            Logger.Debug($"Fetched account and party settings.");

            var accountWhiteLabelModelResponse = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3T<AccountWhitelabelRequestModel>, ApiBaseResponse<AccountWhiteLabelModel>>("/api/v3/account/FetchAccountFromCode", new RequestMessageBaseParametersV3T<AccountWhitelabelRequestModel>
            {
                Payload = new AccountWhitelabelRequestModel
                {
                    ShortCode = LoginResult.ShortCode,
                    ServiceId = 102
                },
                UseHMAC = false
            });

            // Whitelabel keeps its previous value when the lookup fails.
            if (accountWhiteLabelModelResponse != null && accountWhiteLabelModelResponse.Payload != null)
            {
                Whitelabel = accountWhiteLabelModelResponse.Payload;
            }

            if (!RunningInLocalCacheMode)
            {
                Logger.Debug($"Fetching password policies.");
                await PasswordPolicyCollection.RequestData(LoginResult, SiteExceptions);
                Logger.Debug($"Fetched password policies.");
            }

            Logger.Debug($"Fetching and decrypting bookmarks/apps.");

            await AllBookmarks.Initialise(new IdentificationBundle(LoginResult.User.AccountId, encryptedPrivateKey, LoginResult.EncryptionVersion, LoginResult.OrganisationPartyId, organisationPublicKey, LoginResult.OrganisationPrivateRsaKey, LoginResult.User.PartyId, LoginResult.UserName, LoginResult.SessionIdentifier, LoginResult.SystemUserIdentifier, LoginResult.UserSessionId), privatePersonKeyEncryptionKey);

            Logger.Debug($"Fetched and decrypted bookmarks/apps.");

            // Subscribed on each FinaliseLogin and unsubscribed by LogOut, so one login holds one
            // subscription.
            AllBookmarks.CollectionChanged += HandleBookmarksCollectionChanged;

            if (RunningInLocalCacheMode)
            {
                Logger.Debug($"Setting up in local cache mode.");
            }
            else
            {
                Logger.Debug($"Setting up in normal mode.");

                if (String.IsNullOrEmpty(LoginResult.UserName))
                {
                    LoginResult.UserName = LoginResult.User.Email;
                }

                // Starts the first hub connection attempt immediately. Without a user session id,
                // SignalR is not attempted.
                _hubConnectionDueTime = _reconnectDelays.First;
                if (LoginResult.UserSessionId != null)
                {
                    _hubConnectionTimer.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(-1));
                }
                else
                {
                    Logger.Info("The user session ID was not fetched, so will not attempt to start SignalR.");
                }
            }

            if (AllBookmarks.Ready)
            {
                var bookmarksCount = Bookmarks.Count();
                Logger.Debug($"Fetched {bookmarksCount} bookmark{(bookmarksCount == 1 ? string.Empty : "s")}/app{(bookmarksCount == 1 ? string.Empty : "s")}.");
            }
            else
            {
                Logger.Info($"Failed to fetch bookmarks/apps.");
            }

            if (LoggedIn)
            {
                NotifyAction?.Invoke("LoggedIn", new LoggedInArgument(LoggedIn));

                if (finalisedViaSSO)
                {
                    ConnectToDesktopAgent();
                }
                else
                {
                    LogInDesktopAgent();
                }
            }

            return LoggedIn;
        }

        /// <summary>
        /// Any change to AllBookmarks asks tabs to refresh.
        /// </summary>
        private void HandleBookmarksCollectionChanged(object s, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
            NotifyAction?.Invoke("RefreshBookmarks", new RefreshBookmarksArgument());

        /// <summary>
        /// Runs after each successful connect. It drops the old subscriptions and binds the update
        /// events to the new connection. It then registers the server pushes that end the session
        /// or update settings, listing rules and password policies in place.
        /// </summary>
        private void AttachSignalREventsAndMessages()
        {
            _connectionHandlers.ForEach(o => o.Dispose());
            _connectionHandlers.Clear();

            _updateEvents.SetProxy(_connection);

            // A terminated session logs out here, whatever the reason string says.
            _connectionHandlers.Add(_connection.On<string>("NotifyUserSessionTerminated", (reason) => LogOut()));

            _connectionHandlers.Add(_connection.On<List<AccountSettingModel>>("NotifyAccountSettingsUpdated", settings => Settings.UpdateAccountSettings(settings)));

            _connectionHandlers.Add(_connection.On<DomainAccountListingRuleModel>("NotifyDomainAccountListingRuleUpdated", rule => DomainAccountListingRules.Update(rule)));
            _connectionHandlers.Add(_connection.On<int>("NotifyDomainAccountListingRuleDeleted", ruleId => DomainAccountListingRules.RemoveAll(o => o.DomainAccountListingRuleId == ruleId)));

            _connectionHandlers.Add(_connection.On("NotifyAccountSettingProfileUpdated", () => Settings.RequestUserAccountSettingTypeAreas(LoginResult)));

            _connectionHandlers.Add(_connection.On<PasswordPolicyModel>("NotifyPasswordPolicyUpdated", passwordPolicy => PasswordPolicyCollection.Update(passwordPolicy)));
            _connectionHandlers.Add(_connection.On<int>("NotifyPasswordPolicyDeleted", passwordPolicyId => PasswordPolicyCollection.Delete(passwordPolicyId)));
        }

        /// <summary>
        /// Asks the server whether the session is still valid; with no answer the session is kept.
        /// A rejected credentials login logs out the desktop agent and then this client. A rejected
        /// SSO login logs out and then tries an automatic login again without opening the vault.
        /// </summary>
        private async Task CheckSession()
        {
            var request = new RequestMessageBaseParametersV3
            {
                SessionIdentifier = LoginResult.SessionIdentifier,
                SystemUserIdentifier = LoginResult.SystemUserIdentifier,
                UserSessionId = LoginResult.UserSessionId
            };

            var response =
                await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<SystemUserIdentityModel>>(
                        "/api/v3/SystemUser/GetLoggedInSystemUserIdentity", request)
                    .ConfigureAwait(false);

            if (response == null)
            {
                Logger.Warn($"Unable to check the session.");
                return;
            }

            if (response.Successful)
            {
                Logger.Trace($"The session is still current.");
            }
            else
            {
                if (IsCredentialsLogin)
                {
                    LogOutDesktopAgent();
                    LogOut();
                }
                else
                {
                    LogOut();
                    await AttemptAutomaticLogin(false).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Stops the hub timer first, outside the lock, so no new connection attempt starts. Under
        /// the lock, and only when logged in, it stops the hub connection in the background and
        /// clears every per-session collection, the login state and LoginResult. It also points
        /// both clients back at WebAppUrl, drops the desktop agent link and tells tabs. Called
        /// while logged out, it only stops the timer.
        /// </summary>
        public void LogOut()
        {
            _hubConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);

            lock (_lock)
            {
                if (LoggedIn)
                {
                    Logger.Trace($"Logging out.");

                    // Not awaited, so _connection becomes null some time after LogOut returns.
                    Task.Run(async () =>
                    {
                        await _connection.StopAsync().ConfigureAwait(false);
                        _connection = null;
                    }).ConfigureAwait(false);

                    // Unsubscribed before Clear, so any change event raised by clearing does not
                    // reach HandleBookmarksCollectionChanged.
                    AllBookmarks.CollectionChanged -= HandleBookmarksCollectionChanged;
                    AllBookmarks.Clear();
                    BookmarksToExecute.Clear();
                    BookmarksToRegisterForExecution.Clear();
                    BookmarksToValidate.Clear();
                    BookmarksWaitingForPasswordCapture.Clear();
                    BookmarkExecutionsToValidate.Clear();
                    ProcessedShadowITAlerts.Clear();
                    BookmarkUpdateStash.Clear();
                    SkipAutoSubmitList.Clear();
                    DomainAccountListingRules.Clear();
                    ExecutingScripts.Clear();
                    IsCredentialsLogin = false;
                    DomainIndexedLoggedInBookmarks.Clear();
                    PasswordPolicyCollection.Policies.Clear();
                    SiteExceptions.Clear();
                    LoggedIn = false;
                    LoginResult = null;
                    RunningInLocalCacheMode = false;

                    var webAppUri = new Uri(WebAppUrl, UriKind.Absolute);
                    _apiClient.SetUri(webAppUri);
                    _apiClient2.SetUri(webAppUri);

                    DisconnectFromDesktopAgent();
                    NotifyAction?.Invoke("LoggedOut", new LoggedOutArgument());
                    Logger.Info($"Logged out.");
                }
            }
        }

        /// <summary>
        /// Replaces Blacklist with regular expressions read from the blacklist file, one per line.
        /// After trimming, blank lines and lines starting with ; or // are skipped. A line that is
        /// not a valid pattern is logged with its 1-based line number and skipped. A missing or
        /// unreadable file leaves the list empty.
        /// </summary>
        public void LoadBlacklist()
        {
            Blacklist = new List<Regex>();

            try
            {
                var blacklistPath = Path.Combine(Win32Helper.GetLocalLowFolderPath(), CalmeMexDirectory, BlacklistFilename);
                if (File.Exists(blacklistPath))
                {
                    string line = null;
                    int lineNumber = 0;

                    using (var fileStream = File.OpenRead(blacklistPath))
                    using (var streamReader = new StreamReader(fileStream, true))
                    {
                        while ((line = streamReader.ReadLine()) != null)
                        {
                            lineNumber++;

                            try
                            {
                                line = line.Trim();
                                if (String.IsNullOrEmpty(line) || line.StartsWith(";") || line.StartsWith("//"))
                                {
                                    continue;
                                }

                                Blacklist.Add(new Regex(line));
                            }
                            catch
                            {
                                Logger.Warn($"Malformed blacklist entry on line {lineNumber}: {line}.");
                            }
                        }
                    }
                }
            }
            catch
            {
                // Nothing to do.
            }
        }

        /// <summary>
        /// Unsigned fetch of the permitted BHO domain string; returns null when there is no answer.
        /// </summary>
        private async Task<string> GetPermittedBHODomainsAsync()
        {
            var apiResponse = await _apiClient2.FetchAsync<RequestMessageBaseParameters, ApiBaseResponse<string>>("/api/v3/Service/GetPermittedBHODomains", new RequestMessageBaseParameters());

            Logger.Debug($"The permitted domains are: {apiResponse?.Payload}");
            return apiResponse?.Payload;
        }

        /// <summary>
        /// Starts disposal of the desktop agent connection and the hub connection without waiting,
        /// and disposes the timer. The hub message subscriptions are disposed once the hub
        /// connection's disposal completes.
        /// </summary>
        public void Dispose()
        {
            DesktopAgentHubConnection?.DisposeAsync();
            _hubConnectionTimer.Dispose();

            _connection?.DisposeAsync().AsTask().ContinueWith(t => {
                _connectionHandlers.ForEach(o => o.Dispose());
            });
        }
    }
}
