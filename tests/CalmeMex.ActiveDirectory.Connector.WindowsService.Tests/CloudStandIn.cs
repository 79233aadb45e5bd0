using System;
using System.Threading;
using CalmeMex.Tests.Shared;
using Newtonsoft.Json.Linq;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Tests
{
    /// <summary>
    /// The CalmeMex API for the connector: the routes the service calls
    /// </summary>
    public sealed class CloudStandIn : CloudApiStandIn
    {
        /// <summary>The metadata R_AdcMetadata answers with</summary>
        public JObject Metadata { get; set; } = new JObject();

        /// <summary>Whether CUD_AdObjectsWithoutCacheTable refuses each batch</summary>
        public volatile bool RefuseBatches;

        /// <summary>When set, FullSyncStart answers only once it is signalled</summary>
        public ManualResetEventSlim HoldFullSyncStart;

        protected override JObject AnswerTo(Call call, JObject answer)
        {
            switch (call.Route)
            {
                case "/api/v3/ad/R_AdcMetadata":
                    answer["Payload"] = Metadata;
                    break;
                case "/api/v3/ad/FullSyncStart":
                    HoldFullSyncStart?.Wait(TimeSpan.FromSeconds(60));
                    answer["ResultStatus"] = 1; // a sync may start
                    break;
                case "/api/v3/ad/CUD_AdObjectsWithoutCacheTable":
                    if (RefuseBatches)
                        answer = new JObject { ["Successful"] = false, ["ResultStatus"] = -1, ["Result"] = "Refused by the stand-in" };
                    break;
            }
            return answer;
        }
    }
}
