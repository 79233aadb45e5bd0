// Stands in for the CalmeMex cloud's web API: the routes of the users' programs (002, 009, 016, 024): sessions, the account's
// settings, and each user's vault, encrypted here from the data file's plain text with the project's own EncryptionMethods (009).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalmeMex.BookmarksList;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudApi
    {
        private readonly EncryptionMethods _encryption = new EncryptionMethods();
        private readonly Dictionary<int, Vault> _vaults = new Dictionary<int, Vault>();
        private RsaKeyPair _organisationRsa;

        /// <summary>A user's vault as the cloud keeps it: encrypted, as the programs fetch it and post it back</summary>
        private sealed class Vault
        {
            public JObject User;
            public JObject Identity;
            public JObject UserSecureAuthentication;
            public List<JObject> Instances = new List<JObject>();
        }

        private JObject Account => (JObject)Data["Account"] ?? new JObject();

        private void AddVaultRoutes()
        {
            _organisationRsa = _encryption.GenerateRsaKeyPair(1024);
            foreach (JObject user in Data["Users"] ?? new JArray())
                _vaults[(int)user["SystemUserId"]] = VaultOf(user);

            On("/api/v3/Service/GetPermittedBHODomains", call => Account["PermittedBHODomains"]);
            On("/api/Dictionary/", call =>
            {
                if (Data["SecureCache"]?[call.Route.Split('/').Last()] is JValue value)
                    return new JRaw(value.ToString(Formatting.None));
                call.Status = 404; // 024's ApiClient gives null for it, which AuthenticatePlugin expects of an unknown entry
                return Refused("No such entry");
            });
            On("/api/v3/account/FetchAccountFromCode", call => new JObject { ["ShortCode"] = Account["ShortCode"], ["BusinessName"] = Account["BusinessName"], ["WhitelabelDomain"] = Account["WhitelabelDomain"] });
            On("/api/v3/account/GetLoginResultFromSession", call => Session(call, LoginResult));
            On("/api/v3/SystemUser/GetLoggedInSystemUserIdentity", call => Session(call, (v, s) => v.Identity));
            On("/api/v2/UserSecureAuthenticationV2/GetFromSystemUserId", call => Session(call, (v, s) => v.UserSecureAuthentication));
            On("/api/v3/DataSetInstance/GetPartyDataSetInstances3", call => Session(call, (v, s) =>
            {
                call.Result = $"ok: {v.Instances.Count} instance(s)";
                return new JObject { ["GroupedDataSetInstances"] = new JObject(v.Instances.GroupBy(i => (string)i["DataSetId"]).Select(g => new JProperty(g.Key, new JArray(g)))) };
            }));
            On("/api/v3/Workgroup/GetPartyGroups", call => Session(call, (v, s) => new JArray()));
            On("/api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates", call => Session(call, (v, s) =>
                new JObject { ["DataSets"] = Account["DataSets"] ?? new JArray(), ["DataSetInstanceTemplates"] = Account["DataSetInstanceTemplates"] ?? new JArray() }));
            On("/api/v3/DataSetInstanceTemplate/GetCompiledSystemExceptions", call => Account["SiteExceptions"] ?? new JArray());
            On("/api/v3/Domain/GetDomainAccountListingRules", call => Account["DomainAccountListingRules"] ?? new JArray());
            On("/api/v3/PasswordPolicy/GetCompiledPasswordPolicies", call => Account["PasswordPolicies"] ?? new JArray());
            On("/api/v3/account/GetAccountSettings", call => Account["SettingTypeAreas"] ?? new JArray());
            On("/api/v3/AccountSettings/GetUserAccountSettingTypeAreas", call => Account["SettingTypeAreas"] ?? new JArray());
            On("/api/v3/PartyPreferences/R_Caller", call => Session(call, (v, s) => new JObject { ["Settings"] = v.User["PartySettings"] ?? new JArray() }));
            On("/api/v3/Audit/CreateAuditEntry", call =>
            {
                JToken entry = call.Body["Payload"];
                call.Result = $"ok: audit entry {entry["AuditEntryTypeId"]} ({entry["OutcomeLabel"]}) on {entry["TargetRootTable"]} {entry["TargetRootId"]}";
                return Store("AuditEntries", entry);
            });
            On("/api/v3/DataSetInstanceTemplate/CreateShadowITDiscoveryAlert", call => Store("ShadowITDiscoveryAlerts", call.Body["Payload"]));
            On("/api/v3/PartyPreferences/CU_Caller", call => Session(call, (v, s) =>
            {
                var settings = (JArray)(v.User["PartySettings"] ?? (v.User["PartySettings"] = new JArray()));
                foreach (var setting in call.Body["Payload"]["Settings"] ?? new JArray())
                    settings.Add(setting);
                return new JObject { ["Settings"] = settings };
            }));
            On("/api/v3/AccountAppAccessPolicy/CreateAccountAppAccessPolicyUnlockSession", call =>
            {
                var unlock = new JObject
                {
                    ["UserAuthenticationSessionId"] = ((JArray)Data["UnlockSessions"])?.Count + 1 ?? 1, ["ValidationCode"] = Guid.NewGuid().ToString("N"),
                    ["AccountAppAccessPolicyId"] = call.Body["Payload"], ["AccountId"] = Account["AccountId"]
                };
                Store("UnlockSessions", unlock);
                return unlock;
            });

            // the vault's updates: what the programs post is kept as it came and served back
            On("/api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", call => Session(call, (v, s) =>
                v.Instances.FirstOrDefault(i => (int)i["DataSetInstanceId"] == (int)call.Body["Payload"]["DataSetInstanceId"]) ?? Refused("No such data set instance")));
            On("/api/v3/DataSetInstance/CreateDataSetInstance", call => Session(call, (v, s) =>
            {
                var created = (JObject)call.Body["Payload"];
                created["DataSetInstanceId"] = _vaults.Values.SelectMany(o => o.Instances).Select(i => (int)i["DataSetInstanceId"]).DefaultIfEmpty(1000).Max() + 1;
                if (created["DataSetInstanceRole"] is JObject role)
                    role["DataSetInstanceRoleId"] = 10000 + (int)created["DataSetInstanceId"];
                v.Instances.Add(created);
                return created;
            }));
            On("/api/v3/DataSetInstance/UpdateDataSetInstance", call => Session(call, (v, s) =>
            {
                var updated = (JObject)call.Body["Payload"];
                int index = v.Instances.FindIndex(i => (int)i["DataSetInstanceId"] == (int)updated["DataSetInstanceId"]);
                if (index < 0)
                    return Refused("No such data set instance");
                v.Instances[index] = updated;
                return updated;
            }));
            On("/api/v3/DataSharing/FinaliseShare", call => Session(call, (v, s) =>
            {
                var share = (JObject)call.Body["Payload"];
                var role = v.Instances.Select(i => i["DataSetInstanceRole"] as JObject).FirstOrDefault(r => (int?)r?["DataSetInstanceRoleId"] == (int)share["DataSetInstanceRoleId"]);
                if (role == null)
                    return Refused("No such data set instance role");
                role["EncryptionKey"] = share["KeyValue"];
                role["KeyStatusId"] = 103;
                return Ok();
            }));
            On("/api/v3/DataSharing/NotifyRSAReady", call => Session(call, (v, s) => Ok()));
            On("/api/v3/DataSharing/ShareDataSetInstance", call => Session(call, (v, s) => Store("Shares", call.Body["Payload"])));
            On("/api/v3/Party/UpdatePersonPartyRsa", call => Session(call, (v, s) =>
            {
                v.Identity["PrivateRsaKey"] = call.Body["Payload"]["PrivateRsaKey"];
                v.Identity["PublicRsaKey"] = call.Body["Payload"]["PublicRsaKey"];
                return Ok();
            }));
            On("/api/v3/Party/UpdatePartyEncryptionVersion", call => Session(call, (v, s) =>
            {
                v.Identity["PartySalt"] = call.Body["Payload"]["PartySalt"];
                v.Identity["EncryptionVersion"] = call.Body["Payload"]["EncryptionVersion"];
                return Ok();
            }));
            On("/api/v2/UserSecureAuthenticationV2/UpdateRsa", call => Session(call, (v, s) =>
            {
                v.UserSecureAuthentication["PrivateRsaKey"] = call.Body["Payload"]["PrivateRsaKey"];
                v.UserSecureAuthentication["PublicRsaKey"] = call.Body["Payload"]["PublicRsaKey"];
                return v.UserSecureAuthentication;
            }));
        }

        /// <summary>
        /// Answers for the vault of the session the request names (its SessionIdentifier, as a login gave it or as the data file holds it)
        /// </summary>
        private JToken Session(Call call, Func<Vault, JObject, JToken> answer)
        {
            string sessionIdentifier = (string)call.Body["SessionIdentifier"];
            var session = (Data["Sessions"] ?? new JArray()).FirstOrDefault(s => sessionIdentifier != null && (string)s["SessionIdentifier"] == sessionIdentifier);
            if (session == null || !_vaults.TryGetValue((int)session["SystemUserId"], out Vault vault))
                return Refused("No such session");
            lock (vault)
                return answer(vault, (JObject)session);
        }

        /// <summary>What a login gives (LoginResult3): the session, the user, the account and the organisation's public key</summary>
        private JToken LoginResult(Vault vault, JObject session)
        {
            var user = vault.User;
            return new JObject
            {
                ["Successful"] = true,
                ["ResultStatus"] = 0,
                ["SessionIdentifier"] = session["SessionIdentifier"],
                ["UserSessionId"] = session["UserSessionId"],
                ["SystemUserIdentifier"] = user["SystemUserIdentifier"],
                ["SystemUserId"] = user["SystemUserId"],
                ["UserName"] = user["UserName"],
                ["User"] = new JObject
                {
                    ["PartyId"] = user["PartyId"], ["AccountId"] = Account["AccountId"], ["SystemUserId"] = user["SystemUserId"],
                    ["Email"] = user["UserName"], ["FirstName"] = user["FirstName"], ["LastName"] = user["LastName"], ["IsActive"] = true
                },
                ["AccountId"] = Account["AccountId"],
                ["OrganisationPartyId"] = Account["OrganisationPartyId"],
                ["OrganisationPublicRsaKey"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(_organisationRsa.PublicKeyPem)),
                ["EncryptionVersion"] = vault.Identity["EncryptionVersion"],
                ["ShortCode"] = Account["ShortCode"],
                ["BusinessName"] = Account["BusinessName"],
                ["AccountWhitelabelDomain"] = Account["WhitelabelDomain"],
                ["ActiveUsaId"] = user["UserSecureAuthenticationId"],
                ["PersonKeyDsiId"] = vault.Instances.FirstOrDefault(i => (int)i["DataSetId"] == 96)?["DataSetInstanceId"] ?? 0,
                ["AccountServices"] = Account["Services"] ?? new JArray()
            };
        }

        /// <summary>
        /// The user's vault from the data file's plain text: the person key (data set 96, element 98) encrypted with the person key's key,
        /// that key with the passphrase; the party's RSA key pair (made here) with the person key; web bookmarks (99: 100 title, 101 URL,
        /// 102 username and 103 password encrypted with the instance's key, 124 script), desktop bookmarks (100: 110 title, 112 username and
        /// 113 password encrypted with the instance's key, 124 script, 131 path, 132 arguments, 133 allow OS launch) and SAML apps (95),
        /// each key encrypted with the person key
        /// </summary>
        private Vault VaultOf(JObject user)
        {
            byte[] salt = Convert.FromBase64String((string)user["Salt"]);
            byte[] personKey = Convert.FromBase64String((string)user["PersonKey"]);
            byte[] personKeyKey = Convert.FromBase64String((string)user["PersonKeyKey"]);
            string Encrypt(string text, byte[] key) => text == null ? null : Convert.ToBase64String(_encryption.Encrypt(text, key));
            string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            RsaKeyPair partyRsa = _encryption.GenerateRsaKeyPair(1024), userSecureAuthenticationRsa = _encryption.GenerateRsaKeyPair(1024);
            int partyId = (int)user["PartyId"], userSecureAuthenticationId = (int)user["UserSecureAuthenticationId"];

            var vault = new Vault
            {
                User = user,
                Identity = new JObject
                {
                    ["AccountId"] = Account["AccountId"], ["EncryptionVersion"] = 3, ["PartyId"] = partyId, ["PartySalt"] = user["Salt"],
                    ["PrivateRsaKey"] = Encrypt(Base64(partyRsa.PrivateKeyPem), personKey), ["PublicRsaKey"] = Base64(partyRsa.PublicKeyPem),
                    ["SystemUserId"] = user["SystemUserId"], ["Username"] = user["UserName"]
                },
                UserSecureAuthentication = new JObject
                {
                    ["PrivateRsaKey"] = Convert.ToBase64String(_encryption.Encrypt(Base64(userSecureAuthenticationRsa.PrivateKeyPem), (string)user["Passphrase"], salt)),
                    ["PublicRsaKey"] = Base64(userSecureAuthenticationRsa.PublicKeyPem),
                    ["SystemUserId"] = user["SystemUserId"], ["UserSecureAuthenticationId"] = userSecureAuthenticationId
                }
            };

            JObject Instance(int dataSetId, int id, string encryptionKey, params (int element, string value)[] elements) => new JObject
            {
                ["DataSetId"] = dataSetId, ["DataSetInstanceId"] = id, ["EncryptingPartyId"] = partyId, ["OwningPartyId"] = partyId, ["OwningPartyName"] = user["UserName"],
                ["DataSetInstanceRole"] = new JObject
                {
                    ["DataSetInstanceId"] = id, ["DataSetInstanceRoleId"] = 10000 + id, ["DataSetInstanceRoleTypeId"] = 100, ["EncryptionKey"] = encryptionKey, ["KeyStatusId"] = 103,
                    ["Permissions"] = 2047, ["UserSecureAuthenticationId"] = userSecureAuthenticationId
                },
                ["DataElementInstances"] = new JArray(elements.Where(e => e.value != null).Select(e => new JObject { ["DataElementInstanceId"] = id * 1000 + e.element, ["DataElementId"] = e.element, ["Value"] = e.value }))
            };

            vault.Instances.Add(Instance(96, (int)user["PersonKeyDataSetInstanceId"],
                Convert.ToBase64String(_encryption.Encrypt(Convert.ToBase64String(personKeyKey), (string)user["Passphrase"], salt)),
                (98, Encrypt(Convert.ToBase64String(personKey), personKeyKey))));
            foreach (JObject bookmark in user["Bookmarks"] ?? new JArray())
            {
                byte[] key = Convert.FromBase64String((string)bookmark["Key"]);
                vault.Instances.Add(Instance(99, (int)bookmark["DataSetInstanceId"], Encrypt((string)bookmark["Key"], personKey),
                    (100, (string)bookmark["Title"]), (101, (string)bookmark["URL"]), (102, Encrypt((string)bookmark["Username"], key)),
                    (103, Encrypt((string)bookmark["Password"], key)), (124, (string)bookmark["Script"])));
            }
            foreach (JObject bookmark in user["DesktopBookmarks"] ?? new JArray())
            {
                byte[] key = Convert.FromBase64String((string)bookmark["Key"]);
                vault.Instances.Add(Instance(100, (int)bookmark["DataSetInstanceId"], Encrypt((string)bookmark["Key"], personKey),
                    (110, (string)bookmark["Title"]), (112, Encrypt((string)bookmark["Username"], key)), (113, Encrypt((string)bookmark["Password"], key)),
                    (124, (string)bookmark["Script"]), (131, (string)bookmark["Path"]), (132, (string)bookmark["Arguments"]), (133, (string)bookmark["AllowOsLaunch"])));
            }
            foreach (JObject app in user["SamlApps"] ?? new JArray())
                vault.Instances.Add(Instance(95, (int)app["DataSetInstanceId"], Encrypt((string)app["Key"], personKey), (95, (string)app["Title"]), (96, (string)app["URL"])));
            return vault;
        }
    }
}
