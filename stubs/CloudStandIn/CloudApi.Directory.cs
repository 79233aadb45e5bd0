// Stands in for the CalmeMex cloud's web API: the routes of the directory connectors (005 with 014, 023), their metadata, full syncs
// (the users, groups and OUs they post are kept by GUID) and their local caches' "since" fetches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudApi
    {
        /// <summary>The metadata R_AdcMetadata answers with</summary>
        public JObject AdcMetadata
        {
            get => (JObject)Data["AdcMetadata"] ?? new JObject();
            set => Data["AdcMetadata"] = value;
        }

        /// <summary>The metadata R_EdsMetadata answers with</summary>
        public JObject EdsMetadata
        {
            get => (JObject)Data["EdsMetadata"] ?? new JObject();
            set => Data["EdsMetadata"] = value;
        }

        /// <summary>
        /// The users, groups and OUs the cloud holds for a directory ("ad/7": the AD directory 7, "CloudDirectory/11": the Entra one), by GUID:
        /// what earlier syncs posted
        /// </summary>
        private JObject DirectoryObjects(string directory)
        {
            var all = (JObject)(Data["DirectoryObjects"] ?? (Data["DirectoryObjects"] = new JObject()));
            return (JObject)(all[directory] ?? (all[directory] = new JObject()));
        }

        private static string DirectoryOf(Call call) =>
            call.Route.Split('/')[3] + "/" + (call.Body["Payload"]?["AccountDirectoryId"] ?? call.Body["Payload"]?["CloudDirectoryId"]);

        /// <summary>The GUIDs of the users and groups the cloud holds for the Entra directory (EdsMetadata's), which its FullSyncStart answers with</summary>
        public List<string> ExistingGuids
        {
            get
            {
                lock (Data)
                    return DirectoryObjects("CloudDirectory/" + EdsMetadata["CloudDirectoryId"]).Properties().Select(p => p.Name).ToList();
            }
            set
            {
                lock (Data)
                    DirectoryObjects("CloudDirectory/" + EdsMetadata["CloudDirectoryId"]).Replace(new JObject(value.Select(guid => new JProperty(guid, new JObject { ["Guid"] = guid }))));
            }
        }

        /// <summary>Whether the batch uploads are refused</summary>
        public volatile bool RefuseBatches;

        /// <summary>When set, FullSyncStart answers only once it is signalled</summary>
        public ManualResetEventSlim HoldFullSyncStart;

        private void AddDirectoryRoutes()
        {
            On("/api/v3/ad/R_AdcMetadata", call => AdcMetadata);
            On("/api/v3/CloudDirectory/R_EdsMetadata", call => EdsMetadata);
            On("/api/v3/HmacPing/ServerTime", call => Ok());
            foreach (string directory in new[] { "ad", "CloudDirectory" })
            {
                On($"/api/v3/{directory}/FullSyncStart", FullSyncStart);
                On($"/api/v3/{directory}/FullSyncEnd", StoreObjects);
            }
            On("/api/v3/ad/CUD_AdObjectsWithoutCacheTable", call => RefuseBatches ? Refused("Refused by the stand-in") : StoreObjects(call));
            On("/api/v3/CloudDirectory/CUD_CloudUsers", call => RefuseBatches ? Refused("Refused by the stand-in") : StoreObjects(call));

            // the local caches' fetches (LocalCacheUpdateJob): the changes listed in the data file's LocalCache under the route's name
            foreach (string route in new[] { "account/FetchAccountSettingsSince", "DataSetInstance/FetchDataSetInstancesSince", "DataSetInstance/FetchDataSetInstanceRolesSince",
                         "DataSetInstanceTemplate/FetchDataSetTemplatesSince", "DataSetInstanceTemplate/FetchCompiledSystemExceptionsSince", "Party/FetchPartiesSince",
                         "Party/FetchPartyRolesSince", "PartyPreferences/FetchPartySettingsSince", "SystemUser/FetchSystemUsersSince" })
                On("/api/v3/" + route, call => Since(call, route.Split('/')[1]));
            On("/api/v3/AdcSeeding/FetchSeedingSince", call => Data["LocalCache"]?["FetchSeedingSince"] ?? new JObject());
            On("/api/v3/AdcSeeding/CreateBookmarkCacheAudit", call => Store("BookmarkCacheAudits", call.Body["Payload"]));
        }

        private JToken FullSyncStart(Call call)
        {
            HoldFullSyncStart?.Wait(TimeSpan.FromSeconds(60));
            List<string> guids;
            lock (Data)
                guids = DirectoryObjects(DirectoryOf(call)).Properties().Select(p => p.Name).ToList();
            call.Result = $"a sync may start; {guids.Count} GUID(s) held for {DirectoryOf(call)}";
            return Ok(new JArray(guids), 1);
        }

        /// <summary>Keeps the posted users, groups and OUs by GUID and drops the deleted ones</summary>
        private JToken StoreObjects(Call call)
        {
            var payload = (JObject)call.Body["Payload"] ?? new JObject();
            var counts = new List<string>();
            JObject held;
            lock (Data)
            {
                held = DirectoryObjects(DirectoryOf(call));
                foreach (var list in payload.Properties().Where(p => p.Value is JArray))
                {
                    bool deleted = list.Name.Contains("Deleted");
                    foreach (var o in list.Value.OfType<JObject>().Where(o => o["Guid"] != null))
                    {
                        if (deleted)
                            held.Remove((string)o["Guid"]);
                        else
                            held[(string)o["Guid"]] = o;
                    }
                    counts.Add($"{((JArray)list.Value).Count} {list.Name}");
                }
            }
            call.Result = "ok: " + string.Join(", ", counts) + $"; {held.Count} object(s) held for {DirectoryOf(call)}";
            return Ok();
        }

        /// <summary>A page of the changes since the request's time, as AbstractSinceResponseModel</summary>
        private JToken Since(Call call, string name)
        {
            var request = (JObject)call.Body["Payload"] ?? new JObject();
            int skip = (int?)request["Pagination"]?["Skip"] ?? 0, take = (int?)request["Pagination"]?["Take"] ?? int.MaxValue;
            var changed = new JArray(((JArray)Data["LocalCache"]?[name] ?? new JArray()).Skip(skip).Take(take));
            call.Result = $"ok: {changed.Count} changed";
            return new JObject { ["Changed"] = changed, ["Deleted"] = new JArray(), ["Pagination"] = request["Pagination"], ["Since"] = request["Since"] };
        }

        /// <summary>Keeps what a program posted in the data's list of that name</summary>
        private JToken Store(string list, JToken item)
        {
            lock (Data)
                ((JArray)(Data[list] ?? (Data[list] = new JArray()))).Add(item);
            return Ok();
        }
    }
}
