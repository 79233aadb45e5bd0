using System;
using System.Threading.Tasks;
using CalmeMex.Crypto;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.WebClient;

namespace CalmeMex.Desktop.Service.ServiceProvider
{
    /// <summary>
    /// The ILogonProvider members that LogonService calls after the logon: the same web service calls as AdLogonProvider's,
    /// with the session that the AD Connector logon began.
    /// </summary>
    public partial class AdLoginWithAdcProvider
    {
        public async Task<DesktopUserContext> Logon(string userName)
        {
            await Task.Delay(1).ConfigureAwait(false);
            throw new NotSupportedException("AD Logon does not support the UserName option");
        }

        public async Task<ApiBaseResponse> InitialiseUserPassPhraseAsync(DesktopUserContext userContext)
        {
            // The pass phrase, and the hash of it (with a salt of its own) that the server keeps
            userContext.PassPhraseText = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(64));
            var saltBase64 = Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16));
            userContext.PassPhraseClientHash = KeyDerivation.DoClientHashingOfPassPhrase(userContext.PassPhraseText, saltBase64);
            userContext.LoginResult.User.PassPhraseSaltBase64 = saltBase64;

            var requestParams = new SetPassPhraseRequestParameters
            {
                SessionIdentifier = userContext.LoginResult.SessionIdentifier,
                SystemUserIdentifier = userContext.LoginResult.SystemUserIdentifier,
                SaltBase64 = saltBase64,
                PassKeyHashBase64 = userContext.PassPhraseClientHash,
                UseHMAC = true
            };

            const string path = "/api/v3/ad/InitialisePassPhrase";
            _logger.Trace($"Calling {userContext.ServiceUri}{path}");
            var client = new ApiClient2<ApiBaseResponse<InitialisePassPhraseResultPayload>>(new Uri(userContext.ServiceUri));
            var response = await client.PostAsync(path, requestParams).ConfigureAwait(false);
            if (response.Payload != null)
            {
                userContext.LoginResult3.ActiveUsaId = response.Payload.UsaId;
            }
            _logger.Trace($"Result: {response.Successful}\tUsaId: {userContext.LoginResult3.ActiveUsaId}");
            return new ApiBaseResponse(response);
        }

        public async Task<ApiBaseResponse> InitialiseUserAesSaltAndRsaKeys(DesktopUserContext userContext)
        {
            // The party's AES salt, and an RSA pair whose private key is encrypted with the salt and the pass phrase
            var partySalt = RandomHelper.CreateAndFillByteArray(16);
            userContext.LoginResult.User.PartySaltBase64 = Convert.ToBase64String(partySalt);

            var rsa = new RsaPemProvider();
            rsa.GenerateNewKeys();
            userContext.LoginResult.User.PublicKey = rsa.PublicKeyPemBase64;
            userContext.LoginResult.User.EncryptedPrivateKey = AesHelper.EncryptToBase64(rsa.PrivateKeyPEM, userContext.PassPhraseText, partySalt);

            var requestParams = new SetUserKeysRequestParameters
            {
                SessionIdentifier = userContext.LoginResult.SessionIdentifier,
                SystemUserIdentifier = userContext.LoginResult.SystemUserIdentifier,
                PartySaltBase64 = userContext.LoginResult.User.PartySaltBase64,
                PublicKeyBase64 = userContext.LoginResult.User.PublicKey,
                EncryptedPrivateKey = userContext.LoginResult.User.EncryptedPrivateKey
            };

            const string path = "/api/v2/ad/InitialiseUserRsa";
            _logger.Trace($"Calling {userContext.ServiceUri}{path}");
            var client = new ApiClient2<ApiBaseResponse>(new Uri(userContext.ServiceUri));
            var response = await client.PostAsync(path, requestParams).ConfigureAwait(false);
            _logger.Trace($"Result: {response.Successful}");
            return response;
        }

        public async Task<ApiBaseResponse<PartyKeyCreationResultPayload>> InitialiseUserPersonKeyAsync(PartyKeyCreationRequestPayload partyKeyPayload)
        {
            var requestParams = new RequestMessageBaseParametersV3T<PartyKeyCreationRequestPayload>
            {
                Payload = partyKeyPayload,
                SystemUserIdentifier = _logonService.UserContext.LoginResult.SystemUserIdentifier,
                SessionIdentifier = _logonService.UserContext.LoginResult.SessionIdentifier
            };

            const string path = "/api/v3/ad/InitialiseUserPersonKey";
            _logger.Trace($"Calling {_logonService.UserContext.ServiceUri}{path}");
            var client = new ApiClient2<ApiBaseResponse<PartyKeyCreationResultPayload>>(new Uri(_logonService.UserContext.ServiceUri));
            return await client.PostAsync(path, requestParams).ConfigureAwait(false);
        }

        public async Task GetUsersPersonKeyBookmarkKeyAsync()
        {
            // The server returns the PersonKeyKey encrypted with a one-off public key of ours
            var pemProvider = new RsaPemProvider();
            pemProvider.GenerateNewKeys(2048);

            var requestParams = new RequestMessageBaseParameters<PersonKeyRequestModel>
            {
                Payload = new PersonKeyRequestModel
                {
                    DataSetInstanceId = _logonService.UserContext.LoginResult3.PersonKeyDsiId,
                    PartyId = _logonService.UserContext.LoginResult3.User.PartyId,
                    PublicKey = pemProvider.PublicKeyPEM
                },
                SystemUserIdentifier = _logonService.UserContext.LoginResult.SystemUserIdentifier,
                SessionIdentifier = _logonService.UserContext.LoginResult.SessionIdentifier
            };

            const string path = "api/v2/PersonKey/RequestPersonKeyEncryptionKey";
            _logger.Trace($"Calling {_logonService.UserContext.ServiceUri}{path}");
            var client = new ApiClient2<ApiBaseResponse<DataSetInstanceRoleModel>>(new Uri(_logonService.UserContext.ServiceUri));
            var result = await client.FetchAsync(path, requestParams).ConfigureAwait(false);

            if (result.Successful)
            {
                _logonService.UserContext.LoginResult3.ClearPersonKeyKey = pemProvider.DecryptFromBase64ToString(result.Payload.EncryptionKey);
                _logger.Trace("Found PersonKey via the web service");
            }
            else
            {
                _logger.Trace($"Did not find person key via the web service. {result.Result}");
            }
        }
    }
}
