/*
 * Application-template versions of the bookmark types. The request parameters send a list of
 * templates with the common session fields. The response returns one
 * ApplicationTemplateModifyResult per template, and each result pairs a template with its own
 * ApiBaseResponse, so success per item can differ from the overall result.
 */
namespace CalmeMex.Model.Common.V2Api
{
    using System.Collections.Generic;
    using DesktopClient;

    public class ApplicationTemplateModifyResult
    {
        public DesktopApplicationTemplate Template { get; set; }

        public ApiBaseResponse Response { get; set; }

        /// <summary>
        /// When Response has been set to null, this reads as failed through a new
        /// ApiBaseResponse(false).
        /// </summary>
        public bool Successful => (Response ?? new ApiBaseResponse(false)).Successful;

        public ApplicationTemplateModifyResult()
        {
            Response = new ApiBaseResponse();
        }
    }

    public class ApplicationTemplateRequestParameters : RequestMessageBaseParameters
    {
        public List<DesktopApplicationTemplate> Templates { get; set; }
        public ApplicationTemplateRequestParameters()
            : base()
        {
            // Templates starts empty in both constructors, and the LoginResult overload also
            // copies the session and user identifiers first.
            Templates = new List<DesktopApplicationTemplate>();
        }

        public ApplicationTemplateRequestParameters(LoginResult loginResult)
            : base(loginResult)
        {
            Templates = new List<DesktopApplicationTemplate>();
        }
    }

    public class ApplicationTemplateResponse : ApiBaseResponse
    {
        public List<ApplicationTemplateModifyResult> ModifyResultTemplates { get; set; }

        public ApplicationTemplateResponse() : base()
        {
            ModifyResultTemplates = new List<ApplicationTemplateModifyResult>();
        }

        /// <summary>
        /// With true, the response starts with Successful set and ResultStatus 0. With false, it
        /// keeps the failed default of -1.
        /// </summary>
        public ApplicationTemplateResponse(bool defaultToSuccess) : base(defaultToSuccess)
        {
            ModifyResultTemplates = new List<ApplicationTemplateModifyResult>();
        }
    }
}
