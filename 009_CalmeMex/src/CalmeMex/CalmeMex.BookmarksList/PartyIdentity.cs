/*
 * Loads the logged-in user's identity and manages the two RSA key pairs tied to it, through
 * IApiClient2. Initialise must first return true: it fetches the identity, creates and saves a
 * party salt if none exists, then fetches the user secure authentication record, which the other
 * methods dereference. Each key pair is then either decrypted in place, the party key with a
 * person key and the authentication key with a passphrase plus the salt, or created and uploaded.
 * The two Decrypted flags mean the matching PrivateRsaKey now holds plain PEM text instead of the
 * stored ciphertext.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SystemUser;

namespace CalmeMex.BookmarksList
{
    public class PartyIdentity
    {
        public PartyIdentity(IApiClient2 apiClient2, ILogger logger, IdentificationBundle identificationBundle)
        {
            _apiClient2 = apiClient2;
            _logger = logger;
            _identificationBundle = identificationBundle;
        }

        public SystemUserIdentityModel SystemUserIdentity { get; private set; }
        public UserSecureAuthenticationModel MainUserSecureAuthentication { get; private set; }
        /// <summary>
        /// Also a guard: once true, AttemptDecryptUserSecureAuthenticationRsaPrivate skips
        /// decryption, since the property no longer holds ciphertext.
        /// </summary>
        public bool UserSecureAuthenticationRsaDecrypted { get; private set; }
        public bool PartyRsaDecrypted { get; private set; }

        private readonly IdentificationBundle _identificationBundle;
        private readonly IApiClient2 _apiClient2;
        private readonly ILogger _logger;
        

        public async Task<bool> CreatePartyRsaKeypair(byte[] personKey, IEncryptionMethods encryptionMethods)
        {
            // Only runs when the party has no public key yet and a person key was given; otherwise
            // returns false without calling the API. The private PEM is UTF-8 encoded, Base64
            // encoded, encrypted with personKey and Base64 encoded again, which
            // AttemptDecryptPartyRsa undoes in reverse; the public PEM is only UTF-8 and Base64
            // encoded.
            if (string.IsNullOrWhiteSpace(SystemUserIdentity.PublicRsaKey) && personKey != null)
            {
                RsaKeyPair partyRsa = encryptionMethods.GenerateRsaKeyPair(2048);
                string base64PrivateRsa =
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(partyRsa.PrivateKeyPem));
                string encBase64PrivateRsa =
                    Convert.ToBase64String(encryptionMethods.Encrypt(base64PrivateRsa, personKey));
                string base64PublicRsa = Convert.ToBase64String(Encoding.UTF8.GetBytes(partyRsa.PublicKeyPem));

                var param = new RequestMessageBaseParametersV3T<UpdatePartyModel>
                {
                    Payload =  
                        new UpdatePartyModel()
                        {
                            PrivateRsaKey = encBase64PrivateRsa,
                            PublicRsaKey = base64PublicRsa
                        },
                    SessionIdentifier = _identificationBundle.SessionIdentifier,
                    SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                    UserSessionId = _identificationBundle.UserSessionId
                };

                var updateResult =
                    await
                        _apiClient2.PutAsync<RequestMessageBaseParametersV3T<UpdatePartyModel>, ApiBaseResponse>(
                            "/api/v3/Party/UpdatePersonPartyRsa", param);
                // Local state changes only after the server accepts the upload; the in-memory keys
                // hold raw PEM, not the encoded upload form, so the party key counts as already
                // decrypted.
                if (updateResult.Successful)
                {
                    SystemUserIdentity.PublicRsaKey = partyRsa.PublicKeyPem;
                    SystemUserIdentity.PrivateRsaKey = partyRsa.PrivateKeyPem;

                    PartyRsaDecrypted = true;
                    return true;
                }
            }

            return false;
        }

        public async Task<bool> CreateUserSecureAuthenticationRsaKeypair(string passphrase, IEncryptionMethods encryptionMethods)
        {
            if (!string.IsNullOrEmpty(passphrase))
            {
                RsaKeyPair userSecureAuthenticationRsa = encryptionMethods.GenerateRsaKeyPair(2048);
                string base64PrivateRsa =
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(userSecureAuthenticationRsa.PrivateKeyPem));

                // Encrypted with the passphrase and the Base64-decoded PartySalt from Initialise,
                // the same inputs AttemptDecryptUserSecureAuthenticationRsaPrivate uses to reverse
                // it. The encoded values are written into MainUserSecureAuthentication itself
                // because that object is the request payload.
                MainUserSecureAuthentication.PrivateRsaKey =
                    Convert.ToBase64String(encryptionMethods.Encrypt(base64PrivateRsa, passphrase,
                        Convert.FromBase64String(SystemUserIdentity.PartySalt)));

                MainUserSecureAuthentication.PublicRsaKey =
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(userSecureAuthenticationRsa.PublicKeyPem));

                var udt =
                    new RequestMessageBaseParameters<UserSecureAuthenticationModel>()
                    {
                        Payload = MainUserSecureAuthentication,
                        SessionIdentifier = _identificationBundle.SessionIdentifier,
                        SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                        UserSessionId = _identificationBundle.UserSessionId
                    };

                var userSecureAuthenticationResponse =
                    await
                        _apiClient2
                            .PutAsync
                            <RequestMessageBaseParameters<UserSecureAuthenticationModel>,
                                ApiBaseResponse<UserSecureAuthenticationModel>>
                            ("api/v2/UserSecureAuthenticationV2/UpdateRsa", udt);
                // Success is judged by a returned payload, not by Successful, and the returned
                // payload is not kept. On failure MainUserSecureAuthentication keeps the encrypted
                // values written above and the flag is unchanged.
                if (userSecureAuthenticationResponse.Payload != null)
                {
                    // Swapped to plain PEM only after the upload, so the server received the
                    // encrypted form.
                    MainUserSecureAuthentication.PrivateRsaKey = userSecureAuthenticationRsa.PrivateKeyPem;
                    UserSecureAuthenticationRsaDecrypted = true;
                    return true;
                }
            }

            return false;
        }

        public async Task<bool> Initialise()
        {
            // first get our identity
            ApiBaseResponse<SystemUserIdentityModel> identityResult = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<SystemUserIdentityModel>>(
                "/api/v3/SystemUser/GetLoggedInSystemUserIdentity",
                new RequestMessageBaseParametersV3
            {
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                UserSessionId = _identificationBundle.UserSessionId
            });
            if (identityResult.Successful)
            {
                SystemUserIdentity = identityResult.Payload;
                // Built here, before the salt step, from the identity just fetched; it is used
                // only for the credentials fetch below.
                var getUserSecureAuthenticationParameters = new RequestMessageBaseParameters<int>()
                {
                    Payload = SystemUserIdentity.SystemUserId,
                    SessionIdentifier = _identificationBundle.SessionIdentifier,
                    SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                    UserSessionId = _identificationBundle.UserSessionId
                };

                // Only a null salt is replaced. The new 16 random bytes and EncryptionVersion 3
                // are set on the local identity before the save, so after a failed save Initialise
                // returns false while SystemUserIdentity already holds the unsaved salt.
                if (SystemUserIdentity.PartySalt == null)
                {
                    SystemUserIdentity.PartySalt = Convert.ToBase64String(CalmeMex.Crypto.RandomHelper.CreateAndFillByteArray(16));
                    SystemUserIdentity.EncryptionVersion = 3;
                    var updatePartyModelParams = new RequestMessageBaseParametersV3T<UpdatePartyModel>
                    {
                        Payload = new UpdatePartyModel { PartySalt = SystemUserIdentity.PartySalt, EncryptionVersion = SystemUserIdentity.EncryptionVersion },
                        SessionIdentifier = _identificationBundle.SessionIdentifier,
                        SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                        UserSessionId = _identificationBundle.UserSessionId
                    };

                    var updateSaltResult = await _apiClient2.PutAsync<RequestMessageBaseParametersV3T<UpdatePartyModel>, ApiBaseResponse>("/api/v3/Party/UpdatePartyEncryptionVersion", updatePartyModelParams);
                    if (updateSaltResult == null || !updateSaltResult.Successful)
                    {
                        return false;
                    }
                }

                // then get our credentials for encryption
                ApiBaseResponse<UserSecureAuthenticationModel> userSecureAuthenticationResult =
                     await _apiClient2.FetchAsync<RequestMessageBaseParameters<int>, ApiBaseResponse<UserSecureAuthenticationModel>>(
                         "/api/v2/UserSecureAuthenticationV2/GetFromSystemUserId",
                         getUserSecureAuthenticationParameters);
                // Presence of a payload decides success; a false return here leaves
                // MainUserSecureAuthentication unassigned by this call.
                if (userSecureAuthenticationResult.Payload != null)
                {
                    MainUserSecureAuthentication = userSecureAuthenticationResult.Payload;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public bool AttemptDecryptUserSecureAuthenticationRsaPrivate(string passphrase, IEncryptionMethods encryptionMethods)
        {
            try
            {
                // Already decrypted: returns true at once without touching the key. Decryption
                // reverses CreateUserSecureAuthenticationRsaKeypair: Base64-decode the stored key,
                // decrypt with passphrase and salt, Base64-decode the resulting text, then read it
                // as UTF-8 PEM.
                if (!UserSecureAuthenticationRsaDecrypted)
                {
                    byte[] bytAuth =
                        Convert.FromBase64String(
                            encryptionMethods.Decrypt(
                                Convert.FromBase64String(
                                    MainUserSecureAuthentication.PrivateRsaKey),
                                passphrase, Convert.FromBase64String(SystemUserIdentity.PartySalt)));
                    // Assigned only after every step succeeded, so a failed attempt leaves the
                    // encrypted key in place for another try.
                    MainUserSecureAuthentication.PrivateRsaKey = Encoding.UTF8.GetString(bytAuth, 0, bytAuth.Length);
                    UserSecureAuthenticationRsaDecrypted = true;
                }
            }
            catch
            {
                // Any exception from decoding or decryption, or from calling before Initialise,
                // becomes a false result instead of propagating.
                UserSecureAuthenticationRsaDecrypted = false;
            }
            return UserSecureAuthenticationRsaDecrypted;
        }

        public bool AttemptDecryptPartyRsa(byte[] personKey, IEncryptionMethods encryptionMethods)
        {
            try
            {
                // Same idempotent guard and decode chain as the passphrase method, reversing
                // CreatePartyRsaKeypair with personKey as the key.
                if (!PartyRsaDecrypted)
                {
                    byte[] byteRsa =
                        Convert.FromBase64String(encryptionMethods.Decrypt(Convert.FromBase64String(SystemUserIdentity.PrivateRsaKey), personKey));
                    SystemUserIdentity.PrivateRsaKey = Encoding.UTF8.GetString(byteRsa, 0, byteRsa.Length);
                    PartyRsaDecrypted = true;
                }
            }
            catch
            {
                // As above, failures are swallowed and the stored ciphertext is left unchanged.
                PartyRsaDecrypted = false;
            }
            return PartyRsaDecrypted;
        }
    }
}
