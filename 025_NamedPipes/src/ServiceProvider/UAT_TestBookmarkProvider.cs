using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Model.Common.Enumerations;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;

using log4net;

/// <summary>
/// The CalmeMex.Desktop.Service.ServiceProvider namespace.
/// </summary>
namespace CalmeMex.Desktop.Service.ServiceProvider
{
	using BusinessObjects;

	using CalmeMex.Model.Common.DesktopClient;

	#region Usings
	#endregion

	/// <summary>
	/// The UAT_TestBookmarkProvider class.
	/// </summary>
	public class UAT_TestBookmarkProvider : IBookmarkProvider
	{
		#region Constants

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly ILog log =
			LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Properties

		/// <summary>
		/// The folder containing the test applications.
		/// </summary>
		public string TestAppFolder =
			Properties.Settings.Default.TestAppFolder;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see
		/// cref="UAT_TestBookmarkProvider"/> class.
		/// </summary>
		public UAT_TestBookmarkProvider()
		{
		}

		#endregion

		#region Custom Provider Data
		/// <summary>
		/// The get workgroups for user.
		/// </summary>
		/// <param name="loginResult">
		/// The login result.
		/// </param>
		/// <returns>
		/// The <see cref="List"/>.
		/// </returns>
		public List <DesktopWorkgroup> GetWorkgroupsForUser(LoginResult loginResult)
		{
			List <DesktopWorkgroup> workgroups = new List <DesktopWorkgroup>();


			return workgroups;
		}

		public UserBookmarks GetBookmarksForUser(DesktopUserContext userContext,bool readOnlyIfOffline)
		{
			PersonModel person = userContext.LoginResult.User;

			UserBookmarks bookmarks = new UserBookmarks()
			                          {
				                          User = userContext.LoginResult.User
			                          };


			foreach (DesktopWorkgroup workgroup in GetWorkgroupsForUser(userContext.LoginResult))
			{
				bookmarks.AddWorkgroup(workgroup);
			}

			var templateMail =
				new DesktopApplicationTemplate
				{
					ApplicationName = "Web App",
					DataSetInstanceTemplateId = 100,

					TemplateTypeId = 102,
					LaunchDelay=2.0,
					WaitDelay=0.5,
					PageDelay=1,
					AutoTypeExpression = "^a{DEL}{Username}{TAB}^a{DEL}{Password}{ENTER}",
				};

			PasswordPolicy policy = new PasswordPolicy()
			                        {
										MinimumNumberCharacters = 12,
										MaximumNumberCharacters = 20,
			                        };

		    var service = new BookmarkService(userContext,null,readOnlyIfOffline);

			var bookmark1 = service.CreateNewBookmark(templateMail);
			bookmark1.DataSetInstanceId = 623;
			bookmark1.OwnedByUser = person;
			bookmark1.Title = "Twitter";
			bookmark1.UserName = "myTwit";
			bookmark1.Password = "password";
			bookmark1.SecureNotes = "";
			bookmark1.CommandLineArgs = "https://twitter.com";
			bookmarks.AddBookmark(bookmark1);

		    var templateApp =
				new DesktopApplicationTemplate
				{
					ApplicationName = "Demo Acme CMS Application",
					DataSetInstanceTemplateId = 5,
					TemplateTypeId=100,
					AutoTypeExpression = "{WAIT}{TAB}{ENTER}{Username}{WAIT}{TAB}{Password}{WAIT}{ENTER}",
					PathToApp = TestAppFolder + "\\TestWindowsApplication.exe",
					PasswordPolicy = policy
				};

		    var childAction =
				new ApplicationChildAction()
				{
					Name = "Manual Pwd Change",
					WindowCaption = "Change Password",
					AutoTypeExpression = "{WAIT}{Password}{WAIT}{TAB}{NewPassword}{TAB}{NewPassword}{WAIT}{ENTER}"
				};

			templateApp.ChildActions.Add(childAction);


			var bookmark2 = service.CreateNewBookmark(templateApp);
			bookmark2.DataSetInstanceId = 100;
			bookmark2.PathToApp = TestAppFolder + "\\TestWindowsApplicationCopy2.exe";
			bookmark2.Title = "Demo App 1";
			bookmark2.UserName = "demo.user";
			bookmark2.Password = "asdfasdfasdf";
			bookmark2.SecureNotes = "A sample windows app that has login and change password.";
			bookmarks.AddBookmark(bookmark2);

			return bookmarks;
		}

		#endregion

		#region IM1lService Implementation
		/// <summary>
		/// Gets the current logged in users template shortcut items.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="readOnlyIfOffline"></param>
		/// <returns>
		/// The <see cref="Task{ApplicationTemplateResponse}"/> that will complete asynchronously with a <seealso
		/// cref="ApplicationTemplateResponse"/> containing all the templates the user has access to.
		/// </returns>
		public async Task<ApplicationTemplateResponse>
			GetAllTemplatesAsync(DesktopUserContext userContext, bool readOnlyIfOffline)
		{
			if (!userContext.LoginResult.HasWebConnectivity)
			{
				var offlineResultFacade =
					await Task.Run(() =>
								   {
									   var offlineResponse = new ApplicationTemplateResponse(false);

									   return offlineResponse;
								   }).ConfigureAwait(true);

				return offlineResultFacade;
			}

			var response = new ApplicationTemplateResponse(true);

			var templates = GetBookmarksForUser(userContext, readOnlyIfOffline)
				.BookmarksById
				.Values
				.Select(s => s.ApplicationTemplate)
				.Distinct()
				.ToList();

			foreach (DesktopApplicationTemplate item in templates)
			{
				var result = new ApplicationTemplateModifyResult
				             {
					             Template = item,
					             Response = new ApiBaseResponse(true),
				             };

				response.ModifyResultTemplates.Add(result);
			}

			var fetchResult = await Task.Run(() =>
											 {
												 return response;
											 }).ConfigureAwait(true);

			return fetchResult;
		}

		/// <summary>
		/// Creates the provided templates.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="applicationTemplates">
		/// The <see cref="IList{DesktopApplicationTemplate}"/> specifying the templates to create.
		/// </param>
		/// <returns>
		/// The <see cref="Task{ApplicationTemplateResponse}"/> that will complete asynchronously with a
		/// <seealso cref="ApplicationTemplateResponse"/>.
		/// </returns>
		public async Task<ApplicationTemplateResponse>
			CreateUpdateApplicationTemplatesAsync(DesktopUserContext userContext,
												  IList <DesktopApplicationTemplate>
													  applicationTemplates)
		{
			var response = new ApplicationTemplateResponse(true);

			foreach (DesktopApplicationTemplate template in applicationTemplates)
			{
				var result = new ApplicationTemplateModifyResult
				             {
					             Template = template,
					             Response = new ApiBaseResponse(true)
				             };

				response.ModifyResultTemplates.Add(result);
			}

			var updateResult = await Task.Run(() =>
											  {
												  return response;
											  }).ConfigureAwait(true);

			return updateResult;
		}


		/// <summary>
		/// Gets the current logged in users bookmark items.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the current user making the request.
		/// </param>
		/// <param name="readOnlyIfOffline"></param>
		/// <returns>
		/// The <see cref="Task{BookmarkResponse}"/> that will complete asynchronously with a <seealso
		/// cref="DesktopBookmarkResponse"/>.
		/// </returns>
		public async Task<DesktopBookmarkResponse>
			GetUsersBookmarksAsync(DesktopUserContext userContext, bool readOnlyIfOffline)
		{
			if (!userContext.LoginResult.HasWebConnectivity)
			{
				var offlineResultFacade =
					await Task.Run(() =>
								   {
									   DesktopBookmarkResponse offlineResponse = new DesktopBookmarkResponse(false);
									   
									   return offlineResponse;
								   }).ConfigureAwait(true);

				return offlineResultFacade;
			}

			var response = new DesktopBookmarkResponse(true);

			var bookmarks = GetBookmarksForUser(userContext, readOnlyIfOffline).BookmarksById.Values
				.Select(s => s)
				.Distinct()
				.ToList();

			foreach (DesktopBookmark item in bookmarks)
			{
				var result = new DesktopBookmarkModifyResult
				             {
					             Bookmark = item,
					             Response = new ApiBaseResponse(true),
				             };

				response.ModifyResultBookmarks.Add(result);
			}

			var fetchResult = await Task.Run(() =>
											 {
												 return response;
											 }).ConfigureAwait(true);

			return fetchResult;
		}

		/// <summary>
		/// Update the settings for the specified bookmarks.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="bookmarks">
		/// The <see cref="IList{DesktopBookmark}"/> specifying the data to update.
		/// </param>
		/// <returns>
		/// The <see cref="Task{DesktopBookmarkResponse}"/> that will complete asynchronously with a
		/// <seealso cref="DesktopBookmarkResponse"/>.
		/// </returns>
		public Task <DesktopBookmarkResponse>
			CreateUpdateDesktopBookmarksAsync(DesktopUserContext userContext,
											  IList <DesktopBookmark> bookmarks)
		{
			var response = new DesktopBookmarkResponse(true);

			foreach (DesktopBookmark item in bookmarks)
			{
				var result = new DesktopBookmarkModifyResult
				             {
					             Bookmark = item,
					             Response = new ApiBaseResponse(true)
				             };

				response.ModifyResultBookmarks.Add(result);
			}

			var updateResult = Task.Run(() =>
										{
											return response;
										});

			return updateResult;
		}

		/// <summary>
		/// The create audit event async.
		/// </summary>
		/// <param name="userContext">
		/// The user context.
		/// </param>
		/// <param name="entryModel">
		/// The entry model.
		/// </param>
		/// <returns>
		/// The <see cref="Task"/>.
		/// </returns>
		public async Task CreateAuditEventAsync(DesktopUserContext userContext,
												AuditEntryModel entryModel)
		{
			await Task.Run(() =>
						   {
							   log.InfoFormat("Audit Event: {0} -> {1}",
											  (AuditAction)entryModel.AuditEntryTypeId, entryModel.TargetLabel);
						   }).ConfigureAwait(false);
		}

		public Task <DesktopBookmarkResponse>
			DeleteBookmarkAsync(DesktopUserContext userContext,
												DesktopBookmark bookmark)
		{
			var updateResult = Task.Run(() =>
										{
											return new DesktopBookmarkResponse(true);
										});

			return updateResult;
		}
		public Task <ApplicationTemplateResponse>
			DeleteTemplateAsync(DesktopUserContext userContext,
												DesktopApplicationTemplate template)
		{
			var updateResult = Task.Run(() =>
										{
											return new ApplicationTemplateResponse(true);
										});

			return updateResult;
		}
		/// <summary>
		/// The get grouped credentials async.
		/// </summary>
		public async Task<GroupCredentialResponse>
			GetGroupedCredentialsAsync(DesktopUserContext userContext)
		{
			var result = await Task.Run(() =>
										{
											var dataResponse = new GroupCredentialResponse(false);

											return dataResponse;
										}).ConfigureAwait(true);

			return result;
		}

		/// <summary>
		/// The create update grouped credentials async.
		/// </summary>
		public Task <GroupCredentialResponse>
			CreateUpdateGroupedCredentialsAsync(DesktopUserContext userContext,
												IList <GroupCredential> groupCredentials)
		{
			var result = Task.Run(() =>
								  {
									  var dataResponse = new GroupCredentialResponse(true);

									  return dataResponse;
								  });

			return result;
		}

		/// <summary>
		/// Delete the specified grouped credentials.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="groupCredentials">
		/// The <see cref="IList{GroupCredential}"/> specifying the data to delete.
		/// </param>
		/// <returns>
		/// The <see cref="Task{GroupCredentialResponse}"/> that will complete asynchronously with a
		/// <seealso cref="GroupCredentialResponse"/>.
		/// </returns>
		public Task <GroupCredentialResponse>
			DeleteGroupedCredentialsAsync(DesktopUserContext userContext,
										  IList <GroupCredential> groupCredentials)
		{
			var result = Task.Run(() =>
								  {
									  GroupCredentialResponse dataResponse =
										  new GroupCredentialResponse(true);

									  return dataResponse;
								  });

			return result;
		}
		#endregion
	}
}
