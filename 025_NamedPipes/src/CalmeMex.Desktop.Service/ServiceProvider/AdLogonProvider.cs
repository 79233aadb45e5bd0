/*
 * Logs the current Windows user on through Active Directory and a web service, then sets up that
 * user's pass phrase, RSA keys and person key. Logon(LogonService) must be called first: it stores
 * the service whose UserContext is the shared state that every other method reads and writes.
 * DoDesktopAdLogon gathers the Active Directory parameters and posts them to the v3 login
 * endpoint. It records any failure as a status code on LoginResult instead of throwing.
 * InitialiseUserPassPhraseAsync has to run before InitialiseUserAesSaltAndRsaKeys, because the RSA
 * private key is encrypted with the PassPhraseText that the pass phrase step generates.
 */
using System;
using System.Threading.Tasks;
using log4net;
using CalmeMex.ActiveDirectory;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Crypto;
using CalmeMex.Model.Common.V3Api;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.WebClient;
using Newtonsoft.Json;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    public class AdLogonProvider : ProviderBase, ILogonProvider
    {
        #region Fields
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Set by Logon(LogonService) and dereferenced by every other method, so it is null until
        /// that call has run; each later logon call replaces it.
        /// </summary>
        private LogonService _logonService;
        #endregion
     
        #region ILogonProvider Implentation
        /// <summary>
        /// Stores the service first, then runs the logon; the returned context is the same object
        /// as logonService.UserContext.
        /// </summary>
        public async Task<DesktopUserContext> Logon(LogonService logonService)
        {
            _logonService = logonService;
            return await DoDesktopAdLogon().ConfigureAwait(false);
        }

        /// <summary>
        /// Never logs anyone on; the exception reaches the caller through the faulted task when it
        /// is awaited.
        /// </summary>
        public async Task<DesktopUserContext> Logon(string userName)
        {
            await Task.Delay(1).ConfigureAwait(false);
            throw new NotSupportedException("AD Logon does not support the UserName option");
        }

        private async Task<DesktopUserContext> DoDesktopAdLogon()
        {
            AdLoginParameters loginParams = null;

            // A fresh PersonModel gives the failure paths a User object to report with. On
            // success, the posted login replaces LoginResult as a whole, so this object is
            // discarded.
            _logonService.UserContext.LoginResult.User = new PersonModel();

            try
            {
                // Null means the Active Directory details could not be read. Status -3 keeps that
                // case apart from the -1 and -2 codes set by the handlers below.
                loginParams = Authentication.DetermineParameters();
                if (loginParams == null)
                {
                    _logonService.UserContext.LoginResult.ResultStatus = -3;
                    _logonService.UserContext.LoginResult.Successful = false;
                    _logonService.UserContext.LoginResult.Result = string.Format("Error fetching Active Directory details for user {0}", WindowsIdentity.GetCurrent().Name);
                    log.Error(_logonService.UserContext.ToString());
                    return _logonService.UserContext;
                }
                // Copies the context's logon type and the Online flag into the request, so the
                // server receives them with the Active Directory details.
                loginParams.LogonType = _logonService.UserContext.LogonType;
                loginParams.Online = Online;

                await (PerformDesktopType3ServiceCallsAsync(loginParams)).ConfigureAwait(false);
                log.Debug(string.Format("After logon result status: {0}", _logonService.UserContext.LoginResult.ResultStatus));
                // A -1 returned by the server is treated like a web exception: the result is
                // marked as having no web connectivity.
                if (_logonService.UserContext.LoginResult.ResultStatus == -1)
                    _logonService.UserContext.LoginResult.HasWebConnectivity = false;

            }
            catch (MimevelWebException webEx)
            {
                // Web failures get status -1. Null-conditional access is needed because the
                // exception may be raised before loginParams is assigned.
                log.Debug("Web Exception - setting HasWebConnectivity false",webEx);
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -1;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = "WebService Connection Error";
                _logonService.UserContext.LoginResult.Result = webEx.Message;
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                if (webEx.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(string.Format("Inner: {0} : {1}", webEx.InnerException.ToString(), webEx.InnerException.Message));

                }
            }
            catch (ActiveDirectoryObjectNotFoundException adEx)
            {
                // A missing Active Directory domain gets status -2, with the domain name and a
                // restart instruction added to Comments for the user.
                log.Debug("Active Directory Exception",adEx);
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -2;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = adEx.GetType().ToString();
                _logonService.UserContext.LoginResult.Result = "Correct the Active Directory connectivity issue and restart the app.";
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                _logonService.UserContext.LoginResult.Comments.Add(string.Format("Tried to connect to Active Directory domain {0}", adEx.Name));
                _logonService.UserContext.LoginResult.Comments.Add(adEx.Message);
                if (adEx.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(string.Format("Inner: {0} : {1}", adEx.InnerException.ToString(), adEx.InnerException.Message));
                }
            }
            catch (Exception ex)
            {
                // Any other exception also gets status -2, but keeps its own message and type
                // name. This catch comes after the two specific ones, so it only sees what they do
                // not handle.
                log.Debug("Non Web Exception",ex);
                _logonService.UserContext.LoginResult.UserName = loginParams?.CalmeMexUsername;
                _logonService.UserContext.LoginResult.ResultStatus = -2;
                _logonService.UserContext.LoginResult.Successful = false;
                _logonService.UserContext.LoginResult.ExceptionType = ex.GetType().ToString();
                _logonService.UserContext.LoginResult.Result = ex.Message;
                _logonService.UserContext.LoginResult.HasWebConnectivity = false;
                if (ex.InnerException != null)
                {
                    _logonService.UserContext.LoginResult.Comments.Add(string.Format("Inner: {0} : {1}", ex.InnerException.ToString(), ex.InnerException.Message));
                }
            }

            // Every path ends here or at the early return, so callers inspect Successful and
            // ResultStatus rather than catching exceptions.
            return _logonService.UserContext;
        }

        private async Task PerformDesktopType3ServiceCallsAsync(AdLoginParameters loginParams)
        {
            log.Debug("Doing Desktop Type 3 logon");
            const string path = "/api/v3/ad/login";
            log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));
            // The server's LoginResult3 response replaces the context's LoginResult wholesale,
            // including its User.
            var loginResult = await new ApiClient2<LoginResult3>(new Uri(_logonService.UserContext.ServiceUri)).PostAsync(path, loginParams).ConfigureAwait(false);

            _logonService.UserContext.LoginResult = loginResult;
            // On a failed login, the connectivity check and pass phrase load are skipped, and the
            // server's status is left as returned.
            if (!loginResult.Successful)
                return;

            var adcResult = AdcService.CheckAdcConnectivity(loginResult);
            _logonService.UserContext.AdcIsContactable = adcResult.Successful;

            // The stored pass phrase is loaded only after a successful login.
            _logonService.GetPassPhraseFromRoamingProfile();

        }


        #endregion

        #region PassPhrase

        /// <summary>
        /// The 64 random bytes become an 88-character Base64 pass phrase (22 groups of 3 bytes,
        /// each giving 4 characters). Only the salted hash and the salt are meant for the server;
        /// the raw text stays in the context for encrypting the private key later.
        /// </summary>
        private void GenerateUserPassPhrase(DesktopUserContext userContext)
        {
            // generate the pass phrase
            byte[] passPhrase = CalmeMex.Crypto.RandomHelper.CreateAndFillByteArray(64);
            // Callers rely on this text staying unchanged afterwards, since
            // InitialiseUserAesSaltAndRsaKeys encrypts with it.
            userContext.PassPhraseText = Convert.ToBase64String(passPhrase);

            // generate a salt which will start the chain (this is a different salt to the one used for AES encryption)
            string saltBase64 = Convert.ToBase64String(CalmeMex.Crypto.RandomHelper.CreateAndFillByteArray(16));

            // create a hash to be stored on the server side
            userContext.PassPhraseClientHash = CalmeMex.Crypto.KeyDerivation.DoClientHashingOfPassPhrase(userContext.PassPhraseText, saltBase64);

            // store the salt in the party record
            userContext.LoginResult.User.PassPhraseSaltBase64 = saltBase64;
        }


        /// <summary>
        /// Generates a new pass phrase each call, overwriting any earlier one in the context, then
        /// registers its hash and salt through the v3 or v2 endpoint.
        /// </summary>
        public async Task<ApiBaseResponse> InitialiseUserPassPhraseAsync(DesktopUserContext userContext)
        {
            log.Debug("Inside InitialiseUserPassPhraseAsync");
            // Generate the pass phrase (raw base64 text and hashed version to be stored)
            GenerateUserPassPhrase(userContext);

            // Send the setting info to the service
            SetPassPhraseRequestParameters requestParams = new SetPassPhraseRequestParameters
            {
                SessionIdentifier = userContext.LoginResult.SessionIdentifier,
                SystemUserIdentifier = userContext.LoginResult.SystemUserIdentifier,
                SaltBase64 = userContext.LoginResult.User.PassPhraseSaltBase64,
                PassKeyHashBase64 = userContext.PassPhraseClientHash
            };

            ApiBaseResponse result;

            // A non-null LoginResult3 selects the v3 endpoint, which also returns a UsaId;
            // otherwise the v2 endpoint is used.
            if (userContext.LoginResult3 != null)
            {
                const string path = "/api/v3/ad/InitialisePassPhrase";
                var client = new ApiClient2<ApiBaseResponse<InitialisePassPhraseResultPayload>>(new Uri(userContext.ServiceUri));
                log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));
                // HMAC is requested only on the v3 path.
                requestParams.UseHMAC = true;
                var loginResult = await client.PostAsync(path, requestParams).ConfigureAwait(true);
                // Without a payload, ActiveUsaId keeps whatever value it already had, and that
                // value is what gets logged.
                if (loginResult.Payload != null)
                    userContext.LoginResult3.ActiveUsaId = loginResult.Payload.UsaId;
                log.Debug(string.Format("Result: {0}\tUsaId: {1}", loginResult.Successful, userContext.LoginResult3.ActiveUsaId));
                // Wraps the typed response in a plain ApiBaseResponse, so both branches return the
                // same type.
                result = new ApiBaseResponse(loginResult);
            }
            else
            {
                const string path = "/api/v2/ad/InitialisePassPhrase";
                var client = new ApiClient2<ApiBaseResponse>(new Uri(_logonService.UserContext.ServiceUri));
                log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));
                result = await client.PostAsync(path, requestParams).ConfigureAwait(true);
                log.Debug("Result: " + result.Successful);
            }
            return result;
        }
        #endregion

        #region RSA Key Pair Generation

        /// <summary>
        /// Requires PassPhraseText to be set already. The same 16 random bytes act as the AES salt
        /// for encrypting the private key and, in Base64, as the PartySaltBase64 sent to the
        /// server.
        /// </summary>
        public async Task<ApiBaseResponse> InitialiseUserAesSaltAndRsaKeys(DesktopUserContext userContext)
        {
            // generate the AES salt for our party record
            byte[] partyRandomGenBytes = CalmeMex.Crypto.RandomHelper.CreateAndFillByteArray(16);
            string partySaltBase64 = Convert.ToBase64String(partyRandomGenBytes);
            // save the salt back to the context
            userContext.LoginResult.User.PartySaltBase64 = partySaltBase64;

            // generate a new RSA pair
            var rsa = new RsaPemProvider();
            // Uses RsaPemProvider's default key size, unlike the explicit 2048 bits in
            // GetUsersPersonKeyBookmarkKeyAsync.
            rsa.GenerateNewKeys();
            userContext.LoginResult.User.PublicKey = rsa.PublicKeyPemBase64;
            // encrypt the private key with our new AES salt and the raw pass phrase
            userContext.LoginResult.User.EncryptedPrivateKey = AesHelper.EncryptToBase64(rsa.PrivateKeyPEM, userContext.PassPhraseText, partyRandomGenBytes);

            // send the public key, the encrypted private key and the party salt to the server
            SetUserKeysRequestParameters requestParams = new SetUserKeysRequestParameters
            {
                SessionIdentifier = userContext.LoginResult.SessionIdentifier,
                SystemUserIdentifier = userContext.LoginResult.SystemUserIdentifier,
                PartySaltBase64 = userContext.LoginResult.User.PartySaltBase64,
                PublicKeyBase64 = userContext.LoginResult.User.PublicKey,
                EncryptedPrivateKey = userContext.LoginResult.User.EncryptedPrivateKey
            };

            const string path = "/api/v2/ad/InitialiseUserRsa";
            var client = new ApiClient2<ApiBaseResponse>(new Uri(_logonService.UserContext.ServiceUri));
            log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));
            var result = await client.PostAsync(path, requestParams).ConfigureAwait(true);
            log.Debug("Result: " + result.Successful);
            return result;
        }
        #endregion

        #region PersonKeyInitialisation

        /// <summary>
        /// Attaches the current session and system user identifiers to the caller's payload and
        /// returns the server response unchanged.
        /// </summary>
        public async Task<ApiBaseResponse<PartyKeyCreationResultPayload>> InitialiseUserPersonKeyAsync(PartyKeyCreationRequestPayload partyKeyPayload)
        {

            var requestParams = new RequestMessageBaseParametersV3T<PartyKeyCreationRequestPayload> { Payload = partyKeyPayload };
            requestParams.SystemUserIdentifier = _logonService.UserContext.LoginResult.SystemUserIdentifier;
            requestParams.SessionIdentifier = _logonService.UserContext.LoginResult.SessionIdentifier;

            const string path = "/api/v3/ad/InitialiseUserPersonKey";
            var client = new ApiClient2<ApiBaseResponse<PartyKeyCreationResultPayload>>(new Uri(_logonService.UserContext.ServiceUri));
            log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));

            return await client.PostAsync(path, requestParams).ConfigureAwait(true);
        }


        /// <summary>
        /// Requires LoginResult3 to be set. A throwaway 2048-bit key pair lets the server return
        /// the encryption key encrypted to this public key; only the local pemProvider holds the
        /// matching private key, and it is lost when the method returns.
        /// </summary>
        public async Task GetUsersPersonKeyBookmarkKeyAsync()
        {
            var pemProvider = new RsaPemProvider();
            pemProvider.GenerateNewKeys(2048);

            var requestParams = new RequestMessageBaseParameters<PersonKeyRequestModel> 
            {
                Payload = new PersonKeyRequestModel
                {
                    DataSetInstanceId = _logonService.UserContext.LoginResult3.PersonKeyDsiId,
                    PartyId = _logonService.UserContext.LoginResult3.User.PartyId,
                    PublicKey = pemProvider.PublicKeyPEM
                }
            };

            requestParams.SystemUserIdentifier = _logonService.UserContext.LoginResult.SystemUserIdentifier;
            requestParams.SessionIdentifier = _logonService.UserContext.LoginResult.SessionIdentifier;


            const string path = "api/v2/PersonKey/RequestPersonKeyEncryptionKey";
            var client = new ApiClient2<ApiBaseResponse<DataSetInstanceRoleModel>>(new Uri(_logonService.UserContext.ServiceUri));
            log.Debug(string.Format("Calling {0}{1}", _logonService.UserContext.ServiceUri, path));

            // Unlike the other calls in this class, this request goes through FetchAsync rather
            // than PostAsync.
            var result = await client.FetchAsync(path, requestParams).ConfigureAwait(true);

            if (result.Successful)
            {
                // Decrypts the returned key with the temporary private key and keeps the clear
                // value in the shared context.
                _logonService.UserContext.LoginResult3.ClearPersonKeyKey = pemProvider.DecryptFromBase64ToString(result.Payload.EncryptionKey);
                log.Debug("Found PersonKey via ADC");
            }
            else
            {
                // A failure is only logged: nothing is thrown, and ClearPersonKeyKey keeps its
                // previous value.
                log.Debug(string.Format("Did not find person key via ADC.  {0}",result.Result));                
            }
        }

        #endregion
    }
}
