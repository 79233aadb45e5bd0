/*
 * Checks that the service's stored settings are filled in, fetches account metadata from the API
 * server into the shared settings, and tests the fetched key material. Every method reads or
 * writes ServiceContext.Current.EdsSettings, and FetchEdsDataFromServerAsync saves the settings
 * and then replaces that object with a re-read copy. ValidateSecurityTokenValid relies on a fetch
 * having filled EncryptedAccountPrivateKeyPem, and it writes the decoded PEM back onto the
 * settings object. Failures are logged, and for metadata calls the reason is also left in the
 * shared LastApiCallError text, which the next fetch overwrites.
 */
using CalmeMex.EntraDirectory.Sync.WindowsService.Jobs;
using CalmeMex.Windows.Native;
using System;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.MethodsOverNamedPipe;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using CalmeMex.Crypto;
using Newtonsoft.Json;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    public static class ConfigurationMetadataHelper
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #region Validation

        /// <summary>
        /// Each check is called first and only then combined with &amp;&amp;, so all three always
        /// run and each missing value is logged. The result is true only when all three are
        /// non-blank.
        /// </summary>
        public static bool ValidateCalmeMexSettings()
        {
            bool result = ValidateApiKey();
            result = ValidateAccountIdentifier() && result;
            result = ValidateSecurityToken() && result;
            return result;
        }

        /// <summary>
        /// Unlike ValidateCalmeMexSettings, this stops at the first blank value, so only that one
        /// is logged. For example, with a blank client ID the client secret and query filter are
        /// never checked.
        /// </summary>
        public static bool ValidateEntraDirectorySettings()
        {
            return ValidateTenantId()
                && ValidateClientId()
                && ValidateClientSecret()
                && ValidateQueryFilter();
        }

        /// <summary>
        /// Returns the fetch result unchanged; on false the reason is in LastApiCallError.
        /// </summary>
        public static async Task<bool> ValidateApiConnectionAndFetchMetadataAsync(Uri apiServerUri)
        {
            return await FetchEdsDataFromServerAsync(apiServerUri)
                .ConfigureAwait(true);
        }

        /// <summary>
        /// Works in three steps, each returning false when it fails. It AES-decrypts the fetched
        /// private key with the security token, Base64-decodes the output into UTF-8 PEM text, and
        /// then round-trips a fixed string through RSA with that PEM. The decoded PEM stays on the
        /// settings object even if the round trip later fails.
        /// </summary>
        public static bool ValidateSecurityTokenValid()
        {
            // get metadata from server
            // valid refers only to the fact that we have been able to encrypt and decrypt using our API Key and the returned PEM Key
            bool valid = false;

            // This is the shared instance, so the DecryptedAccountPrivateKeyPem assignment below
            // is seen by every reader of ServiceContext.Current.
            var settings = ServiceContext.Current.EdsSettings;

            // Blank when the last successful fetch returned no key, because
            // FetchEdsDataFromServerAsync copies the payload value even when it is null.
            if (String.IsNullOrWhiteSpace(settings.EncryptedAccountPrivateKeyPem))
            {
                LastApiCallError = "Did not retrieve account private key from API.";
                _logger.Error(LastApiCallError);
                return false;
            }
            // Decrypt the encrypted account private key PEM using the security token (it is just base64 encoded)
            string base64DecryptedAccountPrivateKeyPem;
            try
            {
                base64DecryptedAccountPrivateKeyPem = AesHelper.DecryptFromBase64(settings.EncryptedAccountPrivateKeyPem, settings.SecurityToken);
            }
            catch
            {
                _logger.Error("Unable to decrypt account private key PEM using security token. Encrypted account private key PEM is " + settings.EncryptedAccountPrivateKeyPem);
                return false;
            }
            // Decode from base 64
            try
            {
                settings.DecryptedAccountPrivateKeyPem = Encoding.UTF8.GetString(Convert.FromBase64String(base64DecryptedAccountPrivateKeyPem));
            }
            catch
            {
                _logger.Error("Unable to decode decrypted account private key PEM.");
                return false;
            }
            // Test if we can use it
            try
            {
                RsaPemProvider asymmetricPemEncrypterDecrypter = new RsaPemProvider(settings.DecryptedAccountPrivateKeyPem, null);
                // use it to encrypt and decrypt
                string toBeEncrypted = "Hello World!";
                string encrypted = asymmetricPemEncrypterDecrypter.EncryptToBase64(toBeEncrypted);
                string decrypted = asymmetricPemEncrypterDecrypter.DecryptFromBase64ToString(encrypted);
                // Equal text means the PEM can both encrypt and decrypt. An exception while
                // building the provider, encrypting or decrypting leaves valid false.
                valid = toBeEncrypted == decrypted;
            }
            catch
            {
                _logger.Error("Unable to test encryption and decryption using account private key PEM.");
            }

            if (!valid)
            {
                _logger.Warn("Account private key PEM is unusable.");
            }
            return valid;
        }

        #endregion

        /// <summary>
        /// Shared static text. It is null after a successful fetch; otherwise it holds the server's
        /// error text, an exception message, or the missing-key message set by
        /// ValidateSecurityTokenValid.
        /// </summary>
        public static string LastApiCallError { get; set; }

        /// <summary>
        /// Sends the account identifier, API key and tenant ID to the metadata endpoint. On success
        /// it measures clock skew, copies the payload into the shared settings, persists them, and
        /// swaps in a freshly read copy. The whole body is inside the try, so any exception,
        /// including one from the time call, becomes false with its message in LastApiCallError,
        /// and the settings are then left unchanged.
        /// </summary>
        public static async Task<bool> FetchEdsDataFromServerAsync(Uri apiServerUri)
        {
            try
            {
                var payload = new DeviceRequestParametersV3<string>
                {
                    AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                    Payload = ServiceContext.Current.EdsSettings.TenantId
                };

                var client = new ApiClient2(apiServerUri, false);
                var result = await client
                    .FetchAsync<DeviceRequestParametersV3<string>, ApiBaseResponse<EdsMetadataResponsePayload>>(
                        "/api/v3/CloudDirectory/R_EdsMetadata", payload)
                    .ConfigureAwait(true);
                // If failed, log it - then simply return as we can't do anything
                if (result.Successful)
                {
                    // The time call's own success flag is ignored here. A failed ping leaves the
                    // previous ClientServerTimeDifference in place, and the fetch still counts as
                    // successful.
                    await GetServerTimeDifferenceAsync(apiServerUri);
                    // read in the return message
                    ServiceContext.Current.EdsSettings.CloudDirectoryId = result.Payload?.CloudDirectoryId ?? 0;
                    ServiceContext.Current.EdsSettings.UploadUserAttributeChanges = result.Payload?.UploadUserAttributeChanges ?? false;
                    ServiceContext.Current.EdsSettings.EncryptedAccountPrivateKeyPem = result.Payload?.EncryptedAccountPrivateKeyPem;
                    ServiceContext.Current.EdsSettings.QueryFilter = result.Payload?.QueryFilter;
                    // CustomDomain changes only when a URL is sent, so an existing value survives
                    // a reply without one.
                    if (result.Payload?.WhiteLabelUrl != null)
                    {
                        ServiceContext.Current.EdsSettings.CustomDomain = result.Payload.WhiteLabelUrl;
                    }
                    // Persists the changed object. After the re-read below, code still holding the
                    // old instance keeps the values as they were at this point.
                    EdsSettingsHelper.UpdateEdsSettings(ServiceContext.Current.EdsSettings);
                    ServiceContext.Current.EdsSettings = EdsSettingsHelper.GetEdsSettings(); // must be re-read so that it is refreshed!
                }
                else
                {
                    _logger.Info("Cannot fetch ED metadata from the API server.");
                }

                // Success clears any earlier error text.
                LastApiCallError = result.Successful ? null : result.AllErrorText;
                return result.Successful;
            }
            catch (Exception ex)
            {
                _logger.Info(ex, "Error connecting to API server");
                LastApiCallError = ex.Message;
                return false;
            }
        }



        /// <summary>
        /// Sends the token to the secure-cache endpoint of the configured default API server, not
        /// the URI the other calls take. It then AES-decrypts the returned value with the
        /// Base64-decoded security token and returns true only when the result equals this
        /// service's API key. Exceptions from the call or from decoding are not caught here and
        /// reach the caller.
        /// </summary>
        public static async Task<bool> ValidateBookmarkExportToken(string bookmarkExportToken)
        {
            var payload = new RequestMessageBaseParametersV3T<string>()
            {
                Payload = bookmarkExportToken
            };

            var apiClient = new ApiClient2(new Uri(Settings.Default.ApiServer), false);

            var result = await apiClient.FetchAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<string>>
                ("/api/v3/SecureCache/ConsumeSecureCache", payload);

            // ValidateCalmeMexSettings runs only after a successful call. It keeps a blank
            // security token away from the Base64 decode below and logs which settings are
            // missing.
            if (result.Successful && ValidateCalmeMexSettings())
            {
                var encryptedToken = result.Payload;
                var key = Convert.FromBase64String(ServiceContext.Current.EdsSettings.SecurityToken);
                var myApiKey = ServiceContext.Current.EdsSettings.ApiKey;
                var decryptedToken = AesHelper.Decrypt(Convert.FromBase64String(encryptedToken), key);
                return decryptedToken == myApiKey;
            }
            return false;
        }

        /// <summary>
        /// Estimates the client-minus-server clock offset, assuming the server stamped its reply
        /// halfway through the round trip. Example: the client sends at 100.0 s and receives at
        /// 100.4 s, and the server stamps 100.1 s. The raw difference is 0.3 s and half the round
        /// trip is 0.2 s, so the stored offset is 0.1 s, meaning the client clock is ahead. The
        /// offset is stored only on success.
        /// </summary>
        public static async Task<bool> GetServerTimeDifferenceAsync(Uri apiServerUri)
        {
            var restMessage = new RequestMessageBaseParameters();

            var client = new ApiClient2(apiServerUri, false);
            var clientTimeAtCall = DateTime.UtcNow;
            var result = await client.FetchAsync<RequestMessageBaseParameters, ApiBaseResponse>("/api/v3/HmacPing/ServerTime", restMessage);
            var clientTimeAtReply = DateTime.UtcNow; // after the await retrieve the UTC time

            if (result.Successful)
            {
                var roundTripTime = clientTimeAtReply - clientTimeAtCall; // round trip time
                var halfRoundTripTime = new TimeSpan(roundTripTime.Ticks / 2);
                var timeDifference = clientTimeAtReply - result.Timestamp.Value; // difference - likely incorrect as it assumes instantaneous return
                var adjustedTimeDifference = timeDifference - halfRoundTripTime;
                ServiceContext.Current.ClientServerTimeDifference = adjustedTimeDifference;
                _logger.Trace($"Server time difference round trip {roundTripTime.TotalSeconds}s, raw {timeDifference.TotalSeconds}s, adjusted {adjustedTimeDifference.TotalSeconds}s.");
            }

            return result.Successful;
        }

        /// <summary>
        /// This and the single-value checks below read the shared settings, treat null, empty or
        /// whitespace-only values as missing, and log at Info level instead of throwing.
        /// </summary>
        public static bool ValidateApiKey()
        {
            bool valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.ApiKey);
            if (!valid)
            {
                _logger.Info("An API Key must be provided");
            }
            return valid;
        }

        public static bool ValidateAccountIdentifier()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.AccountIdentifier);
            if (!valid)
            {
                _logger.Info("An Account Identifier must be provided");
            }
            return valid;
        }

        public static bool ValidateSecurityToken()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.SecurityToken);
            if (!valid)
            {
                _logger.Info("A Security Token must be provided");
            }
            return valid;
        }

        public static bool ValidateClientId()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.ClientId);
            if (!valid)
            {
                _logger.Info("The Application (Client) ID must be provided");
            }
            return valid;
        }

        public static bool ValidateClientSecret()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.ClientSecret);
            if (!valid)
            {
                _logger.Info("The Client Secret must be provided");
            }
            return valid;
        }

        public static bool ValidateTenantId()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.TenantId);
            if (!valid)
            {
                _logger.Info( "The Directory (Tenant) ID must be provided");
            }
            return valid;
        }

        /// <summary>
        /// QueryFilter is overwritten on every successful metadata fetch, so this fails when the
        /// last fetch returned none.
        /// </summary>
        public static bool ValidateQueryFilter()
        {
            var valid = !string.IsNullOrWhiteSpace(ServiceContext.Current.EdsSettings.QueryFilter);
            if (!valid)
            {
                _logger.Info("The Filter Query must be provided");
            }
            return valid;
        }
    }
}
