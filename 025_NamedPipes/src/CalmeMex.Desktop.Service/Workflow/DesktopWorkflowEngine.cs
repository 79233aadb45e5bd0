/*
 * Runs a workflow instance's state transitions on the desktop by passing each one to
 * MimevelWorkflowService and copying the outcome back onto the engine.
 */
using System;
using System.Threading.Tasks;
using CalmeMex.Workflow.Engine;

namespace CalmeMex.Desktop.Service.Workflow
{
    public class DesktopWorkflowEngine : WorkflowEngineBase
    {
        #region Fields

        private readonly MimevelWorkflowService _workflowService;

        #endregion // Fields

        #region Constructors

        public DesktopWorkflowEngine(MimevelWorkflowService workflowService, WorkflowInstance instance) : base(instance)
        {
            this._workflowService = workflowService;
        }

        #endregion // Constructors

        #region Methods

        protected override async Task ExecuteStateTransitionAsync(WorkflowTransition transition)
        {
            var rsp = await this._workflowService.ExecuteStateTransitionAsync(this.Instance, transition).ConfigureAwait(true);

            // Only a successful response replaces the payload with the server's version; otherwise
            // the payload keeps the target state set by the service.
            if (rsp.Successful)
            {
                this.Instance.Payload = rsp.Instance.Payload;
            }

            this.HasError = !rsp.Successful;
            // Set on every call, so a success also overwrites any earlier error text with the
            // response's result.
            this.ErrorMessage = rsp.Result;
        }

        #endregion // Methods
    }
}
