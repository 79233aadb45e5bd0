/*
 * Runs a desktop logon through a static ILogonProvider, then makes sure the user context ends up
 * holding a decrypted person AES key. After the provider logs on, the login result's encryption
 * version picks the next step: version 0 sets up a new account, version 2 upgrades to version 3,
 * version 3 needs no setup, and any other version fails the logon. The key is then sought in
 * order: from the pass phrase already in the context, from the .pp file in the roaming profile,
 * and from a clear key-key fetched through the provider. Once found, it is written back to that
 * file. The .pp file holds four CRLF-separated lines: pass-phrase salt, pass phrase, party salt
 * and person key.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using CalmeMex.Crypto;
using CalmeMex.Desktop.Service.Helpers;
using CalmeMex.Desktop.Service.Interfaces;
using CalmeMex.Model.Common.DesktopClient;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;

namespace CalmeMex.Desktop.Service
{
    public class LogonService
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so every instance shares one provider. LogonAsync checks it for null, but the
        /// static Logon method does not.
        /// </summary>
        public static ILogonProvider Provider { get; set; }

        public DesktopUserContext UserContext { get; set; }

        #region Constructors

        public LogonService()
        {
            // Each instance starts with a fresh context whose LoginResult is an empty
            // LoginResult3.
            this.UserContext = new DesktopUserContext
            {
                LoginResult = new LoginResult3()
            };
        }

        public LogonService(ILogonProvider provider)
            : this()
        {
            // Replaces the provider for every existing instance as well, not just this one.
            LogonService.Provider = provider;
        }

        #endregion // Constructors

        #region Main Logon routines

        /// <summary>
        /// One file per Windows account, e.g. user "builder" reads and writes "builder.pp".
        /// </summary>
        private string PassPhraseFilename
        {
            get { return Environment.UserName + ".pp"; }
        }

        /// <summary>
        /// Logon an online or offline user.
        /// </summary>
        public async Task<DesktopUserContext> LogonAsync(bool online)
        {
            if (LogonService.Provider == null)
            {
                throw new ArgumentNullException("A logon provider needs to be set");
            }

            // Checked before the provider is touched, so a rejected logon type leaves
            // Provider.Online unchanged.
            if (this.UserContext.LogonType != AdDesktopLogonType.Desktop3)
            {
                throw new ApplicationException("This version of the DTC only supports desktop type 3 logins");
            }

            LogonService.Provider.Online = online;
            // The provider receives this instance, and the outcome is then read from UserContext
            // rather than from a return value.
            await LogonService.Provider.Logon(this).ConfigureAwait(true);

            // A failed provider logon is returned as is, with no key setup attempted.
            if (!this.UserContext.LoginResult.Successful)
            { 
                return this.UserContext;
            }

            // Does not throw for key problems: CompleteType3LogonAsync catches every exception and
            // records it as a failed LoginResult.
            await this.CompleteType3LogonAsync().ConfigureAwait(false);

            return this.UserContext;
        }

        /// <summary>
        ///  Used to complete a Type 3 logon (when the AD Connector is the auth-source).
        /// </summary>
        private async Task CompleteType3LogonAsync()
        {
            try
            {
                // Thrown inside the try, so it ends up as a failed LoginResult carrying this
                // message rather than escaping.
                if (this.UserContext.LoginResult3 == null)
                {
                    throw new ArgumentException("Login result not valid for type 3 logon");
                }

                if (this.UserContext.LoginResult3.EncryptionVersion == 0)
                {
                    // Create the required encryption data (salt, bookmark keys, PersonKey)
                    await this.ConfigureNewUserAccountForType3Async().ConfigureAwait(false);
                }
                else if (this.UserContext.LoginResult3.EncryptionVersion == 2)
                {
                    // We're generating a totally new encryption structure based on RSA keys, rather than symetric keys.
                    // The users will have a different passphrase always - and a different SALT if different PCs
                    await this.UpgradeV2ToV3EncryptionAsync().ConfigureAwait(false);
                }
                else if (this.UserContext.LoginResult3.EncryptionVersion != 3)
                {
                    // E.g. version 1 or 4 lands here, and the catch below turns it into a failed
                    // logon.
                    throw new ArgumentOutOfRangeException("EncryptionVersion", this.UserContext.LoginResult3.EncryptionVersion, 
                        string.Format("The encryption version of the user ({0}) is not supported", this.UserContext.LoginResult3.EncryptionVersion));
                }

                // Set the PersonAesKey into the UserContext object
                await this.SetPersonKeyIntoUserContextAsync().ConfigureAwait(false);

                // To set successful on the LoginResult we must have the personKey, so that we can then decrypt the party's private key
                if (!this.UserContext.HasClearPersonAesKey)
                {
                    // Overrides a successful provider logon, because without the clear person key
                    // the party's private key cannot be decrypted later.
                    this.UserContext.LoginResult.Successful = false;
                    this.UserContext.LoginResult.Result = "The application does not have access to the user's encryption keys.";
                    this.UserContext.LoginResult.Comments.Clear();
                    this.UserContext.LoginResult.Comments.Add("Cannot access the keys in the roaming folder cache or via the AD Connector");
                    this.UserContext.LoginResult.Comments.Add(string.Format("Check connectivity to {0}", this.UserContext.ServiceUri));
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a failed result. Earlier comments are replaced by the
                // stack trace, and the exception message becomes Result.
                this.UserContext.LoginResult.Successful = false;
                this.UserContext.LoginResult.Result = ex.Message;
                this.UserContext.LoginResult.Comments.Clear();
                this.UserContext.LoginResult.Comments.Add(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the PersonKey into the user context, using the pass phrase, the .pp file in the
        /// roaming profile or the PersonKeyKey fetched from the AD Connector.
        /// </summary>
        private async Task SetPersonKeyIntoUserContextAsync()
        {
            // Short-circuits when a key is already present, for example one just created by
            // CreatePersonKeyForUserAsync or loaded from the fourth line of the .pp file.
            if (!string.IsNullOrWhiteSpace(this.UserContext.PersonAesKeyBase64))
            {
                log.Debug("Already have PersonKey");
                return;
            }

            // First look for it in the pass phrase
            var haveClearPersonKey = this.TryToDecryptPersonAesKey();

            // Second, read the pass phrase from the roaming profile and try again.
            if (!haveClearPersonKey && this.GetPassPhraseFromRoamingProfile())
            {
                // GetPassPhraseFromRoamingProfile has just overwritten pass phrase, salts and
                // PersonAesKeyBase64 in the context, so this retry uses the file's values.
                log.Debug("Trying to get PersonKey from pp file");
                haveClearPersonKey = this.TryToDecryptPersonAesKey();
            }

            // Thirdly fetch the clear PersonKeyKey via GetUsersPersonKeyBookmarkKeyAsync
            if (!haveClearPersonKey)
            {
                log.Debug("Trying to get PersonKey from ADC");
                // The call's return value is not used. Success is judged afterwards by whether
                // LoginResult3.ClearPersonKeyKey is now non-blank.
                await LogonService.Provider.GetUsersPersonKeyBookmarkKeyAsync().ConfigureAwait(false);

                if (!string.IsNullOrWhiteSpace(this.UserContext.LoginResult3.ClearPersonKeyKey))
                {
                    haveClearPersonKey = this.TryToDecryptPersonAesKey();
                }
            }

            // Finally save the PersonKeyKey to file
            if (haveClearPersonKey)
            {
                log.Debug("PersonKey found, writing to pp file");
                // Persists the values now in the context, including the person key. An IOException
                // propagates and is caught by CompleteType3LogonAsync as a failed logon.
                this.WritePassPhraseToRoamingProfile();
            }
        }

        /// <summary>
        /// Try to decrypt the user's person aes key.
        /// </summary>
        /// <returns>If true, the UserContext.PersonAesKeyBase64 will have been populated appropriately</returns>
        private bool TryToDecryptPersonAesKey()
        {
            try
            {
                // When the context reports it cannot decrypt, this returns false without touching
                // PersonAesKeyBase64.
                if (this.UserContext.CouldDecryptPersonAesKey)
                {
                    string personAesKeyKey;
                    // A clear key-key from the provider takes priority over deriving it from the
                    // pass phrase.
                    if (!string.IsNullOrWhiteSpace(this.UserContext.LoginResult3.ClearPersonKeyKey))
                    {
                        personAesKeyKey = this.UserContext.LoginResult3.ClearPersonKeyKey;
                    }
                    else
                    {
                        // Pass phrase plus salt unwraps EncryptedPersonKeyKey into the key-key.
                        personAesKeyKey = AesHelper.Decrypt(
                            this.UserContext.LoginResult3.EncryptedPersonKeyKey,
                            this.UserContext.PassPhraseText,
                            this.UserContext.PassPhraseSaltByteArray);
                    }
                    // The key-key in turn unwraps EncryptedPersonKey, giving the person AES key.
                    this.UserContext.PersonAesKeyBase64 = AesHelper.DecryptFromBase64(
                        this.UserContext.LoginResult3.EncryptedPersonKey,
                        personAesKeyKey);

                    return true;
                }
                return false;
            }
            catch (System.Security.Cryptography.CryptographicException ex)
            {
                // A wrong pass phrase or key shows up as a CryptographicException and yields
                // false, letting the caller move on to the next source. Other exception types
                // propagate.
                log.Debug(ex.Message);
                return false;
            }
        }

        private async Task UpgradeV2ToV3EncryptionAsync()
        {
            // Set before feasibility is known, so it stays true even when the upgrade turns out to
            // be impossible.
            this.UserContext.EncryptionUpgradeRequired = true;

            // Let's get the AES Salt, PP and PartySalt from the roaming cache
            this.PrepareContextForEncryptionUpgradeFromV2ToV3();
            // Without usable .pp data nothing is created here. The caller still goes on to
            // SetPersonKeyIntoUserContextAsync.
            if (!this.UserContext.EncryptionUpgradePossible)
            {
                return;
            }
            
            // If the .pp file supplied a non-blank fourth line, PersonAesKeyBase64 is already set
            // and this returns success without creating a new key.
            var response = await this.CreatePersonKeyForUserAsync().ConfigureAwait(false);
            if (response.Successful)
            {
                this.WritePassPhraseToRoamingProfile();
            }
        }

        private void PrepareContextForEncryptionUpgradeFromV2ToV3()
        {
            string aesSaltBase64;
            string passPhrase;
            string partySalt;
            string personAes;
            // This overload only reads the file; the context is filled below, and only when the
            // first two lines are present.
            if (this.GetPassPhraseFromRoamingProfile(out aesSaltBase64, out passPhrase, out partySalt, out personAes))
            {
                // Only salt and pass phrase are required; party salt and person key may still be
                // null when the file has fewer lines.
                if (aesSaltBase64 == null || passPhrase == null)
                {
                    string msg = "User has never logged on.  We can't upgrade any existing data. (This condition should never occur!)";
                    log.Debug(msg);
                    this.UserContext.EncryptionUpgradePossible = false;
                    return;
                }

                this.UserContext.PassPhraseSaltBase64 = aesSaltBase64;
                this.UserContext.PassPhraseText = passPhrase;
                this.UserContext.PartySaltBase64 = partySalt;
                this.UserContext.PersonAesKeyBase64 = personAes;
                this.UserContext.EncryptionUpgradePossible = true;
            }
            else
            {
                string msg = "User does not have a .pp file, we can't upgrade";
                log.Debug(msg);
                this.UserContext.EncryptionUpgradePossible = false;
            }
        }

        private async Task ConfigureNewUserAccountForType3Async()
        {
            // Create the AES Salt Key
            var response = await this.InitialiseUserPassPhraseType3Async().ConfigureAwait(true);

            // Create each party account RSA Key
            if (!response.Successful)
            {
                // Replaces LoginResult with one built from the failed response. The caller then
                // still runs SetPersonKeyIntoUserContextAsync.
                this.UserContext.LoginResult = new LoginResult3(response);
                return;
            }

            // The provider receives the whole context, which by now holds the pass-phrase data set
            // up in the previous step.
            response = await LogonService.Provider.InitialiseUserAesSaltAndRsaKeys(this.UserContext).ConfigureAwait(true);

            if (!response.Successful)
            {
                this.UserContext.LoginResult = new LoginResult3(response);
                return;
            }

            // Create the PersonKey for side-side encryption in spreadsheets
            var r = await this.CreatePersonKeyForUserAsync().ConfigureAwait(false);
            // The file is written only after the server accepts the new person key.
            if (r.Successful)
            {
                this.WritePassPhraseToRoamingProfile();
            }
        }

        private async Task<ApiBaseResponse<PartyKeyCreationResultPayload>> CreatePersonKeyForUserAsync()
        {
            // Idempotent: an existing key is kept and reported as success, so no second key is
            // generated.
            if (!string.IsNullOrWhiteSpace(this.UserContext.PersonAesKeyBase64))
            {
                log.Info("Attempted to create person key when there's already one existing");
                return new ApiBaseResponse<PartyKeyCreationResultPayload>(true);
            }

            // Create the random PersonAes
            this.UserContext.PersonAesKeyBase64 = AesHelper.GenerateRandomAes256KeyAndIvBase64();

            // Create the random PersonAesKey - to encrypt the PersonAes and the ClearBookmarkKey
            var clearPersonAesKeyKeyBase64 = AesHelper.GenerateRandomAes256KeyAndIvBase64();

            // The admin public key arrives as base64 of UTF-8 PEM text and is decoded twice before
            // use.
            var rsaProvider = new RsaPemProvider(
                System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(this.UserContext.LoginResult3.AdminPublicKeyPemBase64)),
                null); // This provider has no Private Key - clearly.

            // The same clear key-key is wrapped twice, once with the user's pass phrase and salt
            // and once with the admin RSA public key, so either party can later recover the person
            // key.
            var personKeyCreationContext = new PartyKeyCreationRequestPayload
            {
                EncryptedPersonKey = AesHelper.EncryptToBase64(
                    this.UserContext.PersonAesKeyBase64, // The Cleartext PersonAes
                    clearPersonAesKeyKeyBase64), // The cleartext PersonAesKey

                UserEncryptedBookmarkKey = AesHelper.EncryptToBase64(
                    clearPersonAesKeyKeyBase64, // The cleartext PersonAesKey - the bookmark key
                    this.UserContext.PassPhraseText, // The plaintext password
                    this.UserContext.PassPhraseSaltByteArray), // The user's PassPPhraseSAlt

                // The AdminRSA epublic key of the workspace.
                AdminRsaEncryptedBookmarkKey =
                    rsaProvider.EncryptToBase64(clearPersonAesKeyKeyBase64),

                UserSecureAuthenticationId = this.UserContext.LoginResult3.ActiveUsaId
            };

            // Whatever the server answers, the new PersonAesKeyBase64 stays in the context.
            var response = await LogonService.Provider.InitialiseUserPersonKeyAsync(personKeyCreationContext).ConfigureAwait(true);

            // Some non-fatal errors won't block the ClientApplication
            if (response.ResultStatus > 0)
            {
                // A positive ResultStatus is only logged (first comment only) and does not change
                // the outcome.
                log.Info(string.Format("Non fatal issue in PersonKeyCreation: {0}", response.Comments.FirstOrDefault()));
            }

            // Overwrites the logon outcome with the key-creation response, so a failure here fails
            // the whole logon.
            this.UserContext.LoginResult.Successful = response.Successful;
            this.UserContext.LoginResult.Result = response.Result;

            return response;
        }

        private void CompleteType2Logon()
        {
            // Read the file (between the username and password, save the Salt Key, PassPhrase and PartySalt to the UserContext)
            if (this.GetPassPhraseFromRoamingProfile())
            {
                // The hash comes from the pass phrase and salt just loaded from the .pp file.
                this.UserContext.PassPhraseClientHash = KeyDerivation.DoClientHashingOfPassPhrase(
                    this.UserContext.PassPhraseText,
                    this.UserContext.PassPhraseSaltBase64);
            }
            else
            {
                // A missing file is noted in the comments but does not mark the logon as failed.
                this.UserContext.LoginResult.Comments.Add("Was not able to read .pp file from roaming profile");
                log.Info("Was not able to read .pp file from roaming profile");
            }
        }

        /// <summary>
        /// Logon using username and logon index v2 api
        /// </summary>
        public async Task<DesktopUserContext> LogonAsync(string userName)
        {
            if (LogonService.Provider == null)
            {
                throw new ArgumentNullException("A logon provider needs to be set");
            }

            // Replaces the whole context with the provider's, so the constructor's LoginResult3
            // and any LogonType check do not apply on this path.
            this.UserContext = await LogonService.Provider.Logon(userName).ConfigureAwait(true);

            return this.UserContext;
        }

        public static DesktopUserContext Logon(string userName)
        {
            // Blocks the caller until the provider's task finishes. A faulted task surfaces as
            // AggregateException.
            return LogonService.Provider.Logon(userName).Result;
        }

        #endregion // Main Logon routines

        #region InitialiseUserPassPhrase

        public async Task<ApiBaseResponse> InitialiseUserPassPhraseType3Async()
        {
            if (this.UserContext == null || this.UserContext.LoginResult == null)
            {
                throw new ArgumentNullException("User needs to be logged in");
            }

            // First check that there isn't a private key.  You can't set the pass phrase if the user has a private key set already.
            if (this.UserContext.LoginResult.User.HasPrivateKey)
            {
                // A user who already has a private key gets a failed response.
                // ConfigureNewUserAccountForType3Async turns that into a failed LoginResult.
                return new ApiBaseResponse(false) { Result = "User has private key" };
            }
            
            return await LogonService.Provider.InitialiseUserPassPhraseAsync(this.UserContext).ConfigureAwait(true);
        }

        #endregion // InitialiseUserPassPhrase

        #region RoamingProfile .pp file management

        public void WritePassPhraseToRoamingProfile()
        {
            try
            {
                // string.Format renders null values as empty text, so the file always has four
                // lines even when party salt or person key are unset.
                var lines = string.Format(
                    "{0}\r\n{1}\r\n{2}\r\n{3}", 
                    this.UserContext.PassPhraseSaltBase64, 
                    this.UserContext.PassPhraseText, 
                    this.UserContext.PartySaltBase64, 
                    this.UserContext.PersonAesKeyBase64);

                UserFoldersHelper.WriteTextToRoamingProfileFile(this.PassPhraseFilename, lines);
            }
            catch (System.IO.IOException ex)
            {
                log.Error("Error trying to write pass phrase to file: " + this.PassPhraseFilename, ex);
                // Logged and rethrown, so callers still see the IOException.
                throw;
            }
        }

        public bool GetPassPhraseFromRoamingProfile()
        {
            try
            {
                string passPhraseSalt;
                string passPhrase;
                string partySalt;
                string personAesKey;

                // The context is changed only when the file exists. A missing file leaves it
                // untouched and returns false.
                bool result = this.GetPassPhraseFromRoamingProfile(out passPhraseSalt, out passPhrase, out partySalt, out personAesKey);
                if (result)
                {
                    this.UserContext.PassPhraseText = passPhrase;
                    this.UserContext.PassPhraseSaltBase64 = passPhraseSalt;
                    this.UserContext.PartySaltBase64 = partySalt;

                    // Replaces any key already in the context, even with an empty string when the
                    // file's fourth line is blank.
                    this.UserContext.PersonAesKeyBase64 = personAesKey;
                }

                return result;
            }
            catch (System.IO.IOException ex)
            {
                log.Error("Error trying to set pass phrase in user context", ex);
                throw;
            }
        }

        /// <summary>
        /// Reads pass phrase from roaming profile file
        /// </summary>
        public bool GetPassPhraseFromRoamingProfile(
            out string saltBase64,
            out string passPhrase,
            out string partySalt64,
            out string personAesKey)
        {
            try
            {
                bool fileFound = false;
                bool fileReadOk = false;

                saltBase64 = null;
                passPhrase = null;
                partySalt64 = null;
                personAesKey = null;

                var text = UserFoldersHelper.GetRoamingTextFileContent(
                    this.PassPhraseFilename,
                    out fileFound,
                    out fileReadOk);

                // A missing file gives false with all four outputs null.
                if (!fileFound)
                {
                    return false;
                }

                // Empty entries are kept so line positions stay fixed. E.g. a file written with
                // null party salt and key, "s\r\np\r\n\r\n", splits into ["s","p","",""], giving
                // empty strings rather than nulls for the last two.
                var lines = text.Split(new[] { "\r\n" }, StringSplitOptions.None);

                // Saltkey is always saved on the first line
                if (lines.Any())
                {
                    saltBase64 = lines[0];
                }

                // Username and password are always saved
                if (lines.Count() > 1)
                {
                    passPhrase = lines[1];
                }

                if (lines.Count() > 2)
                {
                    partySalt64 = lines[2];
                }

                if (lines.Count() > 3)
                {
                    personAesKey = lines[3];
                }

                // Always true at this point, since a missing file has already returned false.
                return fileFound;
            }
            catch (System.IO.IOException ex)
            {
                // Logged and rethrown, so the two-method overload and its callers see the same
                // IOException.
                log.Error("Error trying to read pass phrase from file: " + this.PassPhraseFilename, ex);
                throw;
            }
        }

        #endregion // RoamingProfile .pp file management
    }
}
