/*
 * Keeps one user's bookmarks, application templates and group credentials in a UserDataCache,
 * loading it from the remote provider or from a JSON file on disk and writing it back after
 * changes. LoadUserDataAsync replaces the whole cache: it tries the server first and falls back to
 * the disk file named after the user. SaveBookmarkDataAsync uploads the items flagged IsModified,
 * merges the server's results into the cache and then always rewrites the disk file. Methods that
 * call the remote side need a provider, so callers should check HasProvider first. A static lock,
 * shared by all instances, guards the cache's IsDisabled flag, disk writes after deletes, and
 * bookmark creation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using CalmeMex.Crypto;
using CalmeMex.Desktop.Service.BusinessObjects;
using CalmeMex.Desktop.Service.Helpers;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Desktop.Service.ServiceProvider;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using Newtonsoft.Json;

namespace CalmeMex.Desktop.Service
{
    public class BookmarkService
    {
        /// <summary>
        /// One static logger shared by every instance, named from the declaring type through
        /// reflection.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly BookmarkEncryptionHelper _bookmarkEncryptionHelper;
        /// <summary>
        /// Every remote call goes through this. It stays null when the parameterless-provider
        /// constructor is used or the provider name is not recognised.
        /// </summary>
        private readonly IBookmarkProvider _provider;
        /// <summary>
        /// Starts as an empty context and is replaced by the full constructor or by
        /// LoadUserDataAsync; CacheFilename reads its user name.
        /// </summary>
        private DesktopUserContext _userContext = new DesktopUserContext();
        /// <summary>
        /// Replaced wholesale by LoadUserDataAsync and by disk or server reads, so the list
        /// properties below always read through whichever cache is current.
        /// </summary>
        private UserDataCache _userDataCache;

        /// <summary>
        /// Static, so it serialises these sections across every BookmarkService instance in the
        /// process, not just this one.
        /// </summary>
        private static object _bookmarkEncryptionLockObject = new object();
        private static object _isEncryptedLockObj = new object();

        /// <summary>
        /// Creates only the cache; with no provider, HasProvider is false.
        /// </summary>
        public BookmarkService(bool readOnlyIfOffline)
        {
            _userDataCache = new UserDataCache(readOnlyIfOffline);
        }

        /// <summary>
        /// Chains to the other constructor to create the cache first, then stores the context and
        /// builds the encryption helper and the provider.
        /// </summary>
        public BookmarkService(DesktopUserContext userContext, string providerTypeName, bool readOnlyIfOffline)
            : this(readOnlyIfOffline)
        {
            log.Debug(string.Format("In BookmarkService ctr.  Web Connectivity? {0}",
                userContext.LoginResult.HasWebConnectivity));
            _userContext = userContext;
            _bookmarkEncryptionHelper = new BookmarkEncryptionHelper(userContext.PassPhraseText,
                userContext.PartySaltByteArray, userContext.PersonAesKeyBase64);
            // Maps the exact type name to a provider; any other string, including a different
            // casing, leaves _provider null.
            switch (providerTypeName)
            {
                case "LiveBookmarkProvider":
                    _provider = new LiveBookmarkProvider();
                    break;
                case "UAT_TestBookmarkProvider":
                    _provider = new UAT_TestBookmarkProvider();
                    break;
                case "TestBookmarkProvider":
                    _provider = new TestBookmarkProvider();
                    break;
                default:
                    _provider = null;
                    break;
            }
        }

        public UserDataCache UserDataCache
        {
            get { return _userDataCache; }
        }

        /// <summary>
        /// Setters replace the list on the current cache; a list obtained before a reload still
        /// points into the old cache.
        /// </summary>
        public BindingList<DesktopBookmark> AllBookmarks
        {
            get { return _userDataCache.AllBookmarks; }
            set { _userDataCache.AllBookmarks = value; }
        }

        public List<DesktopWorkgroup> AllGroups
        {
            get { return _userDataCache.AllGroups; }
            set { _userDataCache.AllGroups = value; }
        }

        public BindingList<GroupCredential> AllGroupedCredentials
        {
            get { return _userDataCache.AllGroupCredentials; }
            set { _userDataCache.AllGroupCredentials = value; }
        }

        public BindingList<DesktopApplicationTemplate> AllTemplates
        {
            get { return _userDataCache.AllTemplates; }
            set { _userDataCache.AllTemplates = value; }
        }

        /// <summary>
        /// The disk cache file name is the login user name plus ".dtc", e.g. "jsmith" gives
        /// "jsmith.dtc".
        /// </summary>
        private string CacheFilename
        {
            get { return string.Format("{0}.dtc", _userContext.LoginResult.UserName); }
        }

        private string CacheBackupFilename
        {
            get { return CacheFilename + ".bak"; }
        }

        /// <summary>
        /// True only when the full constructor matched one of the three provider names.
        /// </summary>
        public bool HasProvider
        {
            get { return _provider != null; }
        }

        /// <summary>
        /// Changes only the in-memory list; nothing is flagged IsModified or persisted, so
        /// SaveBookmarkDataAsync will not upload this bookmark unless its flag is set elsewhere.
        /// </summary>
        public void AddBookmark(DesktopBookmark bookmark)
        {
            _userDataCache.AllBookmarks.Add(bookmark);
        }

        public void RemoveBookmark(DesktopBookmark bookmark)
        {
            _userDataCache.AllBookmarks.Remove(bookmark);
        }

        /// <summary>
        /// Sends the whole credential list and replaces the cached list with what the server
        /// returns; this does not write the disk cache. Any exception is logged and turned into a
        /// failed ApiBaseResponse rather than thrown.
        /// </summary>
        public async Task<ApiBaseResponse> SaveGroupCredentialsAsync()
        {
            try
            {
                log.Debug("Saving group credentials");
                GroupCredentialResponse response =
                    await _provider.CreateUpdateGroupedCredentialsAsync(_userContext, _userDataCache.AllGroupCredentials)
                        .ConfigureAwait(true);
                // The returned list replaces the local one whatever response.Successful says; the
                // flag is only logged and handed back to the caller.
                _userDataCache.AllGroupCredentials = new BindingList<GroupCredential>(response.GroupCredentials);
                log.Debug(string.Format("Group credential save success: {0}  Result: {1}", response.Successful,
                    response.Result));
                return response;
            }
            catch (Exception ex)
            {
                log.Error("Exception in save group credentials", ex);
                return new ApiBaseResponse(ex);
            }
        }

        /// <summary>
        /// Same flow as the save: the server's remaining credential list becomes the cached list,
        /// and exceptions become a failed response.
        /// </summary>
        public async Task<ApiBaseResponse> DeleteGroupCredentialsAsync(IList<GroupCredential> groupCredentialsToDelete)
        {
            try
            {
                log.Debug(string.Format("Deleteing {0} group credentials", groupCredentialsToDelete.Count));
                GroupCredentialResponse response =
                    await _provider.DeleteGroupedCredentialsAsync(_userContext, groupCredentialsToDelete)
                        .ConfigureAwait(true);
                _userDataCache.AllGroupCredentials = new BindingList<GroupCredential>(response.GroupCredentials);
                log.Debug(string.Format("Group credential delete success: {0}  Result: {1}", response.Successful,
                    response.Result));
                return response;
            }
            catch (Exception ex)
            {
                log.Error("Exception in save group credentials", ex);
                return new ApiBaseResponse(ex);
            }
        }

        /// <summary>
        /// Uploads modified templates (admins and owners only), then modified bookmarks, and merges
        /// each successful result back into the cache. Failed items keep their IsModified flag, so
        /// a later save sends them again. The finally block writes the cache to disk on every path,
        /// including the early returns and the exception path.
        /// </summary>
        public async Task<ApiBaseResponse> SaveBookmarkDataAsync()
        {
            try
            {
                // The cache is disabled while the upload is in flight and re-enabled right after
                // each provider call returns, or in the catch if one throws.
                lock (_bookmarkEncryptionLockObject) UserDataCache.IsDisabled = true;

                if (_userContext.LoginResult.User.IsAdminOrOwner)
                {
                    List<DesktopApplicationTemplate> templatesToSave =
                        _userDataCache.AllTemplates.Where(p => p.IsModified).ToList();

                    // An empty list is only logged; the provider call below still runs with it.
                    if (!templatesToSave.Any())
                    {
                        log.Error("There are no templates marked as modified to be saved");
                    }

                    ApplicationTemplateResponse response =
                        await _provider.CreateUpdateApplicationTemplatesAsync(_userContext, templatesToSave)
                            .ConfigureAwait(true);

                    // Re-enabled before the results are checked, so the early return below leaves
                    // the cache usable.
                    lock (_bookmarkEncryptionLockObject) UserDataCache.IsDisabled = false;

                    // A failed template call stops the save before any bookmark is sent, but the
                    // finally block still writes the cache.
                    if (!response.Successful)
                    {
                        return response;
                    }

                    foreach (ApplicationTemplateModifyResult tmr in response.ModifyResultTemplates)
                    {
                        if (tmr.Successful)
                        {
                            // Matching uses DesktopApplicationTemplate's Equals; an unmatched
                            // result is treated as a new template and appended.
                            DesktopApplicationTemplate existingTemplate =
                                _userDataCache.AllTemplates.FirstOrDefault(p => p.Equals(tmr.Template));
                            // The flag is cleared on the server's copy before it is appended or
                            // copied in.
                            tmr.Template.IsModified = false;
                            if (existingTemplate == null)
                            {
                                _userDataCache.AllTemplates.Add(tmr.Template);
                            }
                            else
                            {
                                existingTemplate.CopyFrom(tmr.Template);
                            }
                        }
                        else
                        {
                            log.ErrorFormat("Error updating ApplicationTemplate in Webservice: {0}",
                                tmr.Response.Result);
                        }
                    }
                }

                // This runs for every user, after the template step if there was one; only
                // bookmarks flagged IsModified are sent.
                DesktopBookmarkResponse bookmarkResponse =
                    await
                        _provider.CreateUpdateDesktopBookmarksAsync(_userContext,
                            _userDataCache.AllBookmarks.Where(p => p.IsModified).ToList()).ConfigureAwait(true);

                lock (_bookmarkEncryptionLockObject) UserDataCache.IsDisabled = false;

                if (!bookmarkResponse.Successful)
                {
                    return bookmarkResponse;
                }

                foreach (DesktopBookmarkModifyResult bmr in bookmarkResponse.ModifyResultBookmarks)
                {
                    if (bmr.Successful)
                    {
                        DesktopBookmark existingBookmark =
                            _userDataCache.AllBookmarks.FirstOrDefault(p => p.Equals(bmr.Bookmark));
                        bmr.Bookmark.IsModified = false;
                        if (existingBookmark == null)
                        {
                            // A bookmark that is new to the cache gets its own encryption helper
                            // before it joins the list, as bookmarks loaded from server or disk
                            // do.
                            bmr.Bookmark.EncryptionHelper = new BookmarkEncryptionHelper(bmr.Bookmark);
                            _userDataCache.AllBookmarks.Add(bmr.Bookmark);
                            log.Debug(string.Format("Added new bookmark as no cache match for Id {0}",
                                bmr.Bookmark.DataSetInstanceId));
                        }
                        else
                        {
                            existingBookmark.CopyFrom(bmr.Bookmark);
                            // A cached bookmark without a helper is logged and given one, so every
                            // merged bookmark ends up with a helper.
                            if (existingBookmark.EncryptionHelper == null)
                            {
                                log.Error("Cached bookmark does not have encryption helper");
                                existingBookmark.EncryptionHelper = new BookmarkEncryptionHelper(existingBookmark);
                            }
                            // Cleared on the cached object itself after CopyFrom, so the bookmark
                            // is not resent on the next save.
                            existingBookmark.IsModified = false;
                        }
                    }
                    else
                    {
                        log.ErrorFormat("Error updating Desktop Bookmark in Webservice: {0}", bmr.Response.Result);
                    }
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to write data to webservice", ex);
                lock (_bookmarkEncryptionLockObject) UserDataCache.IsDisabled = false;
                // The caller gets a generic failure message; the exception details go only to the
                // log.
                return new ApiBaseResponse(false) {Result = "Unable to save data to the web service."};
            }
            finally
            {
                // This runs even when the method has already returned or caught an exception. An
                // IOException rethrown by the writer escapes from here.
                WriteUserDataCacheToDisk();
            }
            return new ApiBaseResponse(true);
        }

        /// <summary>
        /// Replaces the context and starts from a fresh cache. The server is tried only when the
        /// login both succeeded and reported web connectivity; otherwise the disk cache is read.
        /// The static IsInitialising flag stays set for the whole load and is cleared in the
        /// finally block, even on failure.
        /// </summary>
        public async Task LoadUserDataAsync(DesktopUserContext userContext, bool readOnlyIfOffline)
        {
            try
            {
                NotifyPropertyChangedBase.IsInitialising = true;
                _userContext = userContext;
                _userDataCache = new UserDataCache(readOnlyIfOffline);
                log.DebugFormat("Start Load from web - HasWebConnectivity {0}", _userContext.LoginResult.HasWebConnectivity);
                if (_userContext.LoginResult.HasWebConnectivity && _userContext.LoginResult.Successful)
                {
                    await LoadUserDataFromWebOrCacheAsync(readOnlyIfOffline).ConfigureAwait(false);
                }
                else
                {
                    try
                    {
                        log.Debug("Going to fetch data from local cache");
                        // ReadUserDataCacheFromDisk logs and rethrows; the catch below turns that
                        // into an invalid cache that carries a user message.
                        _userDataCache = ReadUserDataCacheFromDisk();
                    }
                    catch (Exception ex)
                    {
                        _userDataCache.MessageToUser =
                            "Unable to load offline cache.  You cannot use this tool until remote access is re-established.";
                        _userDataCache.ErrorMessage = "Error loading offline cache: " + ex.Message;
                        log.Info(_userDataCache.ErrorMessage);
                        _userDataCache.IsValid = false;
                    }
                }
            }
            finally
            {
                NotifyPropertyChangedBase.IsInitialising = false;
            }
        }

        /// <summary>
        /// Tries the server and treats both a false result and an exception as failure, then falls
        /// back to the disk file. The file is rewritten only when the cache came from the server
        /// and is valid, so data that was itself read from disk is never written back.
        /// </summary>
        private async Task LoadUserDataFromWebOrCacheAsync(bool readOnlyIfOffline)
        {
            bool success = true;
            string errorMessage = string.Empty;

            try
            {
                log.Debug("About to fetch data from server");
                success = await ReadUserDataFromServer(readOnlyIfOffline).ConfigureAwait(true);
                log.DebugFormat("Data fetch from server ok? {0}", success);
            }
            catch (Exception ex)
            {
                success = false;
                // Only an exception leaves a message here; a plain false result gives "Error
                // fetching online data: " with nothing after it.
                errorMessage = ex.Message;
            }

            if (!success)
            {
                try
                {
                    // When no file is found, or identity credentials are missing, this returns the
                    // current cache, possibly partly filled by the server attempt, marked invalid
                    // rather than throwing.
                    _userDataCache = ReadUserDataCacheFromDisk();
                    if (_userDataCache.IsValid)
                    {
                        _userDataCache.MessageToUser =
                            "There was an error fetching your data from the servers.  You are using the data as it was the last time you connected.";
                        _userDataCache.ErrorMessage = "Error fetching online data: " + errorMessage;
                    }
                    log.Info(_userDataCache.ErrorMessage);
                }
                catch (Exception ex)
                {
                    _userDataCache.MessageToUser =
                        "Unable to load offline cache.  You cannot use this tool until remote access is re-established.";
                    _userDataCache.ErrorMessage += ", Error loading offline cache: " + ex.Message;
                    log.Info(_userDataCache.ErrorMessage);
                    _userDataCache.IsValid = false;
                }
            }

            // A fallback read from disk sets IsOfflineCache, so this skips it; an invalid cache is
            // never written either.
            if (!_userDataCache.IsOfflineCache && _userDataCache.IsValid)
            {
                WriteUserDataCacheToDisk();
            }
        }

        /// <summary>
        /// The provider call is outside the try, so its exceptions reach the caller. Only a
        /// successful response removes the bookmark locally and rewrites the disk file, under the
        /// shared lock. A failure is only logged; nothing is returned.
        /// </summary>
        public async Task DeleteBookmarkAsync(DesktopBookmark bookmark)
        {
                DesktopBookmarkResponse response = await _provider.DeleteBookmarkAsync(_userContext, bookmark).ConfigureAwait(true);

            try
            {
                if (response.Successful)
                {
                    lock (_bookmarkEncryptionLockObject)
                    {
                        _userDataCache.AllBookmarks.Remove(bookmark);
                        WriteUserDataCacheToDisk();
                    }
                    log.InfoFormat("Deleted bookmark '{0}' id {1}", bookmark.Title, bookmark.DataSetInstanceId);
                }
                else
                {
                    string msg = string.Format("Error deleting bookmark '{0}' id {1} Msg: '{2}'", bookmark.Title,
                        bookmark.DataSetInstanceId,
                        response.Result);
                    log.Error(msg);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error removing bookmark from user cache '{0}' id {1} Exception: '{2}'",
                    bookmark.Title, bookmark.DataSetInstanceId, ex.Message);
                log.Error(msg);
            }
        }

        /// <summary>
        /// On success, removes the template and every cached bookmark whose ApplicationTemplate
        /// equals it, then writes the disk file. Any exception is logged and returned as a failed
        /// ApplicationTemplateResponse.
        /// </summary>
        public async Task<ApplicationTemplateResponse> DeleteTemplateAsync(DesktopApplicationTemplate template)
        {
            try
            {
                ApplicationTemplateResponse response = await _provider.DeleteTemplateAsync(_userContext, template).ConfigureAwait(true);
                if (response.Successful)
                {
                    // A deferred query: each Contains call below re-runs it against the list as it
                    // stands then.
                    var bookmarksToRemove = _userDataCache.AllBookmarks.Where(p => p.ApplicationTemplate.Equals(template));
                    // Walking backwards keeps RemoveAt from shifting items not yet visited. For
                    // example, [A(t), B(u), C(t)] with t deleted: n=2 removes C, n=1 keeps B, n=0
                    // removes A, leaving [B].
                    for (int n = _userDataCache.AllBookmarks.Count - 1; n >= 0; n--)
                    {
                        if (bookmarksToRemove.Contains(_userDataCache.AllBookmarks[n]))
                        {
                            _userDataCache.AllBookmarks.RemoveAt(n);
                        }
                    }
                    _userDataCache.AllTemplates.Remove(template);
                    lock (_bookmarkEncryptionLockObject)
                    {
                        WriteUserDataCacheToDisk();
                    }
                    log.InfoFormat("Deleted Template '{0}' id {1}", template.ApplicationName, template.DataSetInstanceTemplateId);
                }
                else
                {
                    string msg = string.Format("Error deleting template '{0}' id {1} Msg: '{2}'", template.ApplicationName, template.DataSetInstanceTemplateId,
                        response.Result);
                    log.Error(msg);
                }
                return response;
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error removing template from user cache '{0}' id {1} Exception: '{2}'", template.ApplicationName, template.DataSetInstanceTemplateId,
                    ex.Message);
                log.Error(msg);
                return new ApplicationTemplateResponse(false);
            }
        }

        /// <summary>
        /// Fetches templates, bookmarks and group credentials in parallel and fills the cache
        /// section by section. A section whose response failed returns false, and the sections
        /// assigned before it stay in the cache. Only per-item results marked Successful are kept.
        /// On an exception the cache is reset to an empty one and the exception rethrown.
        /// </summary>
        private async Task<bool> ReadUserDataFromServer(bool readOnlyIfOffline)
        {
            GroupCredentialResponse groupCredentialResponse = null;
            try
            {
                // Groups are reset to empty here, and nothing in this method fills them again.
                _userDataCache.AllGroups = new List<DesktopWorkgroup>();
                _userDataCache.AllGroupCredentials = new BindingList<GroupCredential>();

                Stopwatch sw = new Stopwatch();
                sw.Start();
                Task<ApplicationTemplateResponse> templateResponseTask = _provider.GetAllTemplatesAsync(_userContext, readOnlyIfOffline);
                Task<DesktopBookmarkResponse> bookmarkResponseTask = _provider.GetUsersBookmarksAsync(_userContext, readOnlyIfOffline);
                Task<GroupCredentialResponse> groupCredentialsTask = _provider.GetGroupedCredentialsAsync(_userContext);
                
                // The three calls run concurrently; if any faults, WhenAll throws and the catch
                // below resets the cache.
                await Task.WhenAll(templateResponseTask, bookmarkResponseTask, groupCredentialsTask).ConfigureAwait(false);

                // These awaits only unwrap tasks that WhenAll has already completed; they do not
                // wait again.
                ApplicationTemplateResponse templateResponse = await templateResponseTask.ConfigureAwait(true);
                DesktopBookmarkResponse bookmarkResponse = await bookmarkResponseTask.ConfigureAwait(true);
                groupCredentialResponse = await groupCredentialsTask.ConfigureAwait(true);

                sw.Stop();
                log.Debug(string.Format("Fetching data took {0} ms", sw.ElapsedMilliseconds));

                // Order of checks: templates, then bookmarks, then credentials. A failure at
                // bookmarks leaves the new templates already in the cache.
                if (!templateResponse.Successful)
                {
                    log.InfoFormat("Template data not retrieved from server: {0}", templateResponse);
                    return false;
                }

                _userDataCache.AllTemplates =
                    new BindingList<DesktopApplicationTemplate>(
                        templateResponse.ModifyResultTemplates.Where(p => p.Successful).Select(s => s.Template).ToList());

                if (!bookmarkResponse.Successful)
                {
                    log.InfoFormat("Bookmark data not retrieved from server: {0}", bookmarkResponse);
                    return false;
                }
                _userDataCache.AllBookmarks =
                    new BindingList<DesktopBookmark>(
                        bookmarkResponse.ModifyResultBookmarks.Where(p => p.Successful).Select(s => s.Bookmark).ToList());

                if (!groupCredentialResponse.Successful)
                {
                    log.Info(string.Format("Group credential data not retrieved from server: {0}", groupCredentialResponse));
                    return false;
                }

                _userDataCache.AllGroupCredentials =
                    new BindingList<GroupCredential>(
                        groupCredentialResponse.GroupCredentials);

                // Always returns true, so a complete fetch reports success even when some bookmark
                // templates could not be found.
                bool retVal = BindApplicationTemplatesToBookmarks();

                _userDataCache.IsValid = true;
                _userDataCache.IsOfflineCache = false;
                // Stored in UTC.
                _userDataCache.LastUpdatedFromServer = DateTime.UtcNow;
                _userDataCache.MessageToUser = "Updated from server.";
                return retVal;
            }
            catch (Exception ex)
            {
                _userDataCache = new UserDataCache(readOnlyIfOffline);
                log.Info("ReadUserDataCacheFromServer Exception...", ex);
                throw;
            }
        }

        /// <summary>
        /// Only bookmarks that have no template are looked up, by template id. An id with no match
        /// is logged and the bookmark's template stays null. Any bookmark missing an encryption
        /// helper gets one. Always returns true.
        /// </summary>
        private bool BindApplicationTemplatesToBookmarks()
        {
            foreach (DesktopBookmark bm in _userDataCache.AllBookmarks)
            {
                if (bm.ApplicationTemplate == null)
                {
                    // A DesktopBookmark can have a template ID that is not in the
                    // list of templates.
                    DesktopApplicationTemplate template =
                        _userDataCache.AllTemplates.FirstOrDefault(p => p.DataSetInstanceTemplateId == bm.DataSetInstanceTemplateId);
                    if (template == null)
                    {
                        log.ErrorFormat("Could not find template with Id {0}", bm.DataSetInstanceTemplateId);
                    }
                    bm.ApplicationTemplate = template;
                }
                if (bm.EncryptionHelper == null)
                {
                    bm.EncryptionHelper = new BookmarkEncryptionHelper(bm);
                }
            }
            return true;
        }

        private bool UserHasLocalCache()
        {
            bool useBackup = false;
            bool hasCache = true;

            try
            {
                hasCache = !string.IsNullOrEmpty(UserFoldersHelper.GetRoamingTextFileContent(CacheFilename, out hasCache, out useBackup));
            }
            catch
            {
                hasCache = false;
            }

            return hasCache;
        }

        /// <summary>
        /// Reads the roaming cache file, which may be the backup copy, and deserialises it into a
        /// new cache that replaces the current one. It refuses the file when the context lacks its
        /// passphrase, passphrase salt or party salt. Exceptions are logged and rethrown for the
        /// callers to handle.
        /// </summary>
        private UserDataCache ReadUserDataCacheFromDisk()
        {
            bool useBackup = false;
            bool cacheFound = true;

            try
            {
                log.Debug(string.Format("Loading offline cache: {0}", CacheFilename));
                string cacheText = UserFoldersHelper.GetRoamingTextFileContent(CacheFilename, out cacheFound, out useBackup);

                // the offline cache cannot be used if the user is missing identity credentials
                bool identityCredentialsMissing = string.IsNullOrEmpty(_userContext.PassPhraseText) || string.IsNullOrEmpty(_userContext.PassPhraseSaltBase64) || string.IsNullOrEmpty(_userContext.PartySaltBase64);

                // This case does not throw: the existing cache comes back marked invalid with a
                // message for the user.
                if (!cacheFound || identityCredentialsMissing)
                {
                    _userDataCache.MessageToUser = "Offline data will be created the next time you connect.";
                    log.Info(_userDataCache.MessageToUser);
                    _userDataCache.IsValid = false;
                    return _userDataCache;
                }

                // ReadOnlyIfOffline comes from the current session, not from the file, so it is
                // saved before deserialising and put back afterwards.
                bool readOnlyIfOffline = _userDataCache.ReadOnlyIfOffline;
                _userDataCache = JsonConvert.DeserializeObject<UserDataCache>(cacheText);
                _userDataCache.ReadOnlyIfOffline = readOnlyIfOffline;
                _userDataCache.IsValid = true;
                _userDataCache.IsOfflineCache = true;
                // Read after ReadOnlyIfOffline, IsValid and IsOfflineCache have been set above.
                if (_userDataCache.IsReadOnly)
                {
                    _userDataCache.MessageToUser = "Using offline cache in read only mode";
                }
                else
                {
                    _userDataCache.MessageToUser = "Using offline cache";
                }

                // Unlike BindApplicationTemplatesToBookmarks, this resets every bookmark's
                // template and helper, not only the missing ones; an unknown id gives a null
                // template.
                foreach (DesktopBookmark bm in _userDataCache.AllBookmarks)
                {
                    bm.ApplicationTemplate =
                        _userDataCache.AllTemplates.FirstOrDefault(p => p.DataSetInstanceTemplateId == bm.DataSetInstanceTemplateId);
                    bm.EncryptionHelper = new BookmarkEncryptionHelper(bm);
                }
                log.Info(_userDataCache.MessageToUser);
                // Set after the log line, so the log records the normal message while the user
                // sees the backup warning.
                if (useBackup)
                {
                    _userDataCache.MessageToUser = "Backup copy of offline cache used, please refresh from the server as soon as possible.";
                }
            }
            catch (Exception ex)
            {
                log.Error("ReadUserDataCacheFromDisk exception...", ex);
                throw;
            }
            return _userDataCache;
        }

        /// <summary>
        /// Serialises the whole current cache to JSON and overwrites the user's roaming cache file.
        /// IOExceptions are logged and rethrown; other exceptions pass through without being logged
        /// here.
        /// </summary>
        private void WriteUserDataCacheToDisk()
        {
            try
            {
                string json = JsonConvert.SerializeObject(_userDataCache);
                UserFoldersHelper.WriteTextToRoamingProfileFile(CacheFilename, json);
            }
            catch (System.IO.IOException ex)
            {
                log.Error("Error trying to write local cache to file: " + CacheFilename, ex);
                throw;
            }
        }

        public DesktopApplicationTemplate GetSystemWebBookmarkTemplate()
        {
            // Returns the first loaded template with id 100, or null if there is none.
            return AllTemplates.FirstOrDefault(p => p.DataSetInstanceTemplateId == 100);
        }

        /// <summary>
        /// Under the shared static lock, creates a bookmark flagged IsModified and adds it to the
        /// cache, so the next save uploads it. It generates a random key and stores that key
        /// encrypted with the organisation admin's RSA public key. The template, if one is given,
        /// is applied last.
        /// </summary>
        public DesktopBookmark CreateNewBookmark(DesktopApplicationTemplate template)
        {
            lock (_bookmarkEncryptionLockObject)
            {
                DesktopBookmark bookmark = new DesktopBookmark();
                bookmark.IsModified = true;
                AddBookmark(bookmark);
                bookmark.EncryptionHelper = new BookmarkEncryptionHelper(bookmark);

                bookmark.BookmarkKey = KeyDerivation.GenerateRandomKey(48, true);

                // The admin public key arrives as Base64 of PEM text, so it is decoded to bytes
                // and read as UTF-8 before being handed to the RSA provider.
                RsaPemProvider rsaPemProvider = new RsaPemProvider(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(_userContext.LoginResult3.AdminPublicKeyPemBase64)), null);
                // The key is kept in the clear on the bookmark and also as a Base64 RSA ciphertext
                // for the organisation.
                bookmark.BookmarkKeyOrgPublicRsa = rsaPemProvider.EncryptToBase64(bookmark.BookmarkKey);

                if (template != null)
                {
                    bookmark.InitialiseFromTemplate(template);
                }
                return bookmark;
            }
        }

        /// <summary>
        /// Records an audit entry for a bookmark action, using the enum's numeric value as the
        /// entry type and its name as the outcome label. OutcomeSuccess is always true, and
        /// provider exceptions reach the caller.
        /// </summary>
        public async Task AuditBookmarkAction(DesktopBookmark bookmark, AuditAction action)
        {
            var model = new AuditEntryModel
            {
                AuditEntryTypeId = (int)action,
                Duration = null,
                OutcomeLabel = action.ToString(),
                OutcomeSuccess = true,
                TargetLabel = string.Format("Login '{0}'", bookmark.Title),
                TargetRootId = bookmark.DataSetInstanceId,
                TargetRootTable = "DataSetInstance",
                When = DateTime.UtcNow
            };
            await _provider.CreateAuditEventAsync(_userContext, model).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the context passed in rather than the stored one, so a login outcome can be
        /// recorded before LoadUserDataAsync stores a context. Success or failure is taken from
        /// LoginResult.Successful.
        /// </summary>
        public async Task AuditLoginActionAsync(DesktopUserContext userContext, AuditAction action, string label)
        {
            var model = new AuditEntryModel
            {
                AuditEntryTypeId = (int)action,
                Duration = null,
                OutcomeLabel = userContext.LoginResult.Successful ? "Success" : "Failure",
                OutcomeSuccess = userContext.LoginResult.Successful,
                TargetLabel = string.Format("Desktop login by {0}", userContext.LoginResult.UserName),
                TargetRootId = userContext.LoginResult.User.SystemUserId,
                TargetRootTable = "SystemUser",
                When = DateTime.UtcNow
            };
            await _provider.CreateAuditEventAsync(userContext, model).ConfigureAwait(false);
        }

    }
}
