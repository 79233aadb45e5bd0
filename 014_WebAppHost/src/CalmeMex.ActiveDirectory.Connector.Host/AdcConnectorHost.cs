/*
 * Converts per-role encryption keys between the forms the server stores and hands them back
 * re-encrypted for individual users. The constructor derives an RSA private key provider from the
 * organisation key, which is AES-encrypted under the base64 security token.
 * ConvertAdminShareToUserShare is the shared core: it picks RSA or AES decryption by key status,
 * then re-encrypts the plain key with a user's RSA public key. The batch methods
 * PreparePendingRoleShares and NotifyPartyRsaReady run it per share or role. NotifyPartyRsaReady
 * also fetches and uploads through the API, repeating until the server reports few remaining
 * roles. Failures are logged and come back as empty strings, not exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.ActiveDirectory.Connector.Host.Properties;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using Newtonsoft.Json;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    public class EncryptionResponder : IEncryptionEndpoint
    {
        #region Private variables

        private readonly ILogger _logger = new EnhancedDesktopLogger();
        /// <summary>
        /// Base64 text of the AES key. It decrypts the organisation key in the constructor,
        /// decrypts status 103 keys and re-encrypts keys in FinaliseAdminShare.
        /// </summary>
        private readonly string _securityToken;
        private readonly string _accountIdentifier;
        private readonly string _apiKey;
        private readonly Uri _apiUri;
        private readonly RsaPemProvider _organisationPrivateKeyPemProvider;
        /// <summary>
        /// Holds the id of the NotifyPartyRsaReady run in progress; null or blank means no run is
        /// active, so a new run may start.
        /// </summary>
        private string DataSetInstanceRoleInitialisationProcessId { get; set; }
        #endregion

        #region public methods

        public EncryptionResponder(string securityToken, string encryptedOrganisationPrivateKey, string accountIdentifier,
            string apiKey, Uri apiUri, ILogger logger = null)
        {
            if (logger != null) _logger = logger;
            _securityToken = securityToken;
            _accountIdentifier = accountIdentifier;
            _apiKey = apiKey;
            _apiUri = apiUri;
            DataSetInstanceRoleInitialisationProcessId = null;
            
            try
            {
                // The token decodes to the AES key; the stored organisation key is AES ciphertext
                // whose plaintext is base64 of the UTF-8 PEM text, hence the two base64 decodes.
                var securityTokenKey = Convert.FromBase64String(_securityToken);
                var base64 = AesHelper.Decrypt(
                    encryptedText: Convert.FromBase64String(encryptedOrganisationPrivateKey),
                    aesKey: securityTokenKey);
                var pem = Encoding.UTF8.GetString(Convert.FromBase64String(base64));
                _organisationPrivateKeyPemProvider = new RsaPemProvider(){ PrivateKeyPEM = pem };
            }
            catch
            {
                // Any failure leaves the provider null, so later RSA decryption (status 102) fails
                // inside HandleAwaitingRsaKey and yields an empty string rather than failing
                // construction.
                _organisationPrivateKeyPemProvider = null;
            }
        }

        /// <summary>
        /// We can not assume that the key will be encrypted, but it could change if this method is not kept up to date.
        /// </summary>
        /// <param name="encryptedKey">This should be a DataSetInstanceKeyKey</param>
        private string ConvertAdminShareToUserShare(string userRsaPublicPem, string encryptedKey, int keyStatusId)
        {
            try
            {
                string decryptedKeyValue;

                // Status 102 keys are RSA-encrypted with the organisation key, and status 103 keys
                // are AES-encrypted with the security token; any other status throws, is caught
                // below and gives an empty result.
                switch (keyStatusId)
                {
                    case 102:
                        decryptedKeyValue = HandleAwaitingRsaKey(encryptedKey);
                        break;
                    case 103:
                        decryptedKeyValue = HandleCollectedKey(encryptedKey);
                        break;
                    default:
                        throw new ArgumentException($"Key status ID of {keyStatusId} is not supported.");
                }

                // Both handlers swallow their own errors and return empty, so an empty value is
                // the only failure signal; throwing here routes it to the shared catch.
                if (string.IsNullOrEmpty(decryptedKeyValue))
                    throw new CryptographicException("Decryption of the key returned no value.");

                var rsaProvider = new RsaPemProvider(userRsaPublicPem);
                return rsaProvider.EncryptToBase64(decryptedKeyValue);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.Error($"Conversion failed.  RsaPublic is {userRsaPublicPem}, encrypted value is {encryptedKey}, and key status ID is {keyStatusId}.");
            }

            // Callers treat an empty string as "could not convert"; NotifyPartyRsaReady drops such
            // roles from its upload.
            return string.Empty;
        }

        public Task<string> GetPersonKeyKey(string userRsaPublicPem, string encryptedPersonKeyKey, string encryptedOrganisationPrivateRsa, int keyStatusId)
        {
            // Runs synchronously and wraps the result in a completed task.
            return Task.FromResult(ConvertAdminShareToUserShare(userRsaPublicPem, encryptedPersonKeyKey, keyStatusId));
        }

        /// <summary>
        /// Decrypt from 103 "collected" to 102 "rsa awaiting finalisation", and re-encrypts the AES key with RSA so that everything is ready for an upload.
        /// </summary>
        public Task<ADCSharingModel> PreparePendingRoleShares(ADCSharingModel shareModel)
        {
            try
            {
                foreach (var nonCompletedShare in shareModel.NonCompletedShares)
                {
                    // ShareePublicRsaKey holds base64 of the PEM text, so it is decoded to a PEM
                    // string before use.
                    var rsaPublicPem = Encoding.UTF8.GetString(Convert.FromBase64String(nonCompletedShare.ShareePublicRsaKey));
                    nonCompletedShare.EncryptionKey = ConvertAdminShareToUserShare(rsaPublicPem, nonCompletedShare.AdminEncryptionKey, nonCompletedShare.KeyStatusId);
                }
            }
            catch (Exception ex)
            {
                // A throw here, such as invalid base64, stops the loop, so later shares keep their
                // old EncryptionKey while the model is still returned.
                _logger.Error(ex);
            }

            return Task.FromResult(shareModel);
        }

        /// <summary>
        /// 102 to 201 "shared with received user".
        /// </summary>
        public Task<string> FinaliseAdminShare(string rsaEncryptedDsiKey)
        {
            try
            {
                // Reverses the RSA step and stores the plain key under the security token AES key,
                // the form HandleCollectedKey decrypts.
                var decryptedDsiKey = HandleAwaitingRsaKey(rsaEncryptedDsiKey);

                var securityTokenKey = Convert.FromBase64String(_securityToken);
                var result = AesHelper.EncryptToBase64(decryptedDsiKey, securityTokenKey);
                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.Error($"FinaliseAdminShare failed.  RsaEncryptedRole is {rsaEncryptedDsiKey}.");
            }

            return Task.FromResult(string.Empty);
        }
        #endregion

        #region Private methods

        public async Task NotifyPartyRsaReady(int sessionMetadataSystemUserPartyId)
        {
            await NotifyPartyRsaReady(sessionMetadataSystemUserPartyId, null).ConfigureAwait(false);
        }


        public async Task NotifyPartyRsaReady(int sessionMetadataSystemUserPartyId, string dataSetInstanceRoleInitialisationProcessId)
        {
            // A call proceeds only when no run is active or when it carries the active run's id.
            // For example, a first call with null claims a new GUID; a second null call during
            // that run finds the id set and different, so it does nothing.
            if (string.IsNullOrWhiteSpace(DataSetInstanceRoleInitialisationProcessId) 
                || dataSetInstanceRoleInitialisationProcessId == DataSetInstanceRoleInitialisationProcessId)
            {
                if (string.IsNullOrWhiteSpace(DataSetInstanceRoleInitialisationProcessId))
                {
                    DataSetInstanceRoleInitialisationProcessId = Guid.NewGuid().ToString();
                    // The local parameter takes the new id so the recursive call below passes the
                    // guard above.
                    dataSetInstanceRoleInitialisationProcessId = DataSetInstanceRoleInitialisationProcessId;
                }

                var api = new UnifiedRequestMessageBaseParametersT<int?>
                {
                    HmacSigningKeyType = HmacSigningKeyType.RowiseAccount,
                    ClientIdentifier = _accountIdentifier,
                    HmacSigningKey = _apiKey,
                    UseHMAC = true,
                    Payload = null
                };

                var client = new ApiClient2(_apiUri);

                // The empty payload is still HMAC-signed with the account API key, which
                // authenticates the request.
                var response = await client.FetchAsync<UnifiedRequestMessageBaseParametersT<int?>, SearchResultsResponseV3T<UserDataSetInstanceRoleInitialiseModel>>(
                    "api/v3/DataSetInstance/GetDataSetInstanceRolesToInitialise", api)
                    .ConfigureAwait(true);

                _logger.Debug($"{(response.Successful ? "Fetched" : "Did not fetch")} roles to initialise.");

                // We need to get rid of any AES encryption, as the Admin needs to be able to read the roles (which are super role only).
                if (response.Successful && response.Items.Any())
                {
                    var metadata = new List<DataSetInstanceSharingUpdateMetadata>();
                    foreach (var role in response.Items)
                    {
                        // Each role's public key is base64 of the PEM text, like
                        // ShareePublicRsaKey above.
                        var rsaPublicPem = Encoding.UTF8.GetString(Convert.FromBase64String(role.PublicRsaKey));

                        var data = new DataSetInstanceSharingUpdateMetadata
                        {
                            KeyValue = ConvertAdminShareToUserShare(rsaPublicPem, role.AdminDataSetInstanceRole.EncryptionKey, role.AdminDataSetInstanceRole.KeyStatusId),
                            DataSetInstanceRoleId = role.DataSetInstanceRoleId
                        };
                        // Roles whose conversion failed are left out, so the upload may contain
                        // fewer entries than were fetched, or none.
                        if (!string.IsNullOrEmpty(data.KeyValue))
                            metadata.Add(data);
                    }

                    var package = new UnifiedRequestMessageBaseParametersT<List<DataSetInstanceSharingUpdateMetadata>>
                    {
                        HmacSigningKeyType = HmacSigningKeyType.RowiseAccount,
                        ClientIdentifier = _accountIdentifier,
                        HmacSigningKey = _apiKey,
                        UseHMAC = true,
                        Payload = metadata
                    };

                    await client.PutAsync<UnifiedRequestMessageBaseParametersT< List<DataSetInstanceSharingUpdateMetadata>>, ApiBaseResponse>
                        (@"/api/v3/DataSharing/BulkInitialiseShare", package).ConfigureAwait(true);
                }

                // More than 50 available results means another pass: wait 15 seconds, then recurse
                // with the same run id. Otherwise the id is cleared so a later call can start a
                // fresh run.
                if (response.TotalAvailableResultCount > 50)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(15));

                    await NotifyPartyRsaReady(sessionMetadataSystemUserPartyId, dataSetInstanceRoleInitialisationProcessId).ConfigureAwait(false);
                }
                else
                {
                    DataSetInstanceRoleInitialisationProcessId = null;
                    return;
                }
            }
        }

        public string HandleCollectedKey(string encryptedPersonKeyKey)
        {
            try
            {
                var securityTokenKey = Convert.FromBase64String(_securityToken);
                return AesHelper.Decrypt(
                    encryptedText: Convert.FromBase64String(encryptedPersonKeyKey),
                    aesKey: securityTokenKey);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.Error("AES decryption failed.");
            }

            return string.Empty;
        }

        /// <summary>
        /// Needs the organisation private key from the constructor; the decrypted bytes are read as
        /// UTF-8 text.
        /// </summary>
        public string HandleAwaitingRsaKey(string encryptedKey)
        {
            try
            {
                var decryptedDsiKeyBytes = _organisationPrivateKeyPemProvider.DecryptFromBase64(encryptedKey);
                return Encoding.UTF8.GetString(decryptedDsiKeyBytes);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _logger.Error($"FinaliseAdminShare failed.  RsaEncryptedRole is {encryptedKey}.");
            }

            return string.Empty;
        }

        #endregion
    }
}
