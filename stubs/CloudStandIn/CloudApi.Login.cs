// Stands in for the CalmeMex cloud's web API: the logins of 006's Authentication (SAML SSO, the AD login) and the person key exchange.
// The connector's SAML identity provider (ApiSSOService, which 014 lacks) is served here too: it asserts the user whose directory agent
// was looked up by the user's GUID (the connector would take the Windows logon, which Mono lacks).
using System;
using System.Linq;
using System.Xml.Linq;
using CalmeMex.Crypto;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudApi
    {
        private static readonly XNamespace Protocol = "urn:oasis:names:tc:SAML:2.0:protocol", Assertion = "urn:oasis:names:tc:SAML:2.0:assertion";
        private string _lookedUpGuid;

        private void AddLoginRoutes()
        {
            On("/api/v3/SystemUser/GetUserAgentFromExternalIdentifier", call =>
            {
                var user = UserWith("Guid", (string)call.Body["Payload"]);
                if (user == null)
                    return Refused("No user of that external identifier");
                _lookedUpGuid = (string)user["Guid"];
                return new JObject { ["AccountId"] = Account["AccountId"], ["AccountDirectoryId"] = AdcMetadata["AccountDirectoryId"], ["AgentHostNameIp"] = Url + "/", ["AccountWhitelabelDomain"] = Account["WhitelabelDomain"] };
            });
            On("/api/v3/SAML/GetSamlAuthnRequest", call => new XElement(Protocol + "AuthnRequest", new XAttribute("ID", "_" + Guid.NewGuid().ToString("N")),
                new XAttribute("Version", "2.0"), new XAttribute("IssueInstant", DateTime.UtcNow.ToString("o")), new XAttribute("Subject", _lookedUpGuid ?? "")).ToString());
            On("/api/SAML/ApiSSOService", call =>
            {
                var request = XElement.Parse((string)call.Body["Payload"]);
                var user = UserWith("Guid", (string)request.Attribute("Subject"));
                if (user == null)
                    return Refused("No user to assert");
                return new XElement(Protocol + "Response", new XAttribute("InResponseTo", (string)request.Attribute("ID")),
                    new XElement(Assertion + "Assertion", new XElement(Assertion + "Subject", new XElement(Assertion + "NameID", (string)user["UserName"])))).ToString();
            });
            On("/api/v3/SAML/ReceiveSAMLResponse", call =>
            {
                var nameId = XElement.Parse((string)call.Body["Payload"]["SamlResponseXml"]).Descendants(Assertion + "NameID").FirstOrDefault();
                return NewSession(UserWith("UserName", (string)nameId), false);
            });
            On("/api/v3/ad/login", call => NewSession(UserWith("Guid", (string)call.Body["UserGuid"]), true));
            foreach (string route in new[] { "/api/v2/PersonKey/RequestPersonKeyEncryptionKey", "/api/PersonKey/RequestPersonKeyEncryptionKey" })
                On(route, call =>
                {
                    var request = call.Body["Payload"];
                    var user = UserWith("PartyId", (string)request["PartyId"]);
                    if (user == null)
                        return Refused("No such party");
                    return new JObject
                    {
                        ["DataSetInstanceId"] = request["DataSetInstanceId"], ["KeyStatusId"] = 103,
                        ["EncryptionKey"] = new RsaPemProvider((string)request["PublicKey"]).EncryptToBase64((string)user["PersonKeyKey"])
                    };
                });
        }

        private JObject UserWith(string property, string value) =>
            (Data["Users"] ?? new JArray()).OfType<JObject>().FirstOrDefault(u => value != null && string.Equals((string)u[property], value, StringComparison.OrdinalIgnoreCase));

        /// <summary>A new session of the user and its LoginResult3, as the Payload or as the whole answer</summary>
        private JToken NewSession(JObject user, bool whole)
        {
            if (user == null)
                return Refused("No such user");
            JObject session;
            lock (Data)
            {
                var sessions = (JArray)(Data["Sessions"] ?? (Data["Sessions"] = new JArray()));
                session = new JObject
                {
                    ["SessionIdentifier"] = Guid.NewGuid().ToString(), ["SystemUserId"] = user["SystemUserId"],
                    ["UserSessionId"] = sessions.Select(s => (int)s["UserSessionId"]).DefaultIfEmpty(0).Max() + 1
                };
                sessions.Add(session);
            }
            var vault = _vaults[(int)user["SystemUserId"]];
            JObject result;
            lock (vault)
                result = (JObject)LoginResult(vault, session);
            return whole ? new Reply { result.Properties() } : result;
        }
    }
}
