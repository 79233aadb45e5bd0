// Stands in for the CalmeMex cloud's web API: the routes of the directory connectors (005 with 014, 023), their metadata, full syncs
// (the users, groups and OUs they post are kept by GUID), their local caches' "since" fetches and their part in sharing keys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CalmeMex.Crypto;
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
            On("/api/v3/ad/R_AdcMetadata", call => WithAccountKey(AdcMetadata));
            On("/api/v3/CloudDirectory/R_EdsMetadata", call => WithAccountKey(EdsMetadata));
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
            On("/api/v3/AdcSeeding/FetchSeedingSince", call => Data["LocalCache"]?["FetchSeedingSince"] ?? new JObject
            {
                ["AccountSettingTypes"] = new JArray(), ["DataElements"] = new JArray(), ["DataSets"] = new JArray(), ["PartySettingTypes"] = new JArray(), ["SettingTypeAreas"] = new JArray()
            });
            On("/api/v3/AdcSeeding/CreateBookmarkCacheAudit", call => Store("BookmarkCacheAudits", call.Body["Payload"]));
            On("/api/v2/SAML/AccountAgentCertificate", call => Account["AgentCertificate"] ?? new JObject { ["AccountId"] = Account["AccountId"] });
            On("/api/v3/SecureCache/ConsumeSecureCache", call =>
            {
                lock (Data)
                {
                    var entry = ((JObject)Data["SecureCache"])?.Property((string)call.Body["Payload"]);
                    entry?.Remove();
                    return entry?.Value ?? Refused("No such entry");
                }
            });

            // the connector's part in sharing: the person key's admin role, its key encrypted with the account's security token (key status
            // 103, as the connector decrypts it), and the roles the data file lists to initialise, whose keys it re-encrypts for their users
            On("/api/v2/PersonKey/RequestPersonKeyAdminRole", call =>
            {
                var request = call.Body["Payload"];
                var user = UserWith("PartyId", (string)request["PartyId"]);
                if (user == null || Account["SecurityToken"] == null)
                    return Refused("No such party, or no security token");
                return PersonKeyAdminRole(user, (int)request["DataSetInstanceId"]);
            });
            On("/api/v3/DataSetInstance/GetDataSetInstanceRolesToInitialise", call =>
            {
                var roles = (JArray)Data["RolesToInitialise"] ?? new JArray();
                call.Result = $"ok: {roles.Count} role(s)";
                return new Reply { ["Successful"] = true, ["ResultStatus"] = 0, ["Items"] = roles, ["ReturnedResultCount"] = roles.Count, ["TotalAvailableResultCount"] = roles.Count };
            });
            On("/api/v3/DataSharing/BulkInitialiseShare", call =>
            {
                foreach (var share in call.Body["Payload"] ?? new JArray())
                {
                    var role = _vaults.Values.SelectMany(v => v.Instances).Select(i => i["DataSetInstanceRole"] as JObject).FirstOrDefault(r => (int?)r?["DataSetInstanceRoleId"] == (int)share["DataSetInstanceRoleId"]);
                    if (role != null)
                    {
                        role["EncryptionKey"] = share["KeyValue"];
                        role["KeyStatusId"] = 102; // encrypted with the user's public RSA key, awaiting the user's finalisation
                    }
                    lock (Data)
                        ((JArray)Data["RolesToInitialise"])?.Where(r => (int)r["DataSetInstanceRoleId"] == (int)share["DataSetInstanceRoleId"]).ToList().ForEach(r => r.Remove());
                }
                return Ok();
            });
        }

        /// <summary>The organisation's (administrator's) role on a user's person key: its key encrypted with the account's security token</summary>
        private JObject PersonKeyAdminRole(JObject user, int dataSetInstanceId) => new JObject
        {
            ["DataSetInstanceId"] = dataSetInstanceId, ["DataSetInstanceRoleId"] = 20000 + dataSetInstanceId, ["DataSetInstanceRoleTypeId"] = 101, ["KeyStatusId"] = 103,
            ["EncryptionKey"] = AesHelper.EncryptToBase64((string)user["PersonKeyKey"], (string)Account["SecurityToken"]),
            ["FromPartyId"] = user["PartyId"], ["ToPartyId"] = Account["OrganisationPartyId"]
        };

        /// <summary>
        /// The metadata, with the account's private RSA key encrypted with the account's security token (as the connectors decrypt it) when
        /// the data file gives the token
        /// </summary>
        private JObject WithAccountKey(JObject metadata)
        {
            if (Account["SecurityToken"] == null || metadata["EncryptedAccountPrivateKeyPem"] != null)
                return metadata;
            var answer = (JObject)metadata.DeepClone();
            answer["EncryptedAccountPrivateKeyPem"] = AesHelper.EncryptToBase64(Convert.ToBase64String(Encoding.UTF8.GetBytes(_organisationRsa.PrivateKeyPem)), (string)Account["SecurityToken"]);
            return answer;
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
            int skip = (int?)(request["Pagination"] as JObject)?["Skip"] ?? 0, take = (int?)(request["Pagination"] as JObject)?["Take"] ?? int.MaxValue;
            var changed = new JArray(((JArray)Data["LocalCache"]?[name] ?? Cached(name, (string)request["PublicKeyPem"])).Skip(skip).Take(take));
            call.Result = $"ok: {changed.Count} changed";
            return new JObject { ["Changed"] = changed, ["Deleted"] = new JArray(), ["Pagination"] = request["Pagination"], ["Since"] = request["Since"] };
        }

        /// <summary>
        /// What a connector's local cache holds when the data file lists nothing under the route's name: the users, their parties and the
        /// organisation's, their data set instances and roles (with the organisation's role on each person key when the data file gives the
        /// security token), each role's key encrypted (RSA, OAEP) with the public key the fetch sent, but for a key already so encrypted (102)
        /// </summary>
        private JArray Cached(string name, string publicKeyPem)
        {
            lock (Data)
            {
                var vaults = _vaults.Values.ToList();
                var roles = vaults.SelectMany(v => v.Instances).Select(i => (JObject)i["DataSetInstanceRole"]?.DeepClone()).Where(r => r != null)
                    .Concat(Account["SecurityToken"] == null ? new JObject[0] : vaults.Select(v => PersonKeyAdminRole(v.User, (int)v.User["PersonKeyDataSetInstanceId"])));
                switch (name)
                {
                    case "FetchSystemUsersSince":
                        return new JArray(vaults.Select(v => new JObject { ["SystemUserId"] = v.User["SystemUserId"], ["Identifier"] = v.User["SystemUserIdentifier"], ["PartyId"] = v.User["PartyId"], ["Username"] = v.User["UserName"] }));
                    case "FetchPartiesSince":
                        return new JArray(vaults.Select(v => new JObject
                        {
                            ["PartyId"] = v.User["PartyId"], ["PartyTypeId"] = 100, ["EncryptionVersion"] = v.Identity["EncryptionVersion"], ["ExternalGUID"] = v.User["Guid"], ["ExternalIdentifier"] = v.User["UserName"],
                            ["Name"] = $"{v.User["FirstName"]} {v.User["LastName"]}", ["EncryptedPrivateKey"] = v.Identity["PrivateRsaKey"], ["PublicKey"] = v.Identity["PublicRsaKey"], ["PartySaltBase64"] = v.Identity["PartySalt"]
                        }).Append(new JObject
                        {
                            ["PartyId"] = Account["OrganisationPartyId"], ["PartyTypeId"] = 101, ["Name"] = Account["BusinessName"],
                            ["PublicKey"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(_organisationRsa.PublicKeyPem))
                        }));
                    case "FetchDataSetInstancesSince":
                        return new JArray(vaults.SelectMany(v => v.Instances).Select(i => { var instance = (JObject)i.DeepClone(); instance.Remove("DataSetInstanceRole"); return instance; }));
                    case "FetchDataSetInstanceRolesSince":
                        using (var rsa = new RSACryptoServiceProvider { PersistKeyInCsp = false })
                        {
                            if (publicKeyPem != null)
                                rsa.LoadPublicKeyPEM(publicKeyPem);
                            return new JArray(roles.Select(r =>
                            {
                                if (publicKeyPem != null && !string.IsNullOrEmpty((string)r["EncryptionKey"]) && (int?)r["KeyStatusId"] != 102)
                                    r["EncryptionKey"] = Convert.ToBase64String(rsa.Encrypt(Convert.FromBase64String((string)r["EncryptionKey"]), true));
                                var instance = vaults.SelectMany(v => v.Instances).First(i => (int)i["DataSetInstanceId"] == (int)r["DataSetInstanceId"]);
                                r["FromPartyId"] = r["FromPartyId"] ?? instance["EncryptingPartyId"];
                                r["ToPartyId"] = r["ToPartyId"] ?? instance["EncryptingPartyId"];
                                return r;
                            }));
                        }
                }
                return new JArray();
            }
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
