/*
 * Resolves the authenticated caller against a local cache through two authorized v3 endpoints.
 * Both require the cache to be enabled and a principal to be present. Both match the user's party
 * by the external GUID taken from the identity, and take the first account and first organisation
 * party found. GetLoggedInSystemUserIdentity returns the matched party's keys and identifiers.
 * LogIn also requires the cache to be decryptable and locates the Account role of the data set
 * instance the user owns. It then asks an encryption responder for a person key key for the
 * caller's public key. Failures return a response whose Successful is never set true, with status
 * 200, 401, 404 or 500 depending on where the flow stops.
 */
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.Logging;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SystemUser;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    /// <summary>
    /// The Route attributes below append to this prefix, giving
    /// api/v3/SystemUser/GetLoggedInSystemUserIdentity and api/v3/SystemUser/LogIn.
    /// </summary>
    [RoutePrefix("api/v3/SystemUser")]
    public class SystemUserController : AbstractConfiguredController
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        [AcceptVerbs("FETCH", "POST")]
        [Route("GetLoggedInSystemUserIdentity")]
        [Authorize]
        public HttpResponseMessage GetLoggedInSystemUserIdentity([FromBody]RequestMessageBaseParametersV3 parameters)
        {
            _logger.Debug($"Entered GetLoggedInSystemUserIdentity.");

            // Created before any check, so every exit path, including the catch, returns this same
            // object; Payload stays unset unless all lookups succeed.
            ApiBaseResponse<SystemUserIdentityModel> response = new ApiBaseResponse<SystemUserIdentityModel>();

            // A disabled cache yields HTTP 200 rather than an error status, so callers must
            // inspect Successful to tell it from a match.
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetLoggedInSystemUserIdentity with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

            if (RequestContext.Principal == null)
            {
                _logger.Debug("Left GetLoggedInSystemUserIdentity with a failure response as it is unauthorised.");
                return Request.CreateResponse(HttpStatusCode.Unauthorized, response);
            }

            try
            {
                // The identity's Guid is what links the request to a cached party through
                // ExternalGUID.
                UserFromIIdentity user = new UserFromIIdentity(RequestContext.Principal.Identity);

                using (PersistentData.LocalCache localCache = new PersistentData.LocalCache())
                {
                    // FirstOrDefault has no ordering here, so with several accounts or
                    // organisation parties the one picked depends on the cache's enumeration
                    // order.
                    PersistentData.Account account = localCache.Accounts.FirstOrDefault();
                    PersistentData.Party organisation = localCache.Parties.FirstOrDefault(o => o.PartyTypeId== PersistentData.PartyType.Organisation);
                    PersistentData.Party userParty = localCache.Parties.FirstOrDefault(o => o.ExternalGUID == user.Guid);

                    // The guard keeps the SystemUsers query from dereferencing userParty when no
                    // party has the caller's GUID.
                    PersistentData.SystemUser systemUser = userParty != null ? localCache.SystemUsers.FirstOrDefault(o => o.PartyId == userParty.PartyId) : null;

                    // All three must be present; a missing account or organisation fails the
                    // request even when the user itself is known.
                    if (account != null && organisation != null && systemUser != null)
                    {
                        _logger.Debug($"GetLoggedInSystemUserIdentity found system user {systemUser.Username} by external GUID.");
                        response.Payload = new SystemUserIdentityModel()
                        {
                            AccountDirectoryId = AccountDirectoryId,
                            AccountId = account.AccountId,
                            EncryptionVersion = userParty.EncryptionVersion,
                            OrganisationId = organisation.PartyId,
                            PartyId = userParty.PartyId,
                            PartySalt = userParty.Salt,
                            PrivateRsaKey = userParty.PrivateRsaKey,
                            PublicRsaKey = userParty.PublicRsaKey,
                            SystemUserId = systemUser.SystemUserId,
                            Username = systemUser.Username
                        };
                        response.Successful = true;
                    }
                    else
                    {
                        // Falls through to the HTTP 200 return below with Payload unset.
                        _logger.Debug($"GetLoggedInSystemUserIdentity didn't find the system user by external GUID.");
                    }
                }

                _logger.Debug($"Left GetLoggedInSystemUserIdentity with a {(response.Successful ? "success" : "failure")} response.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                // The exception is swallowed without logging its details, and the response is
                // returned as it stood, with HTTP 500.
                _logger.Debug($"Left GetLoggedInSystemUserIdentity with a failure response.");
                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }

        [AcceptVerbs("FETCH", "POST")]
        [Route("LogIn")]
        [Authorize]
        public HttpResponseMessage LogIn([FromBody]RequestMessageBaseParameters<PersonKeyRequestModel> parameters)
        {
            _logger.Debug($"Entered LogIn.");

            ApiBaseResponse<LoginResult3> response = new ApiBaseResponse<LoginResult3>();
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left LogIn with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

            if (RequestContext.Principal == null)
            {
                _logger.Debug("Left LogIn with a failure response as it is unauthorised.");
                return Request.CreateResponse(HttpStatusCode.Unauthorized, response);
            }

            try
            {
                UserFromIIdentity user = new UserFromIIdentity(RequestContext.Principal.Identity);

                using (PersistentData.LocalCache localCache = new PersistentData.LocalCache())
                {
                    PersistentData.DataSetInstanceRole dsiRole = null;

                    PersistentData.Account account = null;
                    PersistentData.Party organisation = null;
                    PersistentData.Party userParty = null;
                    PersistentData.SystemUser systemUser = null;

                    // When the cache cannot decrypt, all four lookups stay null and the request
                    // ends in the same 404 as an unknown user.
                    if (localCache.CanDecrypt)
                    {
                        account = localCache.Accounts.FirstOrDefault();
                        organisation = localCache.Parties.FirstOrDefault(o => o.PartyTypeId == PersistentData.PartyType.Organisation);
                        userParty = localCache.Parties.FirstOrDefault(o => o.ExternalGUID == user.Guid);
                        systemUser = userParty != null ? localCache.SystemUsers.FirstOrDefault(o => o.PartyId == userParty.PartyId) : null;
                    }

                    // Unlike GetLoggedInSystemUserIdentity, a failed match here returns 404 rather
                    // than 200.
                    if (account == null || organisation == null || userParty == null || systemUser == null)
                    {
                        _logger.Debug($"LogIn didn't find an account, org, party or system user for {user.UPN}.");
                        return Request.CreateResponse(HttpStatusCode.NotFound, response);
                    }
                    else
                    {
                        _logger.Debug($"LogIn found the account, organisation, party, and system user {systemUser.Username} by external GUID.");

                        // First step of a two-step lookup finds the data set instance where the
                        // user's party holds the Owner role with a UserSecureAuthenticationId set.
                        // When no such role exists, dataSetInstanceId is null and the next query
                        // runs with that null value.
                        int? dataSetInstanceId = localCache.DataSetInstanceRoles.FirstOrDefault(
                            o => o.UserSecureAuthenticationId != null && o.FromPartyId == userParty.PartyId && o.DataSetInstanceRoleTypeId == PersistentData.DataSetInstanceRoleType.Owner
                        )?.DataSetInstanceId;

                        // Second step takes the Account role on that same instance; its
                        // EncryptionKey and KeyStatusId feed the person key key request.
                        dsiRole = localCache.DataSetInstanceRoles.FirstOrDefault(
                            o => o.DataSetInstanceId == dataSetInstanceId && o.DataSetInstanceRoleTypeId == PersistentData.DataSetInstanceRoleType.Account
                        );

                        // A known user with no Account role on an owned instance gets 404, so a
                        // match on the user alone is not enough to log in.
                        if (dsiRole == null)
                        {
                            _logger.Debug($"LogIn didn't find an account data set instance role for system user {systemUser.Username}.");
                            return Request.CreateResponse(HttpStatusCode.NotFound, response);
                        }

                        // Built per request from the controller's configured token, private RSA
                        // key, account identifier, API key and web app address.
                        IEncryptionEndpoint eitherEnd = new EncryptionResponder(SecurityToken, PrivateRsaKey, AccountIdentifier, ApiKey, WebAppUri);

                        // The role's stored EncryptionKey is decrypted locally by
                        // PersistentData.Crypto. It is passed, with the caller's public key and
                        // the role's KeyStatusId, to GetPersonKeyKey, and the thread blocks on
                        // Result. The user model returns the party's stored PrivateRsaKey as
                        // EncryptedPrivateKey, alongside the organisation's public key.
                        response.Payload = new LoginResult3()
                        {
                            EncryptionVersion = userParty.EncryptionVersion,
                            EncryptedPersonKeyKey = eitherEnd.GetPersonKeyKey(
                                parameters.Payload.PublicKey, 
                                PersistentData.Crypto.Decrypt(dsiRole.EncryptionKey), 
                                null, 
                                dsiRole.KeyStatusId)
                            .Result,
                            OrganisationPublicRsaKey = organisation.PublicRsaKey,
                            OrganisationPartyId = organisation.PartyId,
                            SessionIdentifier = "just here to satisfy HMAC",
                            SystemUserIdentifier = systemUser.Identifier,
                            User = new CalmeMex.Model.Common.Models.PersonModel()
                            {
                                AccountId = account.AccountId,
                                EncryptedPrivateKey = userParty.PrivateRsaKey,
                                PartyId = userParty.PartyId,
                                PublicKey = userParty.PublicRsaKey,
                                SystemUserId = systemUser.SystemUserId
                            },
                            UserName = systemUser.Username
                        };
                        // Reached only after the account, organisation, party, system user and
                        // Account role were all found, leading to the HTTP 200 return below.
                        response.Successful = true;
                    }
                }

                _logger.Debug($"Left LogIn with a {(response.Successful ? "success" : "failure")} response.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                // As in GetLoggedInSystemUserIdentity, the exception details are dropped and the
                // partially built response goes back with HTTP 500.
                _logger.Debug($"Left LogIn with a failure response.");
                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }
    }
}
