/*
 * Keeps a desktop user's workflow models and in-progress workflow instances, fetched through a
 * shared static provider chosen by name when the service is constructed. Models are cached in
 * ModelsById and only the missing ones are requested. Instances are rebuilt against those cached
 * models, so LoadWorkflowModelsAsync must have cached every model an instance refers to before
 * LoadUserWorkflowInstancesAsync runs. Each request is built from the user context's login result.
 */
namespace CalmeMex.Desktop.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;

    using log4net;

    using CalmeMex.Desktop.Service.ServiceProvider;
    using CalmeMex.Model.Common.DesktopClient;
    using CalmeMex.Model.Common.V2Api;
    using CalmeMex.Workflow.Engine;
    using CalmeMex.Workflow.Engine.Service;

    public class MimevelWorkflowService
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Fields

        /// <summary>
        /// Supplies the login result sent with every request and is passed to each provider call;
        /// the second constructor rejects it when null or when it has no login result.
        /// </summary>
        private readonly DesktopUserContext _userContext;

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Static, so it is shared by every service object, and each call to the second constructor
        /// replaces it for all of them.
        /// </summary>
        public static IM1lWorkflowServiceProvider Provider { get; set; }

        /// <summary>
        /// Builds a new list from the cache on each read, so changes to the returned list do not
        /// touch ModelsById.
        /// </summary>
        public List<WorkflowModel> WorkflowModels
        {
            get
            {
                return this.ModelsById == null ? null : this.ModelsById.Values.ToList();
            }
        }

        public Dictionary<int, WorkflowModel> ModelsById { get; private set; }

        public List<WorkflowInstance> WorkflowInstances { get; private set; }

        #endregion // Properties

        #region Constructors

        public MimevelWorkflowService()
        {
            this.ModelsById = new Dictionary<int, WorkflowModel>();

            this.WorkflowInstances = new List<WorkflowInstance>();
        }

        /// <summary>
        /// Any provider name other than the two matched below, including null, leaves Provider set
        /// to null.
        /// </summary>
        public MimevelWorkflowService(DesktopUserContext userContext, string providerTypeName)
            : this()
        {
            log.Debug(string.Format("In WorkflowService ctr.  Provider is {0}", providerTypeName));

            this._userContext = userContext;

            if (this._userContext == null)
            {
                throw new ArgumentNullException("UserContext must be supplied");
            }

            if (this._userContext.LoginResult == null)
            {
                throw new ArgumentNullException("UserContext must have a LoginResults");
            }

            switch (providerTypeName)
            {
                case "LiveWorkflowProvider":
                    {
                        MimevelWorkflowService.Provider = new LiveWorkflowProvider();
                        break;
                    }
                case "TestWorkflowProvider":
                    {
                        MimevelWorkflowService.Provider = new TestWorkflowProvider();
                        break;
                    }
                default:
                    {
                        MimevelWorkflowService.Provider = null;
                        break;
                    }
            }
        }

        #endregion // Constructors

        #region Methods

        public async Task LoadWorkflowModelsAsync(List<int> entityStateModelIds)
        {
            await this.LoadWorkflowModelsAsync(entityStateModelIds, false).ConfigureAwait(false);
        }

        /// <summary>
        /// With forceReRead the cache is emptied first, so every listed ID is requested again.
        /// Otherwise only uncached IDs are sent: with models 1 and 2 cached, a request for [2, 3]
        /// asks the provider for 3 only. When the response is not successful, nothing is cached and
        /// no error is reported.
        /// </summary>
        public async Task LoadWorkflowModelsAsync(List<int> entityStateModelIds, bool forceReRead)
        {
            if (forceReRead)
            {
                this.ModelsById.Clear();
            }

            var payload = new WorkflowRequestParameters((LoginResult) this._userContext.LoginResult);

            foreach (var id in entityStateModelIds)
            {
                if (!this.ModelsById.ContainsKey(id))
                {
                    payload.RequestedEntityStateModelIds.Add(id);
                }
            }

            // Don't have to do anything if we have all of the models cached.
            if (payload.RequestedEntityStateModelIds.Count == 0)
            {
                return;
            }

            var response = await MimevelWorkflowService.Provider.GetStateMachineMetadataAsync(this._userContext, payload)
                .ConfigureAwait(true);

            if (response.Successful)
            {
                // Cache the models and build them
                foreach (var responseModel in response.Models)
                {
                    // Builds each model's tree before caching it, so cached models are always
                    // already built.
                    responseModel.BuildTree();
                    this.ModelsById.Add(responseModel.EntityStateModelId, responseModel);
                }
            }
        }

        /// <summary>
        /// Writes the target state into the instance's payload before sending, so the instance
        /// keeps that state value even if the provider call fails.
        /// </summary>
        public async Task<WorkflowExecutionResponse> ExecuteStateTransitionAsync(
            WorkflowInstance instance,
            WorkflowTransition transition)
        {
            // Before sending, set the instance->payload->stateValueId to the next required state
            instance.Payload.StateValueId = transition.ToStateValueId;

            var payload = new WorkflowInstanceRequestParameters((LoginResult) this._userContext.LoginResult)
                              {
                                  EntityStateModelId = instance.Model.EntityStateModelId,
                                  InstanceToProcess = instance
                              };

            return await MimevelWorkflowService.Provider.ExecuteStateTransitionAsync(this._userContext, payload)
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Asks only for in-progress instances and replaces WorkflowInstances with a new list
        /// instead of clearing it, so callers holding the old list keep its contents. After a
        /// failed or empty response the list stays empty and the result is logged.
        /// </summary>
        public async Task LoadUserWorkflowInstancesAsync()
        {
            var payload = new WorkflowInstanceRequestParameters((LoginResult) this._userContext.LoginResult)
                              {
                                  FetchOnlyInProgressInstances =
                                      true
                              };

            var response = await MimevelWorkflowService.Provider.GetUsersWorkflowInstancesAsync(this._userContext, payload)
                .ConfigureAwait(true);

            // Clear the current instances
            this.WorkflowInstances = new List<WorkflowInstance>();

            if (response.Successful && response.Instances != null)
            {
                // Add to the collection an entirely separate instance
                foreach (var responseInstance in response.Instances)
                {
                    // Throws if the instance's model was not cached by LoadWorkflowModelsAsync,
                    // because the dictionary indexer is used.
                    var newInstance = new WorkflowInstance(this.ModelsById[responseInstance.EntityStateModelId], responseInstance.Payload);

                    // Create the model's CurrentState
                    newInstance.CurrentState = newInstance.Model.States.FirstOrDefault(p => p.StateValueId == newInstance.Payload.StateValueId);

                    this.WorkflowInstances.Add(newInstance);
                }
            }
            else
            {
                log.Debug(string.Format("Error in LoadUserWorkflowInstancesAsync: {0}", response.Result));
            }
        }

        #endregion // Methods
    }
}
