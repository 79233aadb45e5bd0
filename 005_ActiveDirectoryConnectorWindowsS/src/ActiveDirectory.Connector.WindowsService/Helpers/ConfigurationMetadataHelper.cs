/*
 * Checks the connector's settings, which are held in ServiceContext.Current.AdcSettings, and
 * refreshes them from the API server. The required-field checks are combined with &= so that every
 * check runs and logs, even after one fails. FetchAdcDataFromServerAsync sends the account
 * credentials and the domain name, measures the clock offset, copies the returned metadata into
 * the shared settings, saves it and reloads it. ValidateApiConnectionAndFetchMetadataAsync then
 * checks the fetched agent URL, base DN and query. ValidateSecurityTokenValid reads the encrypted
 * key that the fetch stores, and LastApiCallError keeps the latest failure text across calls.
 */
using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using CalmeMex.Windows.Native;
using System;
using System.DirectoryServices.Protocols;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers
{
    public static class ConfigurationMetadataHelper
    {
        /// <summary>
        /// A single static logger is shared by every validation method in this class.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        public static bool ValidateCalmeMexSettings()
        {
            var validatedOk = ValidateApiKey();
            // The non-short-circuiting &= still runs the later checks after a failure, so each
            // missing setting gets its own log line instead of only the first.
            validatedOk &= ValidateAccountIdentifier();
            validatedOk &= ValidateSecurityToken();
            return validatedOk;
        }

        public static bool ValidateDomainSettings()
        {
            var validatedOk = ValidateDomain();
            // Both checks always run for the same reason as above, so a missing domain name does
            // not hide a missing hostname.
            validatedOk &= ValidateDomainHostname();

            return validatedOk;
        }

        public static async Task<bool> ValidateApiConnectionAndFetchMetadataAsync(Uri apiServerUri)
        {
            // The fetch has to finish first because it writes the agent URL, base DN and query
            // that the checks below read.
            var fetchOk = await FetchAdcDataFromServerAsync(apiServerUri).ConfigureAwait(true);

            if (fetchOk)
            {
                // This assignment replaces the fetch result, but it is only reached when the fetch
                // succeeded, so the outcome is true only if all three fetched values pass.
                fetchOk = ValidateAgentUrl();
                fetchOk &= ValidateBaseDn();
                fetchOk &= ValidateQuery();
            }
            return fetchOk;
        }

        /// <summary>
        /// Validates if service can bind to domain controller
        /// </summary>
        /// <returns>true if service's credentials can connect to AD; false otherwise</returns>
        public static bool ValidateCanLoginToDomain()
        {
            try
            {
                // DomainServerHostnameIp is one of the fields FetchAdcDataFromServerAsync
                // overwrites, so this targets whichever controller the server last reported.
                var ldapIdentifier = new LdapDirectoryIdentifier(ServiceContext.Current.AdcSettings.DomainServerHostnameIp);
                using (var conn = new LdapConnection(ldapIdentifier))
                {
                    // No credential is passed, so the bind uses the account the service runs
                    // under; an unreachable host or a rejected login throws and ends up as false
                    // below.
                    conn.Bind();
                    return true;
                }
            }
            catch (Exception)
            {
                _logger.Info($"Cannot bind to domain controller {ServiceContext.Current.AdcSettings.DomainServerHostnameIp} with the service's account ({ServiceContext.Current.AdcSettings.AdUserName}).  Check Domain controller setting on Web Admin Active Directory page and / or username & password for CalmeMex service.");
                return false;
            }
        }

        public static bool ValidateSecurityTokenValid()
        {
            var validatedOk = false;
            var adcSettings = ServiceContext.Current.AdcSettings;

            // An empty key means the server did not send one. Only this failure path records
            // LastApiCallError; the later failures only log.
            if (string.IsNullOrWhiteSpace(adcSettings.EncryptedAccountPrivateKeyPem))
            {
                LastApiCallError = "Did not retrieve account private key from API.";
                _logger.Error(LastApiCallError);
                return false;
            }

            string decryptedAccountPrivateKeyBase64;
            try
            {
                // The security token is the AES key, and the decrypted result is expected to be
                // Base64 text that wraps the PEM.
                decryptedAccountPrivateKeyBase64 = AesHelper.DecryptFromBase64(adcSettings.EncryptedAccountPrivateKeyPem, adcSettings.SecurityToken);
            }
            catch
            {
                _logger.Error("Unable to decrypt account private key PEM using security token. Encrypted account private key PEM is " + adcSettings.EncryptedAccountPrivateKeyPem);
                return false;
            }
            try
            {
                var decryptedAccountPrivateKeyPemBytes = Convert.FromBase64String(decryptedAccountPrivateKeyBase64);
                // The decoded PEM text is kept in the shared settings, where other code can use it
                // after this check.
                adcSettings.DecryptedAccountPrivateKeyPem = Encoding.UTF8.GetString(decryptedAccountPrivateKeyPemBytes);
            }
            catch
            {
                _logger.Error("Unable to decode decrypted account private key PEM.");
                return false;
            }

            // try to encrypt and decrypt a message using the account's private key PEM
            try
            {
                // The key is proven usable by encrypting and then decrypting a fixed string;
                // validatedOk becomes true only if the exact original text comes back.
                var accountEncryptionDecryption = new RsaPemProvider(adcSettings.DecryptedAccountPrivateKeyPem, null);
                const string hello = "Hello World!";
                var encrypted = accountEncryptionDecryption.EncryptToBase64(hello);

                var decrypted = accountEncryptionDecryption.DecryptFromBase64ToString(encrypted);
                validatedOk = hello == decrypted;
            }
            catch
            {
                _logger.Error("Unable to test encryption and decryption using account private key PEM.");
            }

            if (!validatedOk)
            {
                _logger.Warn("Account private key PEM is unusable.");
            }

            return validatedOk;
        }

        /// <summary>
        /// Set to null by a successful fetch, to the server's error text or exception message by a
        /// failed one, and also by ValidateSecurityTokenValid when the key is missing.
        /// </summary>
        public static string LastApiCallError { get; set; }

        public static async Task<bool> FetchAdcDataFromServerAsync(Uri apiServerUri)
        {
            try
            {
                // The account identifier and API key authenticate the request, and the domain name
                // tells the server which directory's metadata to return.
                var requestObject = new DeviceRequestParametersV3<string>
                {
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    Payload = ServiceContext.Current.AdcSettings.DomainName
                };

                var apiClient = new ApiClient2(apiServerUri, false);
                var output = await apiClient.FetchAsync<DeviceRequestParametersV3<string>, ApiBaseResponse<AdcMetadataResponsePayload>>("/api/v3/ad/R_AdcMetadata", requestObject).ConfigureAwait(true);

                if (output.Successful)
                {
                    // calculate time differential between this client's date-time and the server's date time
                    await GetServerTimeDifferenceAsync(apiServerUri);

                    // save metadata returned from the API
                    ServiceContext.Current.AdcSettings.AccountDirectoryId = output.Payload?.AccountDirectoryId ?? 0;
                    // Unlike the id and the upload flag, which fall back to 0 and false, these
                    // fields become null when the payload is missing, which overwrites the earlier
                    // values.
                    ServiceContext.Current.AdcSettings.AgentURL = output.Payload?.AdcHostnameIp;
                    ServiceContext.Current.AdcSettings.FilterBaseDn = output.Payload?.AdcBaseDn;
                    ServiceContext.Current.AdcSettings.FilterQuery = output.Payload?.AdcQuery;
                    ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem = output.Payload?.EncryptedAccountPrivateKeyPem;
                    ServiceContext.Current.AdcSettings.DomainServerHostnameIp = output.Payload?.DomainServerHostnameIp;
                    ServiceContext.Current.AdcSettings.UploadUserAttributeChanges = output.Payload?.UploadUserAttributeChanges ?? false;
                    // Only update this if one exists, or the user could overwrite a valid one.
                    if (output.Payload?.WhiteLabelUrl != null) ServiceContext.Current.AdcSettings.CustomDomain = output.Payload.WhiteLabelUrl;

                    // save changes to registry
                    AdcSettingsHelper.UpdateAdcSettings(ServiceContext.Current.AdcSettings);

                    // Reloading from the store after saving keeps the in-memory settings the same
                    // as what was persisted.
                    ServiceContext.Current.AdcSettings = AdcSettingsHelper.GetAdcSettings();
                }
                else
                {
                    _logger.Info("Cannot fetch AD metadata from the API server.");
                }

                // Reached only when the call itself returned, so a server-reported failure stores
                // its combined error text.
                LastApiCallError = output.Successful ? null : output.AllErrorText;

                return output.Successful;
            }
            catch (Exception e)
            {
                // Network or parsing exceptions are logged at Info level, and their message
                // becomes the last error.
                _logger.Info(e, "Error connecting to API server");
                LastApiCallError = e.Message;
            }

            // Only reached after an exception, because both returned-response outcomes exit at the
            // earlier return.
            return false;
        }

        public static async Task<bool> ValidateBookmarkExportToken(string bookmarkExportToken)
        {
            // The token is sent to the server's secure cache endpoint, which returns the stored
            // value as Base64 ciphertext.
            var requestObject = new RequestMessageBaseParametersV3T<string>()
            {
                Payload = bookmarkExportToken
            };

            // The server address comes from the application settings, not from a parameter, unlike
            // the other API calls here.
            var apiClient = new ApiClient2(new Uri(Settings.Default.ApiServer), false);
            var response = await apiClient.FetchAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<string>>("/api/v3/SecureCache/ConsumeSecureCache", requestObject);
            if (response.Successful)
            {
                // check that the required settings are present
                if (ValidateCalmeMexSettings())
                {
                    // decrypt the token with our security token and compare it to our api key (case-sensitive)
                    var encryptedToken = response.Payload;
                    // The security token is Base64 for the AES key. The token is valid only when
                    // the decrypted payload equals this connector's API key with an ordinal,
                    // case-sensitive match. Decoding or decryption exceptions are not caught here.
                    var key = Convert.FromBase64String(ServiceContext.Current.AdcSettings.SecurityToken);
                    var myApiKey = ServiceContext.Current.AdcSettings.ApiKey;
                    return AesHelper.Decrypt(Convert.FromBase64String(encryptedToken), key) == myApiKey;
                }
            }

            return false;
        }

        public static async Task<bool> GetServerTimeDifferenceAsync(Uri apiServerUri)
        {
            var requestObject = new RequestMessageBaseParameters();

            var apiClient = new ApiClient2(apiServerUri, false);
            // Timestamps are taken right before and right after the call to bracket the server's
            // reply.
            var clientTimeAtCall = DateTime.UtcNow;
            var output = await apiClient.FetchAsync<RequestMessageBaseParameters, ApiBaseResponse>("/api/v3/HmacPing/ServerTime", requestObject);
            var clientTimeNow = DateTime.UtcNow;
            if (output.Successful)
            {
                var totalRoundTripTime = clientTimeNow - clientTimeAtCall;
                var roundTripOneWay = new TimeSpan(totalRoundTripTime.Ticks / 2);
                // For example, if the call starts at 10:00:00, the reply arrives at 10:00:02 and
                // the server stamped 09:59:50, then the round trip is 2s, one way is 1s, raw is
                // 12s and adjusted is 11s. A positive value means the client clock is ahead.
                var timeDifferentialWithoutNetworkLag = clientTimeNow - output.Timestamp.Value;
                // tag on round trip overhead to account for time to deliver streamed response
                var adjustedDifferential = timeDifferentialWithoutNetworkLag - roundTripOneWay;

                // Stored on the shared context for other code. On failure, the previous difference
                // is left unchanged.
                ServiceContext.Current.ClientServerTimeDifference = adjustedDifferential;

                _logger.Trace(string.Format("Server time difference round trip {0}s, raw {1}s, adjusted {2}s.",
                    totalRoundTripTime.TotalSeconds, timeDifferentialWithoutNetworkLag.TotalSeconds, adjustedDifferential.TotalSeconds));
            }

            // The fetch path awaits this call but ignores the flag it returns, so a failed time
            // call does not fail the metadata fetch.
            return output.Successful;
        }

        public static bool ValidateAgentUrl()
        {
            // Only absolute URIs pass; a null, empty or relative AgentURL fails.
            var validatedOk = Uri.TryCreate(ServiceContext.Current.AdcSettings.AgentURL, UriKind.Absolute, out _);
            if (!validatedOk)
                _logger.Info("Agent URI not valid URL : " + ServiceContext.Current.AdcSettings.AgentURL);

            return validatedOk;
        }
        /// <summary>
        /// Validates if service can resolve AD hostname
        /// </summary>
        /// <returns>true if service can get host entry; false otherwise</returns>
        public static bool ValidateAgentHostname()
        {
            try
            {
                // This resolves AgentHost, which is read separately from AgentURL. The host entry
                // itself is not used; the only thing that matters is whether resolution throws.
                var hostname = Dns.GetHostEntry(ServiceContext.Current.AdcSettings.AgentHost);
            }
            catch
            {
                _logger.Info("Can not resolve hostname for : " + ServiceContext.Current.AdcSettings.AgentHost);
                return false;
            }
            return true;
        }

        public static bool ValidateApiKey()
        {
            // Whitespace-only values count as missing here, as they do in the other presence
            // checks below.
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.ApiKey);
            if (!validatedOk)
                _logger.Info("An API Key must be provided");

            return validatedOk;
        }

        public static bool ValidateAccountIdentifier()
        {
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.AccountIdentifier);
            if (!validatedOk)
                _logger.Info("An Account Identifier must be provided");

            return validatedOk;
        }
        public static bool ValidateSecurityToken()
        {
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.SecurityToken);
            if (!validatedOk)
                _logger.Info("A Security Token must be provided");

            return validatedOk;
        }

        public static bool ValidateDomainHostname()
        {
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.DomainServerHostnameIp);
            if (!validatedOk)
                _logger.Info("The Domain server's hostname or IP address must be provided");

            return validatedOk;
        }

        public static bool ValidateDomain()
        {
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.DomainName);
            if (!validatedOk)
                _logger.Info("A Domain Name must be provided");

            return validatedOk;
        }

        public static bool ValidateBaseDn()
        {
            // The base DN is filled in by the metadata fetch from the web AD configuration, so it
            // can only be set on the server side.
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.FilterBaseDn);
            if (!validatedOk)
                _logger.Info("No Base DN in web AD configuration");

            return validatedOk;
        }

        public static bool ValidateQuery()
        {
            // The query is also taken from the fetched web configuration and must not be blank for
            // the fetch-and-validate step to succeed.
            var validatedOk = !string.IsNullOrWhiteSpace(ServiceContext.Current.AdcSettings.FilterQuery);
            if (!validatedOk)
                _logger.Info("No Query in web AD configuration");

            return validatedOk;
        }
    }
}
