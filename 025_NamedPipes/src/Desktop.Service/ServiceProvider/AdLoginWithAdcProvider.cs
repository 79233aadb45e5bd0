/*
 * Logs a Windows Active Directory user on in two stages. First it asks a central web service which
 * AD Connector (ADC) serves the user's directory, then it has that connector complete the login
 * and return the person's key. Logon resets the shared user context, reads the AD parameters and
 * runs the two-stage flow. It turns any exception raised inside its try block into a status code
 * and messages on the context's login result, so callers inspect the returned context instead of
 * catching. DoAdAdcBeginLogonAsync relies on the LogonService that Logon stores first.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using CalmeMex.Model.Common.WebClient;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    public partial class AdLoginWithAdcProvider : ProviderBase, ILogonProvider
    {
        /// <summary>
        /// Set at the start of each Logon call; DoAdAdcBeginLogonAsync reaches the user context
        /// only through this field.
        /// </summary>
        private LogonService _logonService;
        private static readonly EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        public async Task<DesktopUserContext> Logon(LogonService logonService)
        {
            _logonService = logonService;

            AdLoginParameters loginParams = null;

            // An empty person record is set before anything can fail, so the early-return and
            // catch paths still return a result with a User; a completed begin-login call later
            // replaces the whole result.
            _logonService.UserContext.LoginResult.User = new PersonModel();

            try
            {
                // A null result means no Active Directory details exist for the current account;
                // status -3 marks this case, apart from -1 (web unreachable) and -2 (other
                // failures).
                loginParams = Authentication.DetermineParameters();

                // *** Is on Windows? ***
                if (loginParams == null)
                {
                    // This is NOT a Windows user.
                    _logonService.UserContext.LoginResult.ResultStatus = -3;
                    _logonService.UserContext.LoginResult.Successful = false;
                    _logonService.UserContext.LoginResult.Result =
                        $"Error fetching Active Directory details for user {WindowsIdentity.GetCurrent().Name}";

                    _logger.Error(_logonService.UserContext.ToString());

                    return _logonService.UserContext;
                }

                // The logon type and online mode are copied onto the parameters so they describe
                // this attempt.
                loginParams.LogonType = _logonService.UserContext.LogonType;

                // Set mode
                loginParams.Online = this.Online;
                
                // 1. BeginLogon = get ADC from central web service for this user store.
                // 2. Connect to ADC and complete the login there.
                await DoAdAdcBeginLogonAsync(loginParams).ConfigureAwait(false);

                _logger.Debug($"After logon result status: {_logonService.UserContext.LoginResult.ResultStatus}");

                // A -1 status produced by the flow is read as lost web connectivity, the same flag
                // the MimevelWebException handler sets.
                if (_logonService.UserContext.LoginResult.ResultStatus == -1)
                {
                    _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                }
            }
            catch (MimevelWebException we)
            {
                _logger.Error(we, LoggerMessageCode.ActiveDirectoryAdcLoginService,
                    "Web Exception - setting HasWebConnectivity false");
                // loginParams is still null if DetermineParameters threw, hence the
                // null-conditional access here and in the other handlers.
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -1;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = "WebService Connection Error";
                _logonService.UserContext.LoginResult.Result = we.Message;
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;

                // Result holds only the outer message, so the inner exception's text is kept in
                // Comments.
                if (we.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(
                        $"Inner: {we.InnerException.ToString()} : {we.InnerException.Message}");
                }
            }
            catch (ActiveDirectoryObjectNotFoundException adoe)
            {
                _logger.Error(adoe, LoggerMessageCode.ActiveDirectoryAdcLoginService, "Active Directory Exception");
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -2;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = adoe.GetType().ToString();
                _logonService.UserContext.LoginResult.Result =
                    "Correct the Active Directory connectivity issue and restart the app.";
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                // The exception's Name gives the domain that could not be found, recorded for the
                // user to act on.
                _logonService.UserContext.LoginResult.Comments.Add($"Tried to connect to Active Directory domain {adoe.Name}");
                _logonService.UserContext.LoginResult.Comments.Add(adoe.Message);

                if (adoe.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(
                        $"Inner: {adoe.InnerException.ToString()} : {adoe.InnerException.Message}");
                }
            }
            catch (Exception e)
            {
                // Catch-all for anything other than web or domain lookup errors; it shares status
                // -2 with the Active Directory handler and differs from it only by ExceptionType.
                _logger.Error(e, LoggerMessageCode.HostService, "Non Web Exception");
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -2;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = e.GetType().ToString();
                _logonService.UserContext.LoginResult.Result = e.Message;
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                if (e.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(
                        $"Inner: {e.InnerException.ToString()} : {e.InnerException.Message}");
                }
            }

            return _logonService.UserContext;
        }

        /// <summary>
        /// Calls the web service's begin-login endpoint, checks that the returned connector can be
        /// reached, then completes the login there with the returned nonce. Each failed step logs
        /// and returns, leaving the context as far as it got.
        /// </summary>
        private async Task DoAdAdcBeginLogonAsync(AdLoginParameters loginParams)
        {
            var p = new RequestMessageBaseParameters<BeginLoginRequestPayload>();
            // The user is identified by the domain base DN and GUID; the authentication type marks
            // this as the ADC begin-logon step.
            p.Payload = new BeginLoginRequestPayload
            {
                AuthenticationType = (int) LogonTypeEnum.AdBeginLogonAdc,
                DomainBaseDn = loginParams.DomainBaseDN,
                UserGuid = loginParams.UserGuid
            };

            string servicePath = "/api/v3/ad/beginlogin";
            _logger.Trace($"Calling {_logonService.UserContext.ServiceUri}{servicePath}");
            var apiClient =
                new ApiClient2<ApiBaseResponse<BeginLoginResponsePayload>>(
                    new Uri(_logonService.UserContext.ServiceUri));
            ApiBaseResponse<BeginLoginResponsePayload> response = await apiClient
                .PostAsync(servicePath, p)
                .ConfigureAwait(false);
            // Payload can be null on a failed reply, so it is read null-safely before the success
            // check.
            _logger.Trace($"BeginLogin done.  ADC = {response.Payload?.AdcUrl}, Nonce = {response.Payload?.Nonce}");
            // From here on, status, success and messages come from the service reply rather than
            // from the values set in Logon.
            _logonService.UserContext.LoginResult = new LoginResult3(response);

            if (response.Successful == false)
            {
                _logger.Error(
                    $"Error in BeginLogin call: {response.Result}, {response.Comments?.FirstOrDefault()}");
                return;
            }

            // Both connector calls below receive this result object, so the ADC address and user
            // GUID are stored on it first.
            _logonService.UserContext.LoginResult3.AdcHostnameIP = response.Payload.AdcUrl;
            _logonService.UserContext.LoginResult3.SystemUserIdentifier = loginParams.UserGuid;

            ApiBaseResponse apiBaseResponse = AdcService.CheckAdcConnectivity(_logonService.UserContext.LoginResult3);

            // When the connector cannot be reached the method stops here; callers can tell this
            // case by AdcIsContactable being false.
            _logonService.UserContext.AdcIsContactable = apiBaseResponse.Successful;
            if (_logonService.UserContext.AdcIsContactable == false)
            {
                _logger.Error($"Could not contact the AD Connector at {response.Payload.AdcUrl}");
                return;
            }

            // The nonce issued by begin-login is passed to the connector so it can finish the
            // login started with the web service.
            var adcResponse =
                await AdcService.CompleteLoginAsync(_logonService.UserContext.LoginResult3, response.Payload.Nonce)
                    .ConfigureAwait(false);

            // Overwrites the success flag with the connector's outcome, so overall success
            // requires both stages to succeed.
            _logonService.UserContext.LoginResult3.Successful = adcResponse.Successful;
            if (adcResponse.Successful == false)
            {
                _logger.Error($"ADC CompleteLogin call failed: {adcResponse.Result}, {adcResponse.Comments?.FirstOrDefault()}");
                _logonService.UserContext.LoginResult3.Result = adcResponse.Result;
                _logonService.UserContext.LoginResult3.Comments = adcResponse.Comments;
                return;
            }

            // On success the payload is the person's AES key in base64, stored on the context for
            // later use.
            _logonService.UserContext.PersonAesKeyBase64 = adcResponse.Payload;
            _logger.Trace("PersonKey successfully fetched from ADC");
        }
    }
}
