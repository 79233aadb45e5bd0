using System.Collections.Generic;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;

namespace CalmeMex.EntraDirectory.Sync.Tests
{
    /// <summary>
    /// The CalmeMex API for the Entra directory sync: the routes the service calls (any other route, such as the SignalR hub's
    /// negotiation, gets a plain successful ApiBaseResponse)
    /// </summary>
    public sealed class CloudStandIn : CloudApiStandIn
    {
        public const string Metadata = "/api/v3/CloudDirectory/R_EdsMetadata";
        public const string Start = "/api/v3/CloudDirectory/FullSyncStart";
        public const string Upload = "/api/v3/CloudDirectory/CUD_CloudUsers";
        public const string End = "/api/v3/CloudDirectory/FullSyncEnd";

        /// <summary>The metadata R_EdsMetadata answers with</summary>
        public JObject EdsMetadata { get; set; } = new JObject();

        /// <summary>The GUIDs of the users and groups the cloud holds for the directory, which FullSyncStart answers with</summary>
        public List<string> ExistingGuids { get; set; } = new List<string>();

        protected override JObject AnswerTo(Call call, JObject answer)
        {
            switch (call.Route)
            {
                case Metadata:
                    answer["Payload"] = EdsMetadata;
                    break;
                case Start:
                    answer["ResultStatus"] = 1; // a sync may start
                    answer["Payload"] = new JArray(ExistingGuids);
                    break;
            }
            return answer;
        }
    }
}
