using System;
using System.Reflection;
using System.Threading.Tasks;

using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.WebClient;
using CalmeMex.Workflow.Engine.Service;

using log4net;

/// <summary>
/// The CalmeMex.Desktop.Service.ServiceProvider namespace.
/// </summary>
namespace CalmeMex.Desktop.Service.ServiceProvider
{
	#region Usings
	#endregion

	/// <summary>
	/// The LiveWorkflowProvider class.
	/// </summary>
	public class LiveWorkflowProvider : IM1lWorkflowServiceProvider
	{
		#region Constants

		/// <summary>
		/// The logger.
		/// </summary>
		private static readonly ILog log =
			LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#endregion

		#region Properties
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see
		/// cref="LiveWorkflowProvider"/> class.
		/// </summary>
		public LiveWorkflowProvider()
		{
		}
		#endregion

		#region Fetch Methods
		#endregion

		#region Create / Update Methods
		#endregion

		#region Delete Methods
		#endregion

		#region Other Methods
		#endregion

		#region IM1lService Implementation

		/// <summary>
		/// Executes the state transition asynchronous.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="parameters">
		/// The <see cref="WorkflowInstanceRequestParameters"/> specifying the operation.
		/// </param>
		/// <returns>
		/// The <see cref="WorkflowExecutionResponse"/>.
		/// </returns>
		public async Task<WorkflowExecutionResponse>
			ExecuteStateTransitionAsync(DesktopUserContext userContext,
										WorkflowInstanceRequestParameters parameters)
		{
			string apiPath = "/api/v3/Workflow/E_StateTransition";

			log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri,
							apiPath);

			var webClient =
				new ApiClient2 <WorkflowExecutionResponse>(new Uri(userContext.ServiceUri));

			parameters.UseHMAC = true;

			WorkflowExecutionResponse response =
				await webClient.PostAsync(apiPath, parameters).ConfigureAwait(true);

			log.DebugFormat("GetStateMachineMetadataAsync Success:{0}, Result: {1}, Errors: {2}",
							response.Successful, response.Result,
							response.Comments.Count > 0 ? response.Comments[0] : "None");

			return response;
		}

		/// <summary>
		/// Gets the workflow state machine metadata.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the current user making the request.
		/// </param>
		/// <param name="parameters">
		/// The <see cref="WorkflowRequestParameters"/> specifying the requested workflow state
		/// machine(s).
		/// </param>
		/// <returns>
		/// The <see cref="Task{WorkflowMetadataResponse}"/> that will complete asynchronously with a <seealso
		/// cref="WorkflowMetadataResponse"/>.
		/// </returns>
		public async Task<WorkflowMetadataResponse>
			GetStateMachineMetadataAsync(DesktopUserContext userContext,
										 WorkflowRequestParameters parameters)
		{
			string apiPath = "/api/v3/Workflow/R_StateMachine";

			log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri,
							apiPath);

			var webClient =
				new ApiClient2 <WorkflowMetadataResponse>(new Uri(userContext.ServiceUri));

			parameters.UseHMAC = true;

			WorkflowMetadataResponse response =
				await webClient.FetchAsync(apiPath, parameters).ConfigureAwait(true);

			log.DebugFormat("GetStateMachineMetadataAsync Success:{0}, Result: {1}, Errors: {2}",
							response.Successful, response.Result,
							response.Comments.Count > 0 ? response.Comments[0] : "None");

			return response;
		}

		/// <summary>
		/// Gets the users workflow instances.
		/// </summary>
		/// <param name="userContext">
		/// The <see cref="DesktopUserContext"/> context of the user making the request.
		/// </param>
		/// <param name="parameters">
		/// The <see cref="WorkflowInstanceRequestParameters"/> specifying the operation.
		/// </param>
		/// <returns>
		/// The <see cref="WorkflowInstanceResponse"/>.
		/// </returns>
		public async Task<WorkflowInstanceResponse>
			GetUsersWorkflowInstancesAsync(DesktopUserContext userContext,
										   WorkflowInstanceRequestParameters parameters)
		{
			string apiPath = "/api/v3/Workflow/R_WorkflowInstances";

			log.DebugFormat("Calling Server: {0} Path: {1}", userContext.ServiceUri,
							apiPath);

			var webClient =
				new ApiClient2 <WorkflowInstanceResponse>(new Uri(userContext.ServiceUri));

			parameters.UseHMAC = true;

			WorkflowInstanceResponse response =
				await webClient.FetchAsync(apiPath, parameters).ConfigureAwait(true);

			log.DebugFormat("GetUsersWorkflowInstancesAsync Success:{0}, Result: {1}, Errors: {2}",
							response.Successful, response.Result,
							response.Comments.Count > 0 ? response.Comments[0] : "None");

			return response;
		}

		#endregion
	}
}
