/*
 * Stands in for a bookmark back end by building a fixed set of workgroups, application templates,
 * bookmarks and group credentials in memory, and returns them through the provider interface's
 * async calls. GetBookmarksForUser is the central builder: it asks GetWorkgroupsForUser for the
 * workgroups, attaches templates and bookmarks to them, and both GetAllTemplatesAsync and
 * GetUsersBookmarksAsync derive their results from a fresh call to it. Group credentials live in
 * one field that InitialiseGroupCredentials resets before each read. The create, update and delete
 * calls store nothing and answer with a success response, so later reads never reflect what was
 * sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CalmeMex.Crypto;
using CalmeMex.Desktop.Service.BusinessObjects;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Desktop.Service.Properties;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using log4net;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    public class TestBookmarkProvider : IBookmarkProvider
    {
        /// <summary>
        /// One logger for the class, named after the declaring type found by reflection, so audit
        /// lines carry this provider's type name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read from application settings when the instance is built; the two demo bookmarks and
        /// their template join it with a backslash and a file name, so it should not end in a
        /// separator.
        /// </summary>
        public string TestAppFolder = Settings.Default.TestAppFolder;
        /// <summary>
        /// Replaced wholesale by InitialiseGroupCredentials on every read, so nothing added to it
        /// outside that method survives the next read.
        /// </summary>
        private BindingList<GroupCredential> _groupCredentials = new BindingList<GroupCredential>();

        /// <summary>
        /// Gets the Workgroups for a User.
        /// </summary>
        /// <returns></returns>
        public List<DesktopWorkgroup> GetWorkgroupsForUser(LoginResult loginResult)
        {
            // The login result is not consulted, so every user gets the same three workgroups,
            // with party ids 1, 2 and 3. GetBookmarksForUser indexes ids 1 and 2 directly, so
            // those two must stay in this list.
            var list = new List<DesktopWorkgroup>();
            var workgroup = new DesktopWorkgroup
            {
                Name = @"Home Office",
                SharingPermissions = 511,
                WorkgroupPartyId = 1
            };
            list.Add(workgroup);

            workgroup = new DesktopWorkgroup
            {
                Name = @"Development Centre",
                SharingPermissions = 511,
                WorkgroupPartyId = 2,
                AutoLaunchDesktopApps = true
            };
            list.Add(workgroup);

            workgroup = new DesktopWorkgroup
            {
                Name = @"Marketing",
                SharingPermissions = 511,
                WorkgroupPartyId = 3,
            };
            list.Add(workgroup);
            return list;
        }
        
        /// <summary>
        /// Builds two credentials with negative ids, -1 and -2. A non-positive id is what
        /// CreateUpdateGroupedCredentialsAsync treats as not yet assigned.
        /// </summary>
        private void InitialiseGroupCredentials()
        {
            _groupCredentials = new BindingList<GroupCredential>();
            var groupCredential = new GroupCredential
            {
                AccountTemplateGroupCredentialId = -1,
                Name = "System A",
                Description = "Group cred for system A",
            };
            _groupCredentials.Add(groupCredential);

            groupCredential = new GroupCredential
            {
                AccountTemplateGroupCredentialId = -2,
                Name = "System B",
                Description = "Group cred for system B",
            };
            _groupCredentials.Add(groupCredential);
        }

        /// <summary>
        /// Gets the bookmarks for a User
        /// </summary>
        /// <param name="userContext"></param>
        /// <returns></returns>
        public UserBookmarks GetBookmarksForUser(DesktopUserContext userContext)
        {
            // Each call builds new template and bookmark objects with fresh random keys, so
            // objects from two calls are never the same instances even when their fields match.
            var userModel = userContext.LoginResult.User;
            var userBookmarks = new UserBookmarks
            {
                User = userContext.LoginResult.User
            };

            // Workgroups must be added before the WorkgroupsById lookups further down, which index
            // ids 1 and 2 and depend on these entries being present.
            foreach (var workgroup in GetWorkgroupsForUser(userContext.LoginResult))
            {
                userBookmarks.AddWorkgroup(workgroup);
            }
            // These templates are only locals. A template reaches GetAllTemplatesAsync only if
            // some bookmark below is built from it, because that method collects templates from
            // bookmarks.
            var dsAccCdAcc3 = new DesktopApplicationTemplate
            {
                ApplicationName = @"Web App",
                DataSetInstanceTemplateId = 100,
                Permissions = 511,
                TemplateTypeId = 102,
                LaunchDelay = 2,
                WaitDelay = .5,
                PageDelay = 2,
                AutoTypeExpression = @"^a{DEL}{Username}{TAB}^a{DEL}{Password}{ENTER}",
            };

            var dsAccAccA = new DesktopApplicationTemplate
            {
                ApplicationName = @"TrueCrypt",
                DataSetInstanceTemplateId = 3,
                TemplateTypeId = 100,
                AutoTypeExpression = @"{WAIT}^TT%{WAIT}V{ENTER}{WAIT}D:\CalmeMex\secure.tc{ENTER}{WAIT}%{WAIT}Vm{ENTER}{WAIT}{Password}{ENTER}",
                PathToApp = @"C:\Program Files\TrueCrypt\TrueCrypt.exe"
            };
            var dsAccIp = new DesktopApplicationTemplate
            {
                ApplicationName = @"Putty Server 1",
                DataSetInstanceTemplateId = 4,
                TemplateTypeId = 100,
                AutoTypeExpression = @"%e{WAIT}{Username}{WAIT}%l%o",
                PathToApp = @"C:\Utils\Putty\Putty.exe"
            };
            var dsAccNpp = new DesktopApplicationTemplate
            {
                ApplicationName = @"Notepad",
                DataSetInstanceTemplateId = 7,
                TemplateTypeId = 100,
                AutoTypeExpression = @"This text was auto injected.",
                PathToApp = @"C:\Windows\system32\notepad.exe"
            };
            var dsAccCmd = new DesktopApplicationTemplate
            {
                ApplicationName = @"Command Prompt",
                DataSetInstanceTemplateId = 10,
                TemplateTypeId = 100,
                AutoTypeExpression = @"",
                PathToApp = @"C:\Windows\system32\cmd.exe"
            };

            // Used only by the first demo template, so only bookmarks built on that template carry
            // a 12 to 20 character limit.
            var passPolicy = new PasswordPolicy
            {
                MinimumNumberCharacters = 12,
                MaximumNumberCharacters = 20,
            };

            var dsAccDemo1 = new DesktopApplicationTemplate
            {
                ApplicationName = @"Demo Acme CMS Application",
                DataSetInstanceTemplateId = 5,
                TemplateTypeId = 100,
                AutoTypeExpression = @"{WAIT}{TAB}{ENTER}{Username}{WAIT}{TAB}{Password}{WAIT}{ENTER}",
                PathToApp = TestAppFolder + @"\TestWindowsApplication.exe",
                PasswordPolicy = passPolicy
            };
            // The first demo template is placed in the workgroup with id 1 and the browser
            // templates in id 2. Templates not added here belong to no workgroup.
            userBookmarks.WorkgroupsById[1].AddTemplate(dsAccDemo1); // Home
            
            var dsAccChrome = new DesktopApplicationTemplate
            {
                ApplicationName = @"Chrome Startup",
                DataSetInstanceTemplateId = 21,
                TemplateTypeId = 100,
                AutoTypeExpression = @"",
                PathToApp = @"C:\Program Files\Google\Chrome\Application\chrome.exe"
            };
            userBookmarks.WorkgroupsById[2].AddTemplate(dsAccChrome); // Development

            // No bookmark is built from this template, so it appears under workgroup 2 but is left
            // out of the template list that GetAllTemplatesAsync returns.
            var dsAccIe = new DesktopApplicationTemplate
            {
                ApplicationName = @"IE Startup",
                DataSetInstanceTemplateId = 20,
                TemplateTypeId = 100,
                AutoTypeExpression = @"",
                PathToApp = @"C:\Program Files\Internet Explorer\iexplore.exe"
            };
            userBookmarks.WorkgroupsById[2].AddTemplate(dsAccIe);            

            // Every bookmark gets its own 48-length key from KeyDerivation, generated anew on each
            // call.
            string key;
            DesktopBookmark bookmark;
            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccCdAcc3, key)
            {
                DataSetInstanceId = 623,
                OwnedByUser = userModel,
                Title = @"Twitter",
                UserName = @"myTwit",
                Password = @"password",
                SecureNotes = @"",
                CommandLineArgs = @"https://twitter.com",
                Permissions = 511
            };            
            userBookmarks.AddBookmark(bookmark);

            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccChrome, key)
            {
                DataSetInstanceId = 699,
                OwnedByUser = userModel,
                PathToApp = dsAccChrome.PathToApp,
                Title = @"Chrome Startup Apps",
                UserName = "",
                Password = @"b",
                SecureNotes = @"",
                Permissions = 511
            };
            userBookmarks.AddBookmark(bookmark);

            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccAccA, key)
            {
                DataSetInstanceId = 6,
                OwnedByUser = userModel,
                PathToApp = @"C:\Program Files\TrueCrypt\TrueCrypt.exe",
                Title = @"True Crypt - Certificates",
                UserName = @"",
                Password = @"<password>",
                SecureNotes = @"This holds my certificates for all sorts of things.",
                Permissions = 511
            };            
            userBookmarks.AddBookmark(bookmark);
            
            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccIp, key)
            {
                DataSetInstanceId = 7,
                OwnedByUser = userModel,
                PathToApp = @"C:\Utils\Putty\Putty.exe",
                Title = @"Putty - Server 1",
                UserName = @"appuser3",
                Password = "",
                SecureNotes = @"This is a scripting login.",
                Permissions = 511,
            };            
            userBookmarks.AddBookmark(bookmark);
            
            key = KeyDerivation.GenerateRandomKey(48, true);
            // This bookmark reuses the template of the one before it, so two bookmarks share a
            // template object, and the template list later collapses them into one entry through
            // Distinct.
            bookmark = new DesktopBookmark(dsAccIp, key)
            {
                DataSetInstanceId = 0,
                OwnedByUser = userModel,
                AutoTypeExpression = @"",
                PathToApp = @"C:\Utils\Putty\Putty.exe",
                Title = @"Putty - Server 2",
                UserName = @"appuser4",
                Password = "",
                SecureNotes = @"This is a scripting login.",
                Permissions = 511
            };            
            userBookmarks.AddBookmark(bookmark);

            // Change password child action
            var childAction = new ApplicationChildAction
            {
                Name = "Manual Pwd Change",
                WindowCaption = "Change Password",
                AutoTypeExpression = "{WAIT}{Password}{WAIT}{TAB}{NewPassword}{TAB}{NewPassword}{WAIT}{ENTER}",
            };
            dsAccDemo1.ChildActions.Add(childAction);

            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccDemo1, key)
            {
                DataSetInstanceId = 100,
                OwnedByUser = userModel,
                PathToApp = TestAppFolder + @"\TestWindowsApplicationCopy2.exe",
                Title = @"Demo App 1",
                UserName = @"demouser",
                Password = @"asdfasdfasdf",
                SecureNotes = @"A sample windows app that has login and change password.",
                Permissions = 511
            };
            
            userBookmarks.AddBookmark(bookmark);

            key = KeyDerivation.GenerateRandomKey(48, true);
            // No user name or password is set here, unlike the previous demo bookmark on the same
            // template.
            bookmark = new DesktopBookmark(dsAccDemo1, key)
            {
                DataSetInstanceId = 101,
                OwnedByUser = userModel,
                PathToApp = TestAppFolder + @"\TestWindowsApplication.exe",
                Title = @"Demo App 2 - No Passwords Stored",
                SecureNotes = @"Another sample windows app that has login and change password.",
                Permissions = 511
            };
            userBookmarks.AddBookmark(bookmark);

            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccNpp, key)
            {
                DataSetInstanceId = 102,
                OwnedByUser = userModel,
                PathToApp = dsAccNpp.PathToApp,
                Title = @"Notepad",
                UserName = @"User",
                Password = @"",
                SecureNotes = @"An example of launching a non password app.",
                Permissions = 511
            };
            userBookmarks.AddBookmark(bookmark);

            key = KeyDerivation.GenerateRandomKey(48, true);
            bookmark = new DesktopBookmark(dsAccCmd, key)
            {
                DataSetInstanceId = 104,
                OwnedByUser = userModel,
                PathToApp = dsAccCmd.PathToApp,
                Title = @"Command Prompt",
                UserName = @"Me",
                Password = @"",
                SecureNotes = @"Another example of launching a non password app.",
                Permissions = 511
            };
            userBookmarks.AddBookmark(bookmark);
            
            return userBookmarks;
        }

        /// <summary>
        /// Returns an unsuccessful response with no templates when the login reports no web
        /// connectivity. Otherwise each distinct template behind the current bookmarks is wrapped
        /// in a successful modify result. With the bookmarks built above, the ten bookmarks give
        /// eight templates, because two pairs of bookmarks share a template.
        /// </summary>
        public async Task<ApplicationTemplateResponse> GetAllTemplatesAsync(DesktopUserContext userContext, bool readOnlyIfOffline)
        {
            if (!userContext.LoginResult.HasWebConnectivity)
            {
                return new ApplicationTemplateResponse(false);
            }
            var res = new ApplicationTemplateResponse(true);

            // Resets the group credential field to its two defaults as a side effect of reading
            // templates. The field is not otherwise used by this method.
            InitialiseGroupCredentials();

            // Templates are read from bookmarks, not workgroups, so a template with no bookmark is
            // not returned, and Distinct folds shared template objects into one entry.
            var templates = GetBookmarksForUser(userContext)
                .BookmarksById.Values.Select(s => s.ApplicationTemplate)
                .Distinct().ToList();
            foreach (var template in templates)
            {
                var mod = new ApplicationTemplateModifyResult
                {
                    Template = template,
                    Response = new ApiBaseResponse(true)
                };
                res.ModifyResultTemplates.Add(mod);
            }

            // The response is already complete at this point. Task.Run only hands it back, and
            // ConfigureAwait(true) resumes on the caller's captured context.
            var task = Task.Run(() =>
            {
                return res;
            });
            return await task.ConfigureAwait(true);
        }

        /// <summary>
        /// Stores nothing and always reports success, so the templates passed in do not appear in
        /// later reads.
        /// </summary>
        public Task<ApplicationTemplateResponse> CreateUpdateApplicationTemplatesAsync(DesktopUserContext userContext, IList<DesktopApplicationTemplate> applicationTemplates)
        {
            var task = Task.Run(() =>
            {
                return new ApplicationTemplateResponse(true);
            });
            return task;
        }


        public Task<DesktopBookmarkResponse> CreateUpdateDesktopBookmarksAsync(DesktopUserContext userContext, IList<DesktopBookmark> bookmarks)
        {
            var task = Task.Run(() =>
            {
                return new DesktopBookmarkResponse(true);
            });
            return task;
        }

        /// <summary>
        /// Unlike GetAllTemplatesAsync, this does not check web connectivity. The identity Select
        /// followed by Distinct lists every bookmark value from the freshly built set, each wrapped
        /// in a successful modify result.
        /// </summary>
        public Task<DesktopBookmarkResponse> GetUsersBookmarksAsync(DesktopUserContext userContext, bool readOnlyIfOffline)
        {
            var res = new DesktopBookmarkResponse(true);
            var bookmarks = GetBookmarksForUser(userContext).BookmarksById.Values.Select(s => s)
                    .Distinct().ToList();
            foreach (var bookmark in bookmarks)
            {
                var mod = new DesktopBookmarkModifyResult
                {
                    Bookmark = bookmark,
                    Response = new ApiBaseResponse(true)
                };
                res.ModifyResultBookmarks.Add(mod);

            }
            // All the work is done synchronously above, and the task merely returns the finished
            // response.
            var task = Task.Run(() =>
            {
                return res;
            });
            return task;
        }

        /// <summary>
        /// Only writes a log line. The numeric entry type is cast to AuditAction so the log shows
        /// the member name, and a value with no matching member prints as its number.
        /// ConfigureAwait(false) means nothing after the await needs the caller's context.
        /// </summary>
        public async Task CreateAuditEventAsync(DesktopUserContext userContext, AuditEntryModel entryModel)
        {
            await Task.Run(() => log.InfoFormat("Audit Event: {0} -> {1}", (AuditAction)entryModel.AuditEntryTypeId, entryModel.TargetLabel)).ConfigureAwait(false);
        }

        /// <summary>
        /// Deletes nothing and always reports success, so the bookmark is rebuilt on the next
        /// GetUsersBookmarksAsync call.
        /// </summary>
        public Task<DesktopBookmarkResponse> DeleteBookmarkAsync(DesktopUserContext userContext, DesktopBookmark bookmark)
        {
            var task = Task.Run(() =>
            {
                return new DesktopBookmarkResponse(true);
            });
            return task;
        }

        public Task<ApplicationTemplateResponse> DeleteTemplateAsync(DesktopUserContext userContext, DesktopApplicationTemplate template)
        {
            var task = Task.Run(() =>
            {
                return new ApplicationTemplateResponse(true);
            });
            return task;
        }

        /// <summary>
        /// The list is reset first, so callers always receive the two default credentials with ids
        /// -1 and -2, whatever was sent earlier through CreateUpdateGroupedCredentialsAsync.
        /// </summary>
        public async Task<GroupCredentialResponse> GetGroupedCredentialsAsync(DesktopUserContext userContext)
        {
            InitialiseGroupCredentials();
            var res = new GroupCredentialResponse(true)
            {
                GroupCredentials = _groupCredentials.ToList()
            };
            return await Task.Run(() => res).ConfigureAwait(true);
        }


        /// <summary>
        /// Copies the caller's list into the response and gives each credential with an id of zero
        /// or less a positive id. The credential objects themselves are shared with the caller, so
        /// the caller's objects get the new ids too. The new ids are not stored in the field.
        /// </summary>
        public async Task<GroupCredentialResponse> CreateUpdateGroupedCredentialsAsync(DesktopUserContext userContext, IList<GroupCredential> groupCredentials)
        {
            var res = await Task.Run(() => new GroupCredentialResponse(true)).ConfigureAwait(true);
            res.GroupCredentials = groupCredentials.ToList();
            foreach (var groupCred in res.GroupCredentials)
            {
                if (groupCred.AccountTemplateGroupCredentialId <= 0)
                {
                    // The maximum is recomputed over the whole list at each step, so earlier
                    // assignments raise later ones. For example, with ids -1 and -2: -1 becomes -1
                    // + 2 = 1, then -2 becomes 1 + 2 = 3. With ids 5 and 0, the 0 becomes 7.
                    groupCred.AccountTemplateGroupCredentialId = res.GroupCredentials.Max(s => s.AccountTemplateGroupCredentialId) + 2;
                }
            }

            return res;
        }
        
        /// <summary>
        /// Removes nothing, since the next GetGroupedCredentialsAsync call restores the defaults
        /// anyway, and returns a success response with no credential list set.
        /// </summary>
        public Task<GroupCredentialResponse> DeleteGroupedCredentialsAsync(DesktopUserContext userContext, IList<GroupCredential> groupCredentials)
        {
            var task = Task.Run(() =>
            {
                return new GroupCredentialResponse(true);
            });
            return task;
        }
    }    
}
