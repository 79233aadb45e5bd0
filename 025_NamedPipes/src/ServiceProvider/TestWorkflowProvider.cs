/*
 * Serves the workflow provider calls from memory, with no network or server contact.
 * ExecuteStateTransitionAsync and GetUsersWorkflowInstancesAsync ignore their arguments and return
 * a successful response built on a thread-pool task. GetStateMachineMetadataAsync checks the
 * requested state model ids and adds the model that BuildTemplateRequestModel deserializes from
 * embedded JSON only when id 1000 is among them. No state is kept between calls, so each metadata
 * request parses the JSON afresh and the methods may be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CalmeMex.Model.Common.V2Api;
using CalmeMex.Workflow.Engine;
using CalmeMex.Workflow.Engine.Service;

using Newtonsoft.Json;

/// <summary>
/// The CalmeMex.Desktop.Service.ServiceProvider namespace.
/// </summary>
namespace CalmeMex.Desktop.Service.ServiceProvider
{
	#region Usings
	#endregion

	/// <summary>
	/// The TestWorkflowProvider class.
	/// </summary>
	public class TestWorkflowProvider : IM1lWorkflowServiceProvider
	{
		#region Properties
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see
		/// cref="TestWorkflowProvider"/> class.
		/// </summary>
		public TestWorkflowProvider()
		{
		}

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
			// Both arguments are unused; the transition is neither validated nor applied, so every
			// call reports success whatever instance or state is requested.
			var response = await Task.Run(() =>
										  {
											  // Task.Run only moves construction of the response
											  // onto the thread pool, and ConfigureAwait(true)
											  // resumes on the caller's context afterwards.
											  return new
												  WorkflowExecutionResponse(true);
										  }).ConfigureAwait(true);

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
			GetStateMachineMetadataAsync(
				DesktopUserContext userContext,
				WorkflowRequestParameters parameters)
		{
			// The list is filled inside the Task.Run delegate and read only after the await
			// completes, so the two never touch it at the same time.
			List<WorkflowModel> models = new List <WorkflowModel>();

			await Task.Run(() =>
						   {
							   // Only model id 1000 is known here and any other ids are ignored.
							   // If RequestedEntityStateModelIds is null this throws inside the
							   // task, and the exception surfaces at the await.
							   if (parameters.RequestedEntityStateModelIds.Contains(1000))
							   {
								   models.Add(BuildTemplateRequestModel());
							   }
						   }).ConfigureAwait(false);

			// Success mirrors whether a model was found: requesting [1000] or [5, 1000] gives true
			// with one model, while [5] gives false with an empty Models list.
			var result = new WorkflowMetadataResponse(models.Count > 0)
			             {
						 Models=models
			             };

			return result;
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
			// As with transitions, the parameters are ignored and the response carries only a
			// successful flag, with no instances added here.
			var response = await Task.Run(() =>
										  {
											  return new
												  WorkflowInstanceResponse(true);
										  }).ConfigureAwait(true);

			return response;
		}

		/// <summary>
		/// Builds the state model for id 1000 by deserializing the JSON below with Json.NET,
		/// producing a new object on every call.
		/// </summary>
		private WorkflowModel BuildTemplateRequestModel()
		{
			WorkflowModel result = null;

			// The model has six states, 1000 to 1005, starting at 1000. State 1000 moves to 1001
			// under role 103; 1001 moves to 1002 or 1004, and 1002 to 1003 or 1005, all under role
			// 102. States 1003, 1004 and 1005 have no outbound transitions. Each transition
			// appears in its source's outbound list and its target's inbound list, and
			// StartingState repeats state 1000, so an edit must be made in every copy. FromState
			// and ToState are null; only the value ids link states.
			string stateMachineJson = @"
{
  ""EntityStateModelId"": 1000,
  ""Name"": ""User Template Request"",
  ""Description"": ""The state model to guide the requesting and creation of a new app template"",
  ""RootTableName"": ""DataSetInstanceTemplate"",
  ""States"": [
    {
      ""StateValueId"": 1000,
      ""Name"": ""Start"",
      ""OutboundTransitions"": [
        {
          ""StateTransitionid"": 1000,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1000,
          ""ToState"": null,
          ""ToStateValueId"": 1001,
          ""RequiredRoleIds"": [
            103
          ]
        }
      ],
      ""InboundTransitions"": []
    },
    {
      ""StateValueId"": 1001,
      ""Name"": ""Awaiting Approval"",
      ""OutboundTransitions"": [
        {
          ""StateTransitionid"": 1001,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1001,
          ""ToState"": null,
          ""ToStateValueId"": 1002,
          ""RequiredRoleIds"": [
            102
          ]
        },
        {
          ""StateTransitionid"": 1003,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1001,
          ""ToState"": null,
          ""ToStateValueId"": 1004,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ],
      ""InboundTransitions"": [
        {
          ""StateTransitionid"": 1000,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1000,
          ""ToState"": null,
          ""ToStateValueId"": 1001,
          ""RequiredRoleIds"": [
            103
          ]
        }
      ]
    },
    {
      ""StateValueId"": 1002,
      ""Name"": ""In Development"",
      ""OutboundTransitions"": [
        {
          ""StateTransitionid"": 1002,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1002,
          ""ToState"": null,
          ""ToStateValueId"": 1003,
          ""RequiredRoleIds"": [
            102
          ]
        },
        {
          ""StateTransitionid"": 1004,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1002,
          ""ToState"": null,
          ""ToStateValueId"": 1005,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ],
      ""InboundTransitions"": [
        {
          ""StateTransitionid"": 1001,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1001,
          ""ToState"": null,
          ""ToStateValueId"": 1002,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ]
    },
    {
      ""StateValueId"": 1003,
      ""Name"": ""Published"",
      ""OutboundTransitions"": [
      ],
      ""InboundTransitions"": [
        {
          ""StateTransitionid"": 1002,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1002,
          ""ToState"": null,
          ""ToStateValueId"": 1003,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ]
    },
    {
      ""StateValueId"": 1004,
      ""Name"": ""Rejected"",
      ""OutboundTransitions"": [
      ],
      ""InboundTransitions"": [
        {
          ""StateTransitionid"": 1003,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1001,
          ""ToState"": null,
          ""ToStateValueId"": 1004,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ]
    },
    {
      ""StateValueId"": 1005,
      ""Name"": ""Cancelled"",
      ""OutboundTransitions"": [
      ],
      ""InboundTransitions"": [
        {
          ""StateTransitionid"": 1004,
          ""RequiresReason"": false,
          ""FromState"": null,
          ""FromStateValueId"": 1002,
          ""ToState"": null,
          ""ToStateValueId"": 1005,
          ""RequiredRoleIds"": [
            102
          ]
        }
      ]
    }
  ],
  ""StartingState"": {
    ""StateValueId"": 1000,
    ""Name"": ""Start"",
    ""OutboundTransitions"": [
      {
        ""StateTransitionid"": 1000,
        ""RequiresReason"": false,
        ""FromState"": null,
        ""FromStateValueId"": 1000,
        ""ToState"": null,
        ""ToStateValueId"": 1001,
        ""RequiredRoleIds"": [
          103
        ]
      }
    ],
    ""InboundTransitions"": []
  }
}";

			// If the JSON is malformed, DeserializeObject throws, and the exception reaches the
			// metadata caller through the awaited task.
			result = JsonConvert.DeserializeObject <WorkflowModel>(stateMachineJson);

			return result;
		}

		#endregion
	}
}
