/*
 * Exposes an authorised endpoint that reads the organisation party and its account settings from
 * the local cache and returns them in an ApiBaseResponse envelope. The single action checks, in
 * order, the cache flag and the caller's principal, then queries the cache and builds the model.
 * Every exit returns the same response object, and Successful is set to true only once the payload
 * is fully built.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.V2Api;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    /// <summary>
    /// Together with the action's Route attribute, this gives the path
    /// api/v3/Account/GetOrganisationParty.
    /// </summary>
    [RoutePrefix("api/v3/Account")]
    public class AccountController : AbstractConfiguredController
    {
        /// <summary>
        /// Static, so one logger instance is shared by every controller instance and request.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Accepts the custom FETCH verb alongside POST, so both carry the parameters in the body.
        /// </summary>
        [AcceptVerbs("FETCH", "POST")]
        [Authorize]
        [Route("GetOrganisationParty")]
        public HttpResponseMessage GetOrganisationParty(
            [FromBody] RequestMessageBaseParameters parameters)
        {
            _logger.Debug("Entered GetOrganisationParty.");
            // Created before any check so every early exit returns an envelope whose Successful
            // flag is still at its default and whose Payload is unset.
            var response = new ApiBaseResponse<OrganisationModel>();
            // A disabled cache is reported as HTTP 200 with an unsuccessful envelope rather than
            // an error status, so callers must inspect Successful.
            if (!LocalCacheEnabled)
            {
                _logger.Debug("Left GetOrganisationParty with a failure response because the cache isn't enabled.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            if (RequestContext.Principal == null)
            {
                _logger.Debug("Left GetOrganisationParty with a failure response as it is unauthorised.");
                return Request.CreateResponse(HttpStatusCode.Unauthorized, response);
            }
            try
            {
                // The using block disposes the cache on every path out, including the early return
                // when no organisation party exists.
                using (var localCache = new LocalCache())
                {
                    // If several parties have the organisation type, only the first one the query
                    // yields is used.
                    var organisationParty = localCache.Parties.FirstOrDefault(o => o.PartyTypeId == PersistentData.PartyType.Organisation);
                    if (organisationParty == null)
                    {
                        _logger.Warn("GetOrganisationParty is unable to find the organisation party.");
                        return Request.CreateResponse(HttpStatusCode.OK, response);
                    }
                    // Payload is assigned only after the whole projection has run, so an exception
                    // inside it leaves Payload unset. The ToList calls materialise the results
                    // while the cache is still open. A null stored value falls back to the setting
                    // type's default; for example, ValueInt null with DefaultValueInt 5 yields 5.
                    response.Payload = new OrganisationModel()
                    {
                        PartyId = organisationParty.PartyId,
                        Name = organisationParty.Name,
                        RsaPrivate = organisationParty.PrivateRsaKey,
                        RsaPublic = organisationParty.PublicRsaKey,
                        AccountSettings = localCache.SettingTypeAreas.Select(settingArea =>
                            new SettingTypeAreaModel()
                            {
                                Code = settingArea.Code,
                                Description = settingArea.Description,
                                Name = settingArea.Name,
                                SettingTypeAreaId = settingArea.SettingTypeAreaId,
                                AccountSettings = localCache.AccountSettings
                                    .Where(accountSetting =>
                                        accountSetting.AccountSettingType.SettingTypeAreaId ==
                                        settingArea.SettingTypeAreaId)
                                    .Select(accountSetting => new AccountSettingModel()
                                    {
                                        AccountSettingId = accountSetting.AccountSettingId,
                                        AccountSettingTypeId = accountSetting.AccountSettingTypeId,
                                        Code = accountSetting.AccountSettingType.Code,
                                        Description = accountSetting.AccountSettingType.Description,
                                        Name = accountSetting.AccountSettingType.Name,
                                        ValueInt = accountSetting.ValueInt ?? accountSetting.AccountSettingType.DefaultValueInt,
                                        ValueText = accountSetting.ValueText ?? accountSetting.AccountSettingType.DefaultValueText
                                    })
                                    .ToList()
                            })
                            .ToList()
                    };
                    response.Successful = true;
                }
                _logger.Debug(
                    $"Left GetOrganisationParty with a {(response.Successful ? "success" : "failure")} response.");
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch
            {
                _logger.Debug("Left GetOrganisationParty with a failure response.");
                // Any exception while reading the cache becomes HTTP 500 with the unsuccessful
                // envelope, and the exception details are not logged.
                return Request.CreateResponse(HttpStatusCode.InternalServerError, response);
            }
        }
    }
}
