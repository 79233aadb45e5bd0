/*
 * Holds the logged-in user's identity and their secure-authentication record, and creates or
 * unlocks the two RSA private keys kept with them. Initialise must succeed first. It fetches the
 * identity, gives the party a salt if it has none, and loads the secure-authentication record, and
 * every other method dereferences those results. The party key is protected by a person key, and
 * the secure-authentication key by a passphrase plus the party salt. Both keys are sent to the
 * server encrypted and kept in memory as plain PEM once created or decrypted, and the two
 * Decrypted flags record which keys are currently plain.
 */
namespace CalmeMex.Data
{
    using System;
    using System.Threading.Tasks;

    using CalmeMex.Crypto;
    using CalmeMex.Logging;
    using CalmeMex.Model.Common;
    using CalmeMex.Model.Common.Models;
    using CalmeMex.Model.Common.V2Api;
    using CalmeMex.Model.Common.V3Api;
    using CalmeMex.Model.Common.V3Api.SystemUser;

    public class PartyIdentity
    {
        /// <summary>
        /// Supplies the session identifier, system user identifier and user session id that are
        /// copied into every request this class sends.
        /// </summary>
        private readonly IdentificationBundle _identificationBundle;

        private readonly IApiClient2 _apiClient2;

        private readonly ILogger _logger;

        /// <summary>
        /// Null until Initialise fetches it successfully; its PrivateRsaKey holds the encrypted
        /// server form until AttemptDecryptPartyRsa or CreatePartyRsaKeypair replaces it with PEM
        /// text.
        /// </summary>
        public SystemUserIdentityModel SystemUserIdentity { get; private set; }
        /// <summary>
        /// Set by Initialise; its PrivateRsaKey is encrypted text until it is decrypted or created
        /// here.
        /// </summary>
        public UserSecureAuthenticationModel MainUserSecureAuthentication { get; private set; }
        /// <summary>
        /// True once MainUserSecureAuthentication.PrivateRsaKey holds plain PEM, which stops a
        /// second decryption of text that is no longer encrypted.
        /// </summary>
        public bool UserSecureAuthenticationRsaDecrypted { get; private set; }
        /// <summary>
        /// True once SystemUserIdentity.PrivateRsaKey holds plain PEM, for the same reason.
        /// </summary>
        public bool PartyRsaDecrypted { get; private set; }

        public PartyIdentity(IApiClient2 apiClient2, ILogger logger, IdentificationBundle identificationBundle)
        {
            _apiClient2 = apiClient2;
            _logger = logger;
            _identificationBundle = identificationBundle;
        }

        /// <summary>
        /// Creates a 2048-bit party key pair only when the identity has no public key yet and a
        /// person key is given; otherwise it returns false without calling the server. Requires
        /// Initialise to have set SystemUserIdentity.
        /// </summary>
        public async Task<bool> CreatePartyRsaKeypair(byte[] personKey, IEncryptionMethods encryptionMethods)
        {
            if (string.IsNullOrWhiteSpace(this.SystemUserIdentity.PublicRsaKey) && personKey != null)
            {
                RsaKeyPair partyRsa = encryptionMethods.GenerateRsaKeyPair(2048);

                // The private PEM is UTF-8 encoded and Base64 wrapped before encryption, then the
                // ciphertext is Base64 wrapped again; AttemptDecryptPartyRsa undoes these layers
                // in reverse order.
                string buffer1 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(partyRsa.PrivateKeyPem));
                string buffer2 = Convert.ToBase64String(encryptionMethods.Encrypt(buffer1, personKey));

                // The public key is only Base64 wrapped, not encrypted.
                string buffer3 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(partyRsa.PublicKeyPem));

                RequestMessageBaseParametersV3T<UpdatePartyModel> updateParams = new RequestMessageBaseParametersV3T<UpdatePartyModel>()
                                                                                     {
                                                                                         Payload = new UpdatePartyModel()
                                                                                                       {
                                                                                                           PrivateRsaKey = buffer2
                                                                                                               ,
                                                                                                           PublicRsaKey = buffer3
                                                                                                       },
                                                                                         SessionIdentifier = _identificationBundle.SessionIdentifier
                                                                                                                 ,
                                                                                         SystemUserIdentifier = _identificationBundle.SystemUserIdentifier
                                                                                                                    ,
                                                                                         UserSessionId = _identificationBundle.UserSessionId
                                                                                     };

                ApiBaseResponse updateResult = await _apiClient2.PutAsync<RequestMessageBaseParametersV3T<UpdatePartyModel>, ApiBaseResponse>(
                    "/api/v3/Party/UpdatePersonPartyRsa"
                    ,
                    updateParams);

                // Local state changes only after the server accepts the update, so a failed call
                // leaves the identity without keys and the method can be called again.
                if (updateResult.Successful)
                {
                    // Stores plain PEM locally, unlike the Base64 forms that were sent, and marks
                    // the party key as decrypted so AttemptDecryptPartyRsa will not try to decrypt
                    // it.
                    this.SystemUserIdentity.PublicRsaKey = partyRsa.PublicKeyPem;
                    this.SystemUserIdentity.PrivateRsaKey = partyRsa.PrivateKeyPem;
                    this.PartyRsaDecrypted = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a 2048-bit secure-authentication key pair protected by the passphrase and the
        /// party salt; a null or empty passphrase returns false without any call. Requires
        /// Initialise to have loaded both records and a party salt.
        /// </summary>
        public async Task<bool> CreateUserSecureAuthenticationRsaKeypair(string passphrase, IEncryptionMethods encryptionMethods)
        {
            if (!string.IsNullOrEmpty(passphrase))
            {
                RsaKeyPair usaRsa = encryptionMethods.GenerateRsaKeyPair(2048);

                string buffer1 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(usaRsa.PrivateKeyPem));
                // The encrypted and encoded values are written into MainUserSecureAuthentication
                // itself because that object is the request payload, so they stay there even if
                // the update fails.
                this.MainUserSecureAuthentication.PrivateRsaKey = Convert.ToBase64String(
                    encryptionMethods.Encrypt(buffer1, passphrase, Convert.FromBase64String(this.SystemUserIdentity.PartySalt)));

                this.MainUserSecureAuthentication.PublicRsaKey =
                    Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(usaRsa.PublicKeyPem));

                RequestMessageBaseParameters<UserSecureAuthenticationModel>
                    updateUserSecureAuthenticationParameters =
                        new RequestMessageBaseParameters<UserSecureAuthenticationModel>()
                            {
                                Payload = this.MainUserSecureAuthentication,
                                SessionIdentifier = _identificationBundle.SessionIdentifier,
                                SystemUserIdentifier =
                                    _identificationBundle.SystemUserIdentifier,
                                UserSessionId = this._identificationBundle.UserSessionId
                            };

                ApiBaseResponse<UserSecureAuthenticationModel> result =
                    (ApiBaseResponse<UserSecureAuthenticationModel>)await
                        _apiClient2.PutAsync<RequestMessageBaseParameters<UserSecureAuthenticationModel>,
                                            ApiBaseResponse<UserSecureAuthenticationModel>>(
                            "api/v2/UserSecureAuthenticationV2/UpdateRsa",
                            updateUserSecureAuthenticationParameters);

                // Success is judged by a returned payload, not a Successful flag. Only the private
                // key is then swapped to plain PEM; PublicRsaKey keeps its Base64 form.
                if (result.Payload != null)
                {
                    this.MainUserSecureAuthentication.PrivateRsaKey = usaRsa.PrivateKeyPem;
                    this.UserSecureAuthenticationRsaDecrypted = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true only when the identity was fetched, a party salt exists or was saved, and
        /// the secure-authentication record was loaded. Any later failure returns false but can
        /// leave SystemUserIdentity already set.
        /// </summary>
        public async Task<bool> Initialise()
        {
            // Profile
            RequestMessageBaseParametersV3 messageParameters = new RequestMessageBaseParametersV3()
                                                                   {
                                                                       SessionIdentifier = this._identificationBundle.SessionIdentifier
                                                                                           ,
                                                                       SystemUserIdentifier = this._identificationBundle.SystemUserIdentifier
                                                                                              ,
                                                                       UserSessionId = this._identificationBundle.UserSessionId
                                                                   };

            ApiBaseResponse<SystemUserIdentityModel> profileResult =
                await
                    this._apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<SystemUserIdentityModel>>(
                        "/api/v3/SystemUser/GetLoggedInSystemUserIdentity",
                        messageParameters);

            if (profileResult.Successful)
            {
                this.SystemUserIdentity = profileResult.Payload;

                // Built here because it needs the SystemUserId from the fetched identity; it is
                // sent after the salt step.
                RequestMessageBaseParameters<int> getUserSecureAuthenticationParameters = new RequestMessageBaseParameters<int>()
                                                                                              {
                                                                                                  Payload = this
                                                                                                                .SystemUserIdentity
                                                                                                                .SystemUserId
                                                                                                            , SessionIdentifier =
                                                                                                                  this
                                                                                                                      ._identificationBundle
                                                                                                                      .SessionIdentifier
                                                                                                              ,
                                                                                                  SystemUserIdentifier =
                                                                                                      this._identificationBundle
                                                                                                          .SystemUserIdentifier
                                                                                                          ,
                                                                                                  UserSessionId =
                                                                                                      this._identificationBundle
                                                                                                          .UserSessionId
                                                                                              };

                // A party with no salt gets 16 random bytes, 24 Base64 characters, and encryption
                // version 3, and these must be saved before the salt can protect any key.
                if (this.SystemUserIdentity.PartySalt == null)
                {
                    this.SystemUserIdentity.PartySalt =
                        Convert.ToBase64String(RandomHelper.CreateAndFillByteArray(16));
                    this.SystemUserIdentity.EncryptionVersion = 3;

                    RequestMessageBaseParametersV3T<UpdatePartyModel> updatePartyParameters =
                        new RequestMessageBaseParametersV3T<UpdatePartyModel>()
                            {
                                Payload = new UpdatePartyModel()
                                              {
                                                  PartySalt = this.SystemUserIdentity.PartySalt
                                                      ,
                                                  EncryptionVersion = this.SystemUserIdentity.EncryptionVersion
                                              },
                                SessionIdentifier = this._identificationBundle.SessionIdentifier
                                                    ,
                                SystemUserIdentifier =
                                    this._identificationBundle.SystemUserIdentifier,
                                UserSessionId = this._identificationBundle.UserSessionId
                            };

                    ApiBaseResponse updatePartyResult = await _apiClient2.PutAsync<RequestMessageBaseParametersV3T<UpdatePartyModel>, ApiBaseResponse>("/api/v3/Party/UpdatePartyEncryptionVersion", updatePartyParameters);
                    // On a missing or failed response the salt is cleared again, so a later
                    // Initialise generates and saves a new one; EncryptionVersion stays 3 locally.
                    if (updatePartyResult == null || !updatePartyResult.Successful)
                    {
                        this.SystemUserIdentity.PartySalt = null;
                        return false;
                    }
                }

                ApiBaseResponse<UserSecureAuthenticationModel>
                    userSecureAuthenticationResult =
                        (ApiBaseResponse<UserSecureAuthenticationModel>)await this._apiClient2.FetchAsync<RequestMessageBaseParameters<int>, ApiBaseResponse<UserSecureAuthenticationModel>>(
                            "/api/v2/UserSecureAuthenticationV2/GetFromSystemUserId",
                            getUserSecureAuthenticationParameters);

                // A null payload means no secure-authentication record was found, which counts as
                // failure.
                if (userSecureAuthenticationResult.Payload != null)
                {
                    this.MainUserSecureAuthentication = userSecureAuthenticationResult.Payload;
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

        /// <summary>
        /// Decrypts the secure-authentication private key in place with the passphrase and party
        /// salt, reversing the layering in CreateUserSecureAuthenticationRsaKeypair; returns true
        /// at once if the key is already plain.
        /// </summary>
        public bool AttemptDecryptUserSecureAuthenticationRsaPrivate(string passphrase, IEncryptionMethods encryptionMethods)
        {
            try
            {
                if (!this.UserSecureAuthenticationRsaDecrypted)
                {
                    // An exception from any step, such as a wrong passphrase or malformed Base64,
                    // goes to the catch with the key text unchanged, because the key is only
                    // assigned after decryption and decoding have both succeeded.
                    byte[] dataBytes = Convert.FromBase64String(
                        encryptionMethods.Decrypt(Convert.FromBase64String(this.MainUserSecureAuthentication.PrivateRsaKey),
                                                  passphrase,
                                                  Convert.FromBase64String(this.SystemUserIdentity.PartySalt)));

                    this.MainUserSecureAuthentication.PrivateRsaKey = System.Text.Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);

                    this.UserSecureAuthenticationRsaDecrypted = true;
                }
            }
            catch
            {
                // Failure is reported only through the false result; no exception leaves the
                // method.
                this.UserSecureAuthenticationRsaDecrypted = false;
            }


            return this.UserSecureAuthenticationRsaDecrypted;
        }

        /// <summary>
        /// Follows the same pattern for the party key, which is decrypted with the person key alone
        /// and no salt; it needs SystemUserIdentity from Initialise.
        /// </summary>
        public bool AttemptDecryptPartyRsa(byte[] personKey, IEncryptionMethods encryptionMethods)
        {
            try
            {
                if (!this.PartyRsaDecrypted)
                {
                    byte[] dataBytes = Convert.FromBase64String(
                        encryptionMethods.Decrypt(
                            Convert.FromBase64String(this.SystemUserIdentity.PrivateRsaKey), personKey));

                    this.SystemUserIdentity.PrivateRsaKey = System.Text.Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);
                    this.PartyRsaDecrypted = true;
                }
            }
            catch
            {
                this.PartyRsaDecrypted = false;
            }

            return this.PartyRsaDecrypted;
        }
    }
}
