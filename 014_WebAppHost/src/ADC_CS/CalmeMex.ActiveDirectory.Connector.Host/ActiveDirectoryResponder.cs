/*
 * Authenticates Active Directory users and manages their passwords. LoginUser, ChangePassword,
 * SetPassword and Unlock each open a domain PrincipalContext rooted at the configured container
 * and resolve the user through FindUser. They then act on the UserPrincipal, dispose it, and
 * return an already completed task carrying a result code. LoginUser first screens account state,
 * logon hours and workstations, then checks the password with an LDAP Kerberos bind. The Encrypted
 * variants RSA-decrypt their password arguments with an organisation private key, which the
 * constructor unwraps with AES, and then delegate to the plain methods.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Comet.EitherEnd;
using System.DirectoryServices.AccountManagement;
using CalmeMex.Crypto;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    public sealed class ActiveDirectoryResponder : IActiveDirectoryEndpoint
    {
        /// <summary>
        /// Used both as the LDAP server identifier and as the credential domain in
        /// ValidateCredentials.
        /// </summary>
        private readonly string _domain;

        /// <summary>
        /// Container passed to every PrincipalContext, with a null server name, so user lookups are
        /// scoped beneath it.
        /// </summary>
        private readonly string _principalRootContainer;

        /// <summary>
        /// The private key arrives doubly wrapped. Its base64 text is AES-decrypted with the
        /// base64-decoded security token as key. The result is itself base64, and decodes to the
        /// UTF-8 PEM text. A malformed argument throws here, so no responder is built.
        /// </summary>
        public ActiveDirectoryResponder(string domain, string queryRoot, string securityToken, string encryptedOrganisationPrivateKey, Logging.ILogger logger = null)
        {
            // Field initializers run before this body, so the default logger is replaced only when
            // a logger is supplied.
            if (logger != null) _logger = logger;
            _domain = domain;
            _principalRootContainer = queryRoot;

            var encryptedPrivateKeyBytes = System.Convert.FromBase64String(encryptedOrganisationPrivateKey);
            var securityTokenBytes = System.Convert.FromBase64String(securityToken);
            var pemKeyBase64 = AesHelper.Decrypt(encryptedPrivateKeyBytes, securityTokenBytes);
            var pemKeyBytes = System.Convert.FromBase64String(pemKeyBase64);
            // The PEM provider instance already exists from its field initializer, so assigning
            // the key here is safe in the constructor.
            _organisationPrivateKeyPemProvider.PrivateKeyPEM = System.Text.Encoding.UTF8.GetString(pemKeyBytes);
        }

        private readonly RsaPemProvider _organisationPrivateKeyPemProvider = new RsaPemProvider();

        private readonly Logging.ILogger _logger = new Logging.EnhancedDesktopLogger();

        /// <summary>
        /// Query-by-example search on the email attribute; only an unambiguous match counts.
        /// </summary>
        private static UserPrincipal FindByEmail(PrincipalContext context, String email)
        {
            UserPrincipal result = null;
            var exampleUser = new UserPrincipal(context);
            exampleUser.EmailAddress = email;
            using (exampleUser)
            using (PrincipalSearcher ps = new PrincipalSearcher(exampleUser))
            using (PrincipalSearchResult<Principal> psr = ps.FindAll())
            {
                // The results are counted first because zero or several matches must both yield
                // null rather than an arbitrary user.
                int count = 0;
                foreach (Principal p in psr)
                {
                    count += 1;
                }
                if (count == 1)
                {
                    // Only reached with exactly one match; the cast gives null if that principal
                    // is not a UserPrincipal.
                    result = psr.First() as UserPrincipal;
                }
            }
            return result;
        }

        /// <summary>
        /// Tries three identity forms in a fixed order and returns the first hit, so a query that
        /// is a UPN for one user and a SAM name for another resolves to the UPN owner. Returns null
        /// if none match.
        /// </summary>
        private UserPrincipal FindUser(PrincipalContext context, string query)
        {
            UserPrincipal result = null;

			_logger.Trace($"Finding {query} as a UPN.");
            result = UserPrincipal.FindByIdentity(context, IdentityType.UserPrincipalName, query);

            if (result == null)
            {
                _logger.Trace($"Finding {query} as a SAM account name.");
                result = UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, query);
            }

            if (result == null)
            {
                _logger.Trace($"Finding {query} as an email address.");
                result = FindByEmail(context, query);
            }

            return result;
        }

        /// <summary>
        /// Checks a password by attempting a Kerberos bind to the domain with the given
        /// credentials. A successful bind returns true.
        /// </summary>
        private bool ValidateCredentials(string username, string password, ContextOptions options)
        {
            var result = false;
            var auth = new System.Net.NetworkCredential(username, password, _domain);
            using (var cn = new System.DirectoryServices.Protocols.LdapConnection(
                new System.DirectoryServices.Protocols.LdapDirectoryIdentifier(_domain),
                auth,
                System.DirectoryServices.Protocols.AuthType.Kerberos))
            {
                // Only the Sealing and Signing flags of the options are read; they map onto the
                // LDAP session settings.
                cn.SessionOptions.Sealing = options.HasFlag(ContextOptions.Sealing);
                cn.SessionOptions.Signing = options.HasFlag(ContextOptions.Signing);
                try
                {
                    cn.Bind();
                    result = true;
                }
                catch (System.DirectoryServices.Protocols.LdapException exc)
                {
                    // An LdapException with error code 49 leaves the result false, meaning the
                    // credentials were rejected. Any other code propagates to the caller's outer
                    // catch.
                    if (exc.ErrorCode != 49)
                    {
                        throw;
                    }
                }
            }
            return result;
        }

		/// <summary>
		/// Values 0, 1 and 2 are used as the offset of an eight-hour block within a day's three
		/// bytes.
		/// </summary>
		public enum LogonHoursSlot
		{
			MidnightToMorning,
			MorningToAfternoon,
			AfternoonToMidnight
		}

			/// <summary>
			/// Returns true if the PermittedLogonTimes allows the user to log on at the time 'when'.
			/// </summary>
			/// <param name="user">The user.</param>
			/// <param name="when">The date an time to check.</param>
			/// <returns></returns>
			public static bool WithinPermittedHours(UserPrincipal user, DateTime when)
		{
			// The logon-hours array holds 21 bytes, 3 per day for 7 days. A missing array, or one
			// of another length, is treated as no restriction.
			if (user.PermittedLogonTimes == null || user.PermittedLogonTimes.Length != 21)
			{
				return true;
			}

			// The table is indexed in UTC, so the local time is converted first.
			var time = when.ToUniversalTime();

			// Slot
			LogonHoursSlot slot;
			if (time.Hour < 8)
			{
				slot = LogonHoursSlot.MidnightToMorning;
			}
			else if (time.Hour < 16)
			{
				slot = LogonHoursSlot.MorningToAfternoon;
			}
			else
			{
				slot = LogonHoursSlot.AfternoonToMidnight;
			}

			// Day index times three plus slot. For example, Tuesday 10:30 UTC gives DayOfWeek 2
			// and slot 1, so index 7.
			int index = ((int)time.DayOfWeek * 3) + (int)slot;
			byte bitTime;
			if (slot == LogonHoursSlot.AfternoonToMidnight)
			{
				// Each bit in a byte is one hour within its eight-hour block. For 20:00 the bit is
				// 2^(20-16) = 16.
				bitTime = (byte)(Math.Pow(2, time.Hour - 16));
			}
			else if (slot == LogonHoursSlot.MorningToAfternoon)
			{
				// For the Tuesday 10:30 example, the bit is 2^(10-8) = 4, so byte 7 must have bit
				// value 4 set.
				bitTime = (byte)(Math.Pow(2, time.Hour - 8));
			}
			else
			{
				bitTime = (byte)(Math.Pow(2, time.Hour));
			}

			return (user.PermittedLogonTimes[index] & bitTime) != 0;
		}

        /// <summary>
        /// Checks username/password against Active Directory
        /// </summary>
        /// <param name="username">Domain login name, supplied as NETBIOS, HUMAN, etc</param>
        /// <param name="password">User password</param>
        /// <returns>The login result</returns>
        public System.Threading.Tasks.Task<LoginResult> LoginUser(string username, string password)
        {
            // Every refusal branch below leaves this value unchanged. This includes user not
            // found, disabled, locked, expired, outside hours, wrong workstation and wrong
            // password. So all of them report Error_ResultUnknown.
            LoginResult result = LoginResult.Error_ResultUnknown;
            UserPrincipal adUser = null;
            try
            {
                // Null server name lets the domain context be located from the machine's domain,
                // limited to the configured container.
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, null, _principalRootContainer))
                {
                    adUser = FindUser(context, username);
                    
                    if (adUser != null)
                    {
						_logger.Trace($"User {username} found, checking account state.");
                        // A single timestamp is shared by the expiry and logon-hour checks so both
                        // judge the same instant.
                        DateTime now = DateTime.Now;

                        // Enabled can be null, for example for an unsaved principal; only an
                        // explicit false counts as disabled.
                        if (adUser.Enabled.HasValue && adUser.Enabled == false)
                        {
							_logger.Trace($"User {username}'s account is disabled.");
							// Account is disabled
                        }
                        else if (adUser.IsAccountLockedOut())
                        {
							_logger.Trace($"User {username}'s account is locked out.");
							// Account is locked
                        }
                        else if (adUser.AccountExpirationDate.HasValue && adUser.AccountExpirationDate.Value < now)
                        {
							_logger.Trace($"User {username}'s account has expired.");
							// Account is expired
                        }
                        else if (!WithinPermittedHours(adUser, now))
                        {
							_logger.Trace($"User {username} is restricted to specific hours (not now).");
							// Restricted
                        }
                        else if (adUser.PermittedWorkstations.Any() && !adUser.PermittedWorkstations.Any(x => x.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase )))
                        {
							_logger.Trace($"User {username} is restricted to specific computers (excluding this one).");
							// Restricted
                        }
                        else 
                        {
							_logger.Trace($"User {username}'s account is viable, trying to bind.");
                            // Binds with the found user's UPN rather than the raw query, so
                            // SAM-name and email logins authenticate the same account.
                            if (ValidateCredentials(adUser.UserPrincipalName, password, ContextOptions.Negotiate | ContextOptions.Signing | ContextOptions.Sealing))
                            {
								_logger.Trace($"User {username} bound successfully.");
								// Success!
								result = LoginResult.OK_Authenticated;
                            }
                            else if (adUser.UserCannotChangePassword == false)
                            {
								_logger.Trace($"User {username} did not bind successfully.");
								// Check password change
								try
                                {
                                    adUser.ChangePassword(password, password); // password mismatch is the only way to determine if the user needs to change password
                                    adUser.ExpirePasswordNow(); // restore previously non-expired - this is because of the nature of tricking AD to know if the password has expired
                                    result = LoginResult.OK_MustChangePassword;
									_logger.Trace($"User {username} has to change password.");

								}
								catch (PasswordException exc)
                                {
                                    // must be mistmatch=pwd-has-expired
                                    if (exc.InnerException != null && exc.InnerException.HResult != -2147024810)
                                    {
                                        result = LoginResult.OK_MustChangePassword;
                                        _logger.Trace($"User {username} has to change password.");
                                    }
                                    else
                                    {
                                        _logger.Trace($"User {username} password exception \"{exc.Message}\".");
                                        // password mismatch
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any unexpected failure, including LDAP errors rethrown from ValidateCredentials,
                // is reported as the connector being unavailable.
                _logger.Error(exc, Logging.LoggerMessageCode.GenericEventLogMessage, $"Error trying to log in user {username}.");
                result = LoginResult.Error_AdcNotAvailable;
            }
            // The user is disposed only after the context's using block has closed. This covers
            // both normal and exception paths.
            if (adUser != null)
            {
                adUser.Dispose();
            }

			_logger.Trace($"User {username} login result {result}.");
			// All work above runs synchronously on the caller's thread; the task is already
			// completed.
			return Task.FromResult(result);
        }

        public Task<ChangePasswordResult> ChangePassword(string username, string currentPassword, string newPassword)
        {
            // Stays Error_ResultUnknown when the user may not change their password, or when the
            // change fails for any reason other than the matched policy code.
            ChangePasswordResult result = ChangePasswordResult.Error_ResultUnknown;
            UserPrincipal adUser = null;
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, null, _principalRootContainer))
                {
                    adUser = FindUser(context, username);
                    if (adUser != null)
                    {
					    // An explicit true check, so the change is attempted whenever the flag
					    // reads false.
					    if (adUser.UserCannotChangePassword == true)
					    {
						    _logger.Trace($"User {username} cannot change password.");
					    }
					    else
					    {
						    _logger.Trace($"User {username} found, trying to change.");
                            try
                            {
                                adUser.ChangePassword(currentPassword, newPassword);
                                result = ChangePasswordResult.OK;

								_logger.Trace($"User {username} changed.");
							}
	                        catch (PasswordException exc)
	                        {
		                        // Check response
		                        if (exc.InnerException != null && exc.InnerException.HResult == -2147022651)
		                        {
			                        result = ChangePasswordResult.UnableToComply_PasswordChangeTooSoon; // tight policy
									_logger.Trace($"User {username} did not satisfy password policy.");
								}
							    else
							    {
								    _logger.Trace($"User {username} password change failed.");
							    }
						    }
						    catch (Exception exc)
						    {
							    // Non-password exceptions are swallowed here and never reach the
							    // outer catch. The lockout check only chooses whether to log, and
							    // the result stays unknown.
							    if (adUser.IsAccountLockedOut() && exc.InnerException != null && exc.InnerException.HResult == -2147023545)
							    {
								    _logger.Trace($"User {username}'s account is locked out.");
							    }
						    }
					    }
					}
					else
                    {
                        result = ChangePasswordResult.UnableToComply_UnrecognisedOrUnsupportedCredentialsOrCredentialsNotFound;
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc, Logging.LoggerMessageCode.GenericEventLogMessage, $"Error trying to change password for user {username}.");
                result = ChangePasswordResult.Error_AdcNotAvailable;
            }
            finally
            {
                // The finally block disposes the user even if the outer catch itself fails.
                if (adUser != null)
                {
                    adUser.Dispose();
                }
            }

			_logger.Trace($"User {username} change password result {result}.");
			return Task.FromResult(result);
        }

        public Task<ChangePasswordResult> SetPassword(string username, string newPassword)
        {
            ChangePasswordResult result = ChangePasswordResult.Error_ResultUnknown;
            UserPrincipal adUser = null;
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, null, _principalRootContainer))
                {
                    adUser = FindUser(context, username);
                    if (adUser != null)
                    {
                        // SetPassword does not need the current password. An exception here skips
                        // the unlock and goes to the outer catch, giving Error_AdcNotAvailable.
                        adUser.SetPassword(newPassword);
                        result = ChangePasswordResult.OK;

						_logger.Trace($"User {username} set.");
						// The unlock attempt is best effort; its failures are ignored and the
						// result remains OK.
						try
                        {
                            if (adUser.IsAccountLockedOut())
                            {
                                adUser.UnlockAccount();

		                        _logger.Trace($"User {username} unlocked.");
							}
                        }
                        catch
                        {
                            // nope
                        }
                    }
                    else
                    {
                        result = ChangePasswordResult.UnableToComply_UnrecognisedOrUnsupportedCredentialsOrCredentialsNotFound;
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc, Logging.LoggerMessageCode.GenericEventLogMessage, $"Error trying to set password for user {username}.");
                result = ChangePasswordResult.Error_AdcNotAvailable;
            }
            if (adUser != null)
            {
                adUser.Dispose();
            }

			_logger.Trace($"User {username} set password result {result}.");
			return Task.FromResult(result);
        }

        public System.Threading.Tasks.Task<LoginResult> LoginUserEncrypted(string username, string encryptedPassword)
        {
            try
            {
                // to string
                var passwordAsBytes = _organisationPrivateKeyPemProvider.DecryptFromBase64(encryptedPassword);
                var password = System.Text.Encoding.UTF8.GetString(passwordAsBytes);
                return LoginUser(username, password);
            }
            catch
            {
                return Task.FromResult(LoginResult.Error_ResultUnknown);
            }
        }

        public System.Threading.Tasks.Task<ChangePasswordResult> ChangePasswordEncrypted(string username, string encryptedCurrentPassword, string encryptedNewPassword)
        {
            try
            {
                // to string
                var currentPasswordAsBytes = _organisationPrivateKeyPemProvider.DecryptFromBase64(encryptedCurrentPassword);
                var currentPassword = System.Text.Encoding.UTF8.GetString(currentPasswordAsBytes);
                // to string
                var newPasswordAsBytes = _organisationPrivateKeyPemProvider.DecryptFromBase64(encryptedNewPassword);
                var newPassword = System.Text.Encoding.UTF8.GetString(newPasswordAsBytes);
                // Both passwords must decrypt before the change is attempted; a failure on either
                // skips it.
                return ChangePassword(username, currentPassword, newPassword);
            }
            catch
            {
                return Task.FromResult(ChangePasswordResult.Error_ResultUnknown);
            }
        }

        public System.Threading.Tasks.Task<ChangePasswordResult> SetPasswordEncrypted(string username, string encryptedNewPassword)
        {
            try
            {
                // to string
                var newPasswordAsBytes = _organisationPrivateKeyPemProvider.DecryptFromBase64(encryptedNewPassword);
                var newPassword = System.Text.Encoding.UTF8.GetString(newPasswordAsBytes);
                // Delegates once decrypted; errors from the set itself are mapped inside
                // SetPassword.
                return SetPassword(username, newPassword);
            }
            catch
            {
                return Task.FromResult(ChangePasswordResult.Error_ResultUnknown);
            }
        }

        public Task<ChangePasswordResult> Unlock(string username)
        {
            ChangePasswordResult result = ChangePasswordResult.Error_ResultUnknown;
            UserPrincipal adUser = null;
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, null, _principalRootContainer))
                {
                    adUser = FindUser(context, username);
                    if (adUser != null)
                    {
						if (adUser.IsAccountLockedOut())
                        {
                            adUser.UnlockAccount();

							_logger.Trace($"User {username} unlocked.");
	                    }
						// Reports OK whether or not the account was locked, so calling this on an
						// unlocked account is harmless.
						result = ChangePasswordResult.OK;
                    }
                    else
                    {
                        // Unlike LoginUser, an unknown user here gets a distinct not-found result.
                        result = ChangePasswordResult.UnableToComply_UnrecognisedOrUnsupportedCredentialsOrCredentialsNotFound;
                    }
                }
            }
            catch (Exception exc)
            {
                _logger.Error(exc, Logging.LoggerMessageCode.GenericEventLogMessage, $"Error trying to unlock user {username}.");
                result = ChangePasswordResult.Error_AdcNotAvailable;
            }
            if (adUser != null)
            {
                adUser.Dispose();
            }

			_logger.Trace($"User {username} unlock result {result}.");
			return Task.FromResult(result);
        }
    }
}
