/*
 * Holds the process-wide state shared by all SsoBho instances: configuration, the login session,
 * bookmark lists, per-tab script execution and a SignalR hub connection. Instance builds the
 * single object lazily. Its constructor reads settings from the config file beside the assembly
 * and registers every public method tagged BhoBackgroundHandler as a message handler keyed by
 * method name. An SsoBho passes each message to HandleMessage, which runs the matching handler;
 * handlers read or change shared dictionaries and lists, mostly keyed by the SsoBho's BhoId, and
 * most reply by calling HandleMessage on that SsoBho with their own name and the same uuid. Both
 * automatic login (LogIn) and manual login (AuthenticatePlugin, then PersonKeyReady) end in
 * FinaliseLogin, which loads settings, rules, policies and bookmarks and starts the hub
 * connection; LogOut clears that state again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.Win32;
using CalmeMex.ActiveDirectory;
using CalmeMex.Data;
using CalmeMex.IE.SsoBho.ExternalScripts;
using CalmeMex.IE.SsoBho.WebAppInteraction;
using CalmeMex.IE.SsoBho.WebAppInteraction.DataSetInstanceTemplate;
using CalmeMex.IE.SsoBho.WebAppInteraction.PasswordPolicy;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.Audit;
using CalmeMex.Model.Common.V3Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LoginResult = CalmeMex.Model.Common.V3Api.LoginResult3;

namespace CalmeMex.IE.SsoBho
{
	public class BhoBackground : IDisposable
	{
		#region Fields
		/// <summary>
		/// Marked volatile so the double-checked lock in Instance cannot hand another thread a
		/// reference before construction has finished.
		/// </summary>
		private static volatile BhoBackground _instance;
		private HubConnection _connection;
		/// <summary>
		/// One events object is shared by the hub proxy set in FinaliseLogin and by AllBookmarks,
		/// and its LoggedOut event is wired to LogOut in the constructor.
		/// </summary>
		private readonly HubProxyUpdateEvents _updateEvents = new HubProxyUpdateEvents();
		private readonly ApiClient _apiClient;
		private readonly ApiClient2 _apiClient2;
		private static readonly object _lockObject = new object();
		/// <summary>
		/// Gate for LogIn: it is cleared when an automatic attempt starts, and within this class
		/// only LogOut sets it back to true.
		/// </summary>
		private bool _canLogIn = true;
		private ProtectedModeLogger _logger;
		#endregion

		#region Constructor(s)
		private BhoBackground()
		{
			// Settings come from the config file of the executing assembly rather than the host
			// process, so they must sit beside this assembly. A missing key makes the indexer
			// return null, and reading .Value then throws, so LogLevel, LogFileName, WebAppUrl,
			// VaultUrl and MustLogInFirst must all be present.
			Configuration config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);

			LogLevel logLevel;
			// A value that does not parse as a LogLevel name or number falls back to Info.
			if (!Enum.TryParse(config.AppSettings.Settings["LogLevel"].Value, out logLevel))
			{
				logLevel = LogLevel.Info;
			}

			ProtectedModeLogger.LogLevel = logLevel;
			ProtectedModeLogger.LogFile = config.AppSettings.Settings["LogFileName"].Value;

			NetSectionGroup netSection = config.GetSectionGroup("system.net") as NetSectionGroup;
			if (netSection != null)
			{
				DefaultProxySection section = netSection.Sections["defaultProxy"] as DefaultProxySection;
				// Only when the defaultProxy section is enabled and asks for default credentials
				// are the current user's credentials attached to the process-wide default proxy,
				// which affects every WebRequest made later in the process.
				if (section != null && section.Enabled && section.UseDefaultCredentials)
				{
					WebRequest.DefaultWebProxy.Credentials = CredentialCache.DefaultCredentials;
				}
			}

			ShouldLogIn = true;

			WebAppUrl = config.AppSettings.Settings["WebAppUrl"].Value;
			VaultUrl = config.AppSettings.Settings["VaultUrl"].Value;
			// Starts equal to WebAppUrl; FinaliseLogin may later switch it to a whitelabel domain,
			// while the hub connection keeps using WebAppUrl.
			WhitelabelWebAppUrl = WebAppUrl;

			bool mustLogInFirst;
			// A missing or unparsable value leaves the flag false.
			if (!bool.TryParse(config.AppSettings.Settings["MustLogInFirst"].Value, out mustLogInFirst))
			{
				mustLogInFirst = false;
			}

			MustLogInFirst = mustLogInFirst;

			// Throws if WebAppUrl is not an absolute URI; the exception leaves Instance unset, so
			// the next access tries construction again.
			Uri webAppUri = new Uri(WebAppUrl, UriKind.Absolute);
			_apiClient = new ApiClient(webAppUri);
			_apiClient2 = new ApiClient2(webAppUri, false);

			PasswordPolicyCollection = new PasswordPolicyCollectionModel(this, _apiClient2);

			BookmarksToRegisterForExecution = new Dictionary<string, BookmarkDataModel>();

			BookmarkUpdateStash = new Dictionary<string, BookmarkDataModel>();

			Handlers = new Dictionary<string, Action<SsoBho, string, string>>();

			AllBookmarks = new AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel>(_apiClient2, new EncryptionMethods(), _updateEvents, new ProtectedModeLogger(typeof(AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel>)));

			// Taken once here from AllBookmarks; the handlers below search this sequence for
			// bookmarks by DataSetInstanceId, URL authority and username.
			Bookmarks = AllBookmarks.WebBookmarks();

			SiteExceptions = new ContentScriptSiteExceptionDictionary(_apiClient, this);
			BrowserHelperObjects = new List<WeakReference<SsoBho>>();
			BookmarksToExecute = new Dictionary<string, BookmarkDataModel>();
			BookmarksToValidate = new List<BookmarkDataModel>();
			ExecutingScripts = new Dictionary<string, DomainScriptModel>();
			ValidatedBookmarks = new List<BookmarkDataModel>();

			DomainAccountListingRules = new DomainAccountListingRulesList(_apiClient2);

			Settings = new PluginSettings(_apiClient2);

			ExternalScriptStore = new ExternalScriptsManager();

			IsCredentialsLogin = false;

			// Scans the public methods of every type in this assembly for
			// BhoBackgroundHandlerAttribute and keys them by method name, so the message name an
			// SsoBho sends must equal the method name. Two tagged methods with the same name make
			// ToDictionary throw, which fails construction.
			foreach (KeyValuePair<string, MethodInfo> item in Assembly.GetExecutingAssembly().GetTypes().SelectMany(t => t.GetMethods()).Where(m => m.GetCustomAttributes().OfType<BhoBackgroundHandlerAttribute>().Any()).ToDictionary(o => o.Name))
			{
				Handlers.Add(item.Key,
							 (a, b, c) =>
							 {
								 // The method is invoked with this instance as its target, so a
								 // tagged instance method must belong to this class; its
								 // parameters must be (SsoBho, string, string) in that order.
								 item.Value.Invoke(this, new object[] { a, b, c });
							 });
			}

			// A logout pushed through the hub events clears local state in the same way as a
			// Logout message.
			_updateEvents.LoggedOut += (s, e) => LogOut();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Double-checked locking: the outer check avoids the lock once the object exists, and the
		/// inner check stops two threads that both saw null from each building one.
		/// </summary>
		public static BhoBackground Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (_lockObject)
					{
						if (_instance == null)
						{
							_instance = new BhoBackground();
						}
					}
				}

				return _instance;
			}
		}

		/// <summary>
		/// Script runs in progress, keyed by the BhoId of the SsoBho running each one; a tab can
		/// hold at most one.
		/// </summary>
		public Dictionary<string, DomainScriptModel> ExecutingScripts
		{
			get;
			set;
		}

		/// <summary>
		/// This and the next two properties describe at most one pending move of a running script
		/// to another tab; TransferScriptExecutionToUrl fills them and
		/// CheckForScriptExecutionToTransfer completes the move and clears them.
		/// </summary>
		public DomainScriptModel ScriptExecutionToTransfer
		{
			get;
			set;
		}

		public string UrlToTransferScriptExecutionTo
		{
			get;
			set;
		}

		public string ScriptExecutionTabUUID
		{
			get;
			set;
		}

		public bool LoggedIn
		{
			get;
			private set;
		}

		public Dictionary<string, Action<SsoBho, string, string>> Handlers
		{
			get;
			private set;
		}

		public AllBookmarksList<DesktopBookmarkModel, BookmarkDataModel> AllBookmarks
		{
			get;
			private set;
		}

		public IEnumerable<BookmarkDataModel> Bookmarks
		{
			get;
			private set;
		}

		public ContentScriptSiteExceptionDictionary SiteExceptions
		{
			get;
			private set;
		}

		public PasswordPolicyCollectionModel PasswordPolicyCollection
		{
			get;
			private set;
		}

		public List<WeakReference<SsoBho>> BrowserHelperObjects
		{
			get;
			private set;
		}

		/// <summary>
		/// Bookmarks waiting to be run, keyed by BhoId; GetUrlBookmarks reports the entry for the
		/// asking tab, and it is removed when a script starts or the tab reports
		/// BookmarkAuthenticated.
		/// </summary>
		public Dictionary<string, BookmarkDataModel> BookmarksToExecute
		{
			get;
			private set;
		}

		/// <summary>
		/// At most one stashed edit per BhoId, written by StashBookmarkUpdate and consumed by
		/// CommitBookmarkUpdate.
		/// </summary>
		public Dictionary<string, BookmarkDataModel> BookmarkUpdateStash
		{
			get;
			private set;
		}

		/// <summary>
		/// Captured credentials waiting for the user to confirm them; ValidateCapturedCredentials
		/// removes entries by DataSetInstanceId and RemoveCapturedCredentials drops a cancelled
		/// one.
		/// </summary>
		public List<BookmarkDataModel> BookmarksToValidate
		{
			get;
			private set;
		}

		public List<BookmarkDataModel> ValidatedBookmarks
		{
			get;
			private set;
		}

		public DomainAccountListingRulesList DomainAccountListingRules
		{
			get;
			private set;
		}

		public PluginSettings Settings
		{
			get;
			private set;
		}

		public ExternalScriptsManager ExternalScriptStore
		{
			get;
			private set;
		}

		/// <summary>
		/// Keyed by URL authority (host, plus port when it is not the default), so one bookmark is
		/// queued per site; AuthenticateBookmark replaces any earlier entry for the same authority.
		/// </summary>
		public Dictionary<string, BookmarkDataModel> BookmarksToRegisterForExecution
		{
			get;
			private set;
		}

		public string VaultUrl
		{
			get;
			private set;
		}

		public string WebAppUrl
		{
			get;
			private set;
		}

	    public string WhitelabelWebAppUrl { get; set; }

	    /// <summary>
	    /// Set by AuthenticatePlugin from the authentication URL and read once by FinaliseLogin,
	    /// which builds WhitelabelWebAppUrl from it and then sets it back to null.
	    /// </summary>
	    public string VaultAuthenticationDomain
	    {
	        get;
	        set;
	    }

        /// <summary>
        /// Replaced as a whole by each login path; AuthenticatePlugin first puts in a partial
        /// result holding only the session identifiers.
        /// </summary>
        public LoginResult LoginResult
		{
			get;
			private set;
		}

		public bool IsCredentialsLogin
		{
			get;
			private set;
		}

		public bool AttemptingToLogIn
		{
			get;
			set;
		}

		public bool ShouldLogIn
		{
			get;
			set;
		}

		public bool MustLogInFirst
		{
			get;
			private set;
		}

		/// <summary>
		/// Created on first use; GetCurrentMethod().DeclaringType here is this class, so the logger
		/// is named after its full type name.
		/// </summary>
		private ProtectedModeLogger Logger
		{
			get
			{
				if (_logger == null)
				{
					_logger = ProtectedModeLogger.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.FullName);
				}

				return _logger;
			}
		}
		#endregion

		/// <summary>
		/// Returns null when the tab has no bookmark queued, and that null is sent as-is in the
		/// GetUrlBookmarks response.
		/// </summary>
		private BookmarkDataModel GetBookmarkToExecuteForTab(string ssoBhoId)
		{
			BookmarkDataModel bookmark;
			if (BookmarksToExecute.TryGetValue(ssoBhoId, out bookmark))
			{
				return bookmark;
			}

			return null;
		}

		/// <summary>
		/// Compares the authorities. Returns true if they are the same
		/// </summary>
		/// <param name="wanted"></param>
		/// <param name="compare"></param>
		/// <returns></returns>
		public static bool CompareAuthority(Uri wanted, string compare)
		{
			// Authority includes a non-default port, so an authority with a port differs from the
			// bare host; a compare string that is not an absolute URI never matches.
			Uri compareTo;
			if (Uri.TryCreate(compare, UriKind.Absolute, out compareTo))
			{
				return wanted.Authority == compareTo.Authority;
			}

			return false;
		}

		/// <summary>
		/// Try to guess the likely title of a bookmark for a URL.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		public static string DeriveBookmarkTitle(Uri location)
		{
			string title = null;
			// The case is chosen by the number of dots in the authority; a port is part of the
			// authority but adds no dot.
			var dots = location.Authority.Count(x => x == '.');

			switch (dots)
			{
				// One dot: the first label is used, so "aa.bb" gives "Aa".
				case 1:
					{
						title = location.Authority.Split('.')[0];
						break;
					}
				// Two dots: the middle label is used, so "aa.bb.cc" gives "Bb".
				case 2:
					{
						title = location.Authority.Split('.')[1];
						break;
					}
				case 3:
				case 4:
					{
						var name2 = location.Authority.Split('.')[1];
						var name1 = location.Authority.Split('.')[0];
						if (name1 != "www")
						{
							name1 = char.ToUpperInvariant(name1[0]) + name1.Substring(1);
							title = name2 + " " + name1;
						}
						else
						{
							title = name2;
						}

						break;
					}
				// No dots or more than four: the whole authority is used, so a single-label host
				// such as "aa" gives "Aa".
				default:
					{
						title = location.Authority;

						break;
					}
			}

			// Capitalises the first character of whichever title was chosen; an empty title would
			// throw here.
			return char.ToUpperInvariant(title[0]) + title.Substring(1);
		}

		/// <summary>
		/// Dispatch point for all handlers found by the constructor; an unknown name is only logged
		/// and the SsoBho gets no reply.
		/// </summary>
		public void HandleMessage(SsoBho bho, string name, string data, string uuid)
		{
			Action<SsoBho, string, string> handler;

			if (Handlers.TryGetValue(name, out handler))
			{
				handler.Invoke(bho, data, uuid);
			}
			else
			{
				Logger.Error(string.Format("Unable to handle unknown message \"{0}\" for BHO {1}.", name, bho.BhoId));
			}
		}

		/// <summary>
		/// Sends the message to every SsoBho that is still alive; references whose target has been
		/// collected are skipped but stay in the list.
		/// </summary>
		private void NotifyAll(string name, string data)
		{
			Logger.Debug(string.Format("Notifying all BHOs of \"{0}\".", name));

			SsoBho ssoBho;

			foreach (WeakReference<SsoBho> reference in BrowserHelperObjects)
			{
				if (reference.TryGetTarget(out ssoBho))
				{
					ssoBho.HandleMessage(name, data, null);
				}
			}
		}

		#region Methods
		#region Login / Authentication
		/// <summary>
		/// Second step of a manual login: it needs LoginResult to already hold the session
		/// identifiers from AuthenticatePlugin and the key set by PersonKeyReady.
		/// </summary>
		public async Task LogInViaVaultSession()
		{
			Logger.Info("Attempting to initialise from a manual login.");

			// Ask the server for authentication information.
			RequestMessageBaseParametersV3 request = new RequestMessageBaseParametersV3
			{
				SessionIdentifier = LoginResult.SessionIdentifier,
				SystemUserIdentifier = LoginResult.SystemUserIdentifier,
				UseHMAC = true
			};

            // The key is saved first because the payload from the server replaces LoginResult as a
            // whole, and it is written back onto the new result before FinaliseLogin, which needs
            // it.
            string clearPersonKeyKey = this.LoginResult.ClearPersonKeyKey;

			// A null response returns without changing any login state.
			ApiBaseResponse<LoginResult> response = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<LoginResult>>("api/v3/account/GetLoginResultFromSession", request);

			if (response == null)
			{
				Logger.Error("No response to work with when attempting to initialise from a manual login.");

				return;
			}

			if (response.Successful)
			{
                // Marks the session as a manual, credentials-based login; LogOut sets this back to
                // false.
                IsCredentialsLogin = true;
                LoginResult = response.Payload;
                LoginResult.ClearPersonKeyKey = clearPersonKeyKey;
				bool success = await FinaliseLogin().ConfigureAwait(false);

                if (success)
                {
                    this.Logger.Info("Manual login succeeded.");
                }
                else
                {
                    this.Logger.Info("Manual login failed.");
                }
			}
			else
			{
				Logger.Info("Unable to initialise from a manual login.");

				if (response.Comments != null)
				{
					foreach (string comment in response.Comments)
					{
						Logger.Info(comment);
					}
				}
			}
		}

		/// <summary>
		/// Throws if no login has filled LoginResult; true when any account service id equals the
		/// Individual value.
		/// </summary>
		public bool IsIndividualUser()
		{
			return LoginResult.AccountServices.Any(x => x == (int)AccountServiceEnum.Individual);
		}

		/// <summary>
		/// Returns false at once while an attempt is running or after one has started without a
		/// LogOut since, because _canLogIn is cleared before the first await and set back only by
		/// LogOut.
		/// </summary>
		public async Task<bool> LogIn()
		{
			Logger.Trace("Attempting to log in automatically.");

			bool result = false;

			if (!_canLogIn)
			{
				return result;
			}

			_canLogIn = false;

			// Site exceptions are loaded before authenticating so they are ready when tabs start
			// asking for them.
			await SiteExceptions.Initialise().ConfigureAwait(false);
			Tuple<LoginResult, Uri> response = await new Authentication(_apiClient2, new ProtectedModeLogger(typeof(Authentication))).LogInViaSamlSso();

		    LoginResult = response.Item1;

			// A null LoginResult from the SSO attempt means failure, and FinaliseLogin is then
			// skipped; on success the true flag lets FinaliseLogin adopt the server's whitelabel
			// domain.
			result = LoginResult != null;

			if (result)
			{
			    result = await FinaliseLogin(true).ConfigureAwait(false);
			}
            else
            {
                Logger.Trace("Unable to log in automatically.");
            }

		    return result;
		}

		/// <summary>
		/// Completes either login path and returns LoggedIn; the order matters because account
		/// settings, listing rules and party settings must be loaded before the hub connection
		/// starts and before bookmarks are decrypted with the clear person key key.
		/// </summary>
		public async Task<bool> FinaliseLogin(bool finalisedViaSSO = false)
		{
			// When the server delays authentication until a person key exists, nothing is set up
			// and the current LoggedIn value is returned; a manual login completes it later.
			if (LoginResult.DelayAuthenticationToPersonKeyCreated)
			{
				Logger.Info("A person key has not been created yet, so will rely on a manual login.");

				return LoggedIn;
			}


			if (LoginResult.ClearPersonKeyKey != null)
			{
				Logger.Trace("Attempting to finalise a login.");

				// Set before the remaining awaits, so LoggedIn is already true if one of the later
				// steps throws.
				LoggedIn = true;

				string whiteLabelDomain = await Settings.RequestAccountSettings(LoginResult).ConfigureAwait(false);
                // Precedence: a domain taken from a manual authentication URL wins and is used
                // only once; otherwise the account's whitelabel domain is adopted, but only when
                // finishing an SSO login.
                if (!string.IsNullOrWhiteSpace(VaultAuthenticationDomain))
                {
                    WhitelabelWebAppUrl = "https://" + VaultAuthenticationDomain;
                    VaultAuthenticationDomain = null;
                }
                else if (string.IsNullOrWhiteSpace(whiteLabelDomain))
                {
                    Logger.Debug($"No whitelabel domain to adopt, so still using {WebAppUrl}.");
                }
                else
                {
                    if (finalisedViaSSO)
                    {
                        WhitelabelWebAppUrl = "https://" + whiteLabelDomain;
                        Logger.Debug($"Whitelabel domain adopted, now using {WhitelabelWebAppUrl}.");
                    }
                }

				await DomainAccountListingRules.Initialise(LoginResult).ConfigureAwait(false);
				// Party settings are requested with the listing rules just loaded, so the rules
				// must be initialised first.
				await Settings.RequestPartySettings(LoginResult, DomainAccountListingRules).ConfigureAwait(false);

			    try
			    {
			        // Opening the web app in a new tab happens only after SSO and only when the
			        // party setting is on; the catch also covers an empty BrowserHelperObjects
			        // list, where First throws.
			        if (Settings.Settings.OpenVaultOnStartup == (int) PartySettingByteValue.True && finalisedViaSSO)
			        {
			            SsoBho tab;
			            if (BrowserHelperObjects.First().TryGetTarget(out tab))
			            {
			                tab.OpenInNewTab(Instance.WhitelabelWebAppUrl + "/Login");
			            }
			        }
			    }
			    catch
			    {
                    Logger.Debug("Unable to open a new tab.");
                }

			    // Policies must be loaded before GetUrlBookmarks and ValidateCapturedCredentials
			    // look them up by URL.
			    await PasswordPolicyCollection.RequestData(LoginResult).ConfigureAwait(false);

				Dictionary<string, string> loginParameters = new Dictionary<string, string>();

				// An empty or null user name falls back to the user's email, and that value
				// becomes LoginResult.UserName for later use too.
				if (string.IsNullOrEmpty(LoginResult.UserName))
				{
					LoginResult.UserName = LoginResult.User.Email;
				}

				// Sent to the hub as a connection query parameter, URL-encoded so characters such
				// as '@' or '+' survive the query string.
				loginParameters.Add("username", WebUtility.UrlEncode(LoginResult.UserName));

				_connection = new HubConnection(string.Format("{0}/signalr", WebAppUrl), loginParameters);
				// The hub proxy is created and handed to the events object before Start, because a
				// SignalR client only subscribes to hubs whose proxies exist when the connection
				// starts.
				_updateEvents.SetProxy(_connection.CreateHubProxy("MessagingHub"));

				await _connection.Start().ConfigureAwait(false);

				// The organisation key string is base64-decoded and read as UTF-8 text before it
				// goes into the identification bundle.
				string rsaKeyPrivateKeyPassword = Encoding.UTF8.GetString(Convert.FromBase64String(LoginResult.OrganisationPublicRsaKey));

				bool bookmarksReady = false;

				// A failure while fetching or decrypting bookmarks is logged and treated as not
				// ready; LoggedIn stays true either way.
				try
				{
					bookmarksReady = await AllBookmarks.Initialise(new IdentificationBundle(LoginResult.User.AccountId, Convert.FromBase64String(LoginResult.User.EncryptedPrivateKey), LoginResult.EncryptionVersion, LoginResult.OrganisationPartyId, rsaKeyPrivateKeyPassword, LoginResult.User.PartyId, LoginResult.UserName, LoginResult.SessionIdentifier, LoginResult.SystemUserIdentifier), Convert.FromBase64String(LoginResult.ClearPersonKeyKey));
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "Error in fetching bookmarks/apps.");
				}

				if (bookmarksReady)
				{
					int count = Bookmarks.Count();

					// The {1} slot pluralises both words: a count of 1 logs "Fetched 1
					// bookmark/app.", a count of 3 logs "Fetched 3 bookmarks/apps.".
					Logger.Trace(string.Format("Fetched {0} bookmark{1}/app{1}.", count, (count == 1) ? string.Empty : "s"));
				}
				else
				{
					Logger.Info("Failed to fetch bookmarks/apps.");
				}
			}
			else
			{
				Logger.Info("No valid login to finalise - the clear person key key is null.");

				// Without the key the bookmarks cannot be decrypted, so any earlier logged-in
				// state is cleared and false is returned.
				LogOut();
			}

			return LoggedIn;
		}

		public void LogOut()
		{
			// Does nothing when not logged in, so calling it twice is harmless. ExecutingScripts,
			// BookmarkUpdateStash and BookmarksToRegisterForExecution are left as they are.
			if (LoggedIn)
			{
				Logger.Info("Logging out.");

				if (_connection != null)
				{
					_connection.Stop();
				}

				AllBookmarks.Clear();

				BookmarksToExecute.Clear();

				BookmarksToValidate.Clear();

				ValidatedBookmarks.Clear();

				DomainAccountListingRules.DomainAccountListingRules.Clear();

				LoggedIn = false;

				IsCredentialsLogin = false;

				// Re-opens the gate so that LogIn may run again.
				_canLogIn = true;
			}
		}
		#endregion

		/// <summary>
		/// Checks all BookmarkHelperObjects for a script to transfer.
		/// </summary>
		/// <param name="ssoBho">The asking BHO</param>
		public void CheckForScriptExecutionToTransfer(SsoBho ssoBho)
		{
			// Called from RequestSiteException, so a pending transfer is completed when the new
			// tab first asks for its site exception.
			if (ScriptExecutionToTransfer != null)
			{
				Logger.Debug("Checking for a tab to transfer script execution to.");

				// The tab's URL must equal the recorded target URL exactly as a string; any
				// difference leaves the transfer pending.
				if (UrlToTransferScriptExecutionTo == ssoBho.GetUrl())
				{
					Logger.Debug(string.Format("Found tab (BHO {0}) to transfer script execution to.", ssoBho.BhoId));

					// The running script moves from the tab that asked for the transfer to this
					// tab; Add throws if this tab already has a running script.
					ExecutingScripts.Remove(ScriptExecutionTabUUID);
					ExecutingScripts.Add(ssoBho.BhoId, ScriptExecutionToTransfer);
					ScriptExecutionToTransfer = null;
					ScriptExecutionTabUUID = null;
					UrlToTransferScriptExecutionTo = null;
				}
			}
			else
			{
				Logger.Debug("Checking for a tab to transfer script execution to, no script execution to transfer.");
			}
		}
		#endregion

		/// <summary>
		/// Only the hub connection is released; the shared collections stay in memory.
		/// </summary>
		public void Dispose()
		{
			_connection?.Dispose();
		}

		#region Handlers
		[BhoBackgroundHandler]
		public void RequestExternalScripts(SsoBho bho, string data, string uuid)
		{
			// Replies with the whole external script store serialised as JSON.
			bho.HandleMessage("RequestExternalScripts", JsonConvert.SerializeObject(ExternalScriptStore), uuid);
		}

		[BhoBackgroundHandler]
		public void AuthenticatePlugin(SsoBho bho, string data, string uuid)
		{
			// First step of a manual login, ignored while already logged in. It builds a partial
			// LoginResult with only the session identifiers, fetches the AES key from the secure
			// cache by UUID, and sends the completed data back to the tab.
			if (!LoggedIn)
			{
				Logger.Trace("Attempting to get authentication data for a manual login.");

				VaultAuthenticationDataModel authData = JsonConvert.DeserializeObject<VaultAuthenticationDataModel>(data);

                this.LoginResult = new LoginResult()
                {
                    SessionIdentifier = authData.SessionIdentifier,
                    SystemUserIdentifier = authData.SystemUserIdentifier,
                };

				// Blocks this thread until the request finishes; a null result ends the handler
				// with no reply to the tab.
				authData.JsonAesKey = _apiClient.GetAsync<string>("api/Dictionary/" + authData.SecureCacheUuid).Result;

				if (authData.JsonAesKey == null)
				{
					Logger.Error(string.Format("No response to work with when attempting to get authentication data. Status code {0}.", _apiClient.ResponseStatusCode));

					return;
				}

			    // Throws if AuthenticationUrl is not an absolute URI; its authority becomes the
			    // whitelabel domain in FinaliseLogin.
			    var authenticationUri = new Uri(authData.AuthenticationUrl);

                this.VaultAuthenticationDomain = authenticationUri.Authority;

                bho.HandleMessage("AuthenticatePlugin", JsonConvert.SerializeObject(authData), uuid);
			}
		}

		[BhoBackgroundHandler]
		public void PersonKeyReady(SsoBho bho, string data, string uuid)
		{
			LoginResult.ClearPersonKeyKey = data;

			LogInViaVaultSession().Wait();
		}

		[BhoBackgroundHandler]
		public void RequestSessionData(SsoBho bho, string data, string uuid)
		{
			// A tab that is not logged in gets no reply at all, not an empty payload.
			if (LoggedIn)
			{
				VaultSessionData sessionData = new VaultSessionData()
				{
					SessionIdentifier = LoginResult.SessionIdentifier,
					SystemUserIdentifier = LoginResult.SystemUserIdentifier,
					PersonKeyEncryptionKey = LoginResult.ClearPersonKeyKey,
					VaultUrl = VaultUrl
				};

				bho.HandleMessage("RequestSessionData", JsonConvert.SerializeObject(sessionData), uuid);
			}
		}

		[BhoBackgroundHandler]
		public void Logout(SsoBho bho, string data, string uuid)
		{
			LogOut();
		}

		[BhoBackgroundHandler]
		public void RequestContentSettings(SsoBho bho, string data, string uuid)
		{
			bho.HandleMessage("RequestContentSettings", JsonConvert.SerializeObject(Settings.Settings), uuid);
		}

		[BhoBackgroundHandler]
		public void IsLoggedIn(SsoBho bho, string data, string uuid)
		{
			bho.HandleMessage("IsLoggedIn", JsonConvert.SerializeObject(LoggedIn), uuid);
		}

		/// <summary>
		/// A rule of type 102 wins over one of type 100; each matches on either the authority or
		/// the bare host, so a rule stored with a port matches only that port. An unparsable tab
		/// URL, or no matching rule, replies with JSON "null".
		/// </summary>
		[BhoBackgroundHandler]
		public void RequestDomainListingRule(SsoBho bho, string data, string uuid)
		{
			Uri url;
			DomainAccountListingRuleModel domainRule = null;

			if (Uri.TryCreate(bho.GetUrl(), UriKind.Absolute, out url))
			{
				// Check whether there's a whitelist rule for the URL.
				domainRule = DomainAccountListingRules.DomainAccountListingRules.FirstOrDefault(x => x.DomainRuleTypeId == 102 && (x.DomainName == url.Authority || x.DomainName == url.Host));

				if (domainRule == null)
				{
					// No whitelist rule so check for a blacklist rule.
					domainRule = DomainAccountListingRules.DomainAccountListingRules.FirstOrDefault(x => x.DomainRuleTypeId == 100 && (x.DomainName == url.Authority || x.DomainName == url.Host));
				}
			}

			bho.HandleMessage("RequestDomainListingRule", JsonConvert.SerializeObject(domainRule), uuid);
		}

		/// <summary>
		/// Adds a website to an account rule list, writes back to the core system for persistence.
		/// </summary>
		/// <param name="bho"></param>
		/// <param name="data"></param>
		/// <param name="uuid"></param>
		[BhoBackgroundHandler]
		public void ExcludeWebsiteForParty(SsoBho bho, string data, string uuid)
		{
			// The returned task is not awaited, so this handler returns before the website is
			// added to the list.
			DomainAccountListingRules.AddWebsiteToPartyExclusionList(data).ConfigureAwait(false);
		}

        [BhoBackgroundHandler]
        public void CreateExecutionAudit(SsoBho bho, string data, string uuid)
        {
            // Only the bookmark's title and DataSetInstanceId are used from the posted data;
            // account and user ids come from the current login.
            BookmarkDataModel bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
            var auditRequest = new CreateAuditRequestParameters
            {
                EntryModel = new AuditEntryModel
                {
                    AccountId = LoginResult.User.AccountId,
                    SystemUserId = LoginResult.User.SystemUserId,
                    AuditEntryTypeId = (int)AuditEntryTypeIdentifier.RunWebFormController,
                    TargetLabel = $"Web Application {bookmark.Title}",
                    TargetRootTable = nameof(Core.DataSetInstance),
                    TargetRootId = bookmark.DataSetInstanceId,
                    When = DateTime.UtcNow,
                    OutcomeLabel = nameof(Outcome.Success),
                    OutcomeSuccess = true
                }
            };

            // Copies the session details from the login into the request before it is posted.
            auditRequest.SetApiCallParameters(LoginResult);

            // The post is not awaited, so the tab receives no reply from this handler.
            _apiClient2.PostAsync<CreateAuditRequestParameters, ApiBaseResponse>("/api/v2/UserAudit/CreateAudit", auditRequest).ConfigureAwait(false);
        }

        [BhoBackgroundHandler]
		public void RequestBookmarkScript(SsoBho bho, string data, string uuid)
		{
			DomainScriptModel scriptCollection;
			ScriptModel script = null;

			// Replies with the raw content of the tab's current script, not JSON; a tab with no
			// running script, or a script with no current step, gets no reply.
			if (ExecutingScripts.TryGetValue(bho.BhoId, out scriptCollection))
			{
				script = scriptCollection.CurrentScript();
			}

			if (script != null)
			{
				bho.HandleMessage("RequestBookmarkScript", script.Content, uuid);
			}
		}

		[BhoBackgroundHandler]
		public void IncrementBookmarkScriptCurrentStep(SsoBho bho, string data, string uuid)
		{
		}

		/// <summary>
		/// Returns all bookmarks that are available to the requested URL (based on top level domain / sub domain)
		/// and matches that to any that have been captured (not yet validated by the user) for this URL.
		/// </summary>
		/// <param name="bho">The tab that requested the data</param>
		/// <param name="data">The URL of the page the tab is on</param>
		/// <param name="uuid">An unique identifier for this particular request, for response chaining specificity</param>
		[BhoBackgroundHandler]
		public void GetUrlBookmarks(SsoBho bho, string data, string uuid)
		{
			// Bookmarks are matched against the tab's own URL, widened with the domains that site
			// exceptions join to it; the URL in data is used only to check whether a running
			// script may continue on it.
			string url = bho.GetUrl();
			List<string> domainJoins = SiteExceptions.GetSiteJoinedDomains(url);

			domainJoins.Add(url);

			var originalBookmarks = Bookmarks.GetBookmarksForDomains(domainJoins);

			// Policies are attached to the bookmark objects themselves, so the lookup is repeated
			// on every request.
			foreach (var bookmark in originalBookmarks)
			{
				// Sets / updates the policy.
				// Might update for every GetUrlBookmarksResponseModel but that's fine.
				bookmark.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(bookmark.URL);
			}

			// Pending validations are filtered to those captured in this same tab.
			GetUrlBookmarksResponseModel response = new GetUrlBookmarksResponseModel()
			{
				BookmarksToValidate = BookmarksToValidate.Where(x => x.TargetTabId == bho.BhoId).ToList(),
				BookmarkToExecute = GetBookmarkToExecuteForTab(bho.BhoId),
				Bookmarks = originalBookmarks.Distinct().ToList()
			};

			DomainScriptModel scriptCollection;

			if (ExecutingScripts.TryGetValue(bho.BhoId, out scriptCollection))
			{
				scriptCollection.ExecutingBookmark.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(scriptCollection.ExecutingBookmark.URL);
				// The executing script is sent only when it may run on the page URL in data;
				// otherwise the field is null and the tab does not resume it.
				response.ExecutingScript = scriptCollection.CanRunOnUrl(data) ? new ExecutingScriptModel(scriptCollection) : null;
			}

			bho.HandleMessage("GetUrlBookmarks", JsonConvert.SerializeObject(response), uuid);
		}

		/// <summary>
		/// The user has captured some credentials in the currently active tab - add them as a bookmark.
		/// </summary>
		/// <param name="bho">The tab that captured the credentials</param>
		/// <param name="data">The bookmark (with UUID matching the ID from the tab url request)</param>
		/// <param name="uuid">An unique identifier for this particular request, for response chaining specificity</param>
		[BhoBackgroundHandler]
		public void CredentialsCaptured(SsoBho bho, string data, string uuid)
		{
			// Decides whether captured credentials create a bookmark, update one, or change
			// nothing, then either queues them for the user to confirm or saves them at once. The
			// tab's BhoId is stamped on so that GetUrlBookmarks later shows the pending entry only
			// in this tab.
			BookmarkDataModel bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
			bookmarkData.TargetTabId = bho.BhoId;

			Uri location;

			// A URL that is not absolute ends the handler with no reply.
			if (!Uri.TryCreate(bookmarkData.URL, UriKind.Absolute, out location))
			{
				return;
			}

			// An existing bookmark matches when both the site authority and the username are the
			// same.
			BookmarkDataModel existingBookmark = Bookmarks.FirstOrDefault(x => CompareAuthority(location, x.URL) && x.Username == bookmarkData.Username);

			if (existingBookmark == null)
			{
				// With no exact match, the first bookmark on the same site whose key status is
				// Valid is updated instead, whatever its username; so a new username on a known
				// site replaces that bookmark's login rather than adding one.
				BookmarkDataModel updatableBookmark = Bookmarks.FirstOrDefault(x => x.KeyStatusId == (int)DataSetInstanceKeyStatusIdentifier.Valid && CompareAuthority(location, x.URL));

				if (updatableBookmark != null)
				{
					bookmarkData.DataSetInstanceId = updatableBookmark.DataSetInstanceId;
					bookmarkData.Action = "Update";
				}
				else
				{
					// Only a brand-new bookmark gets a title, derived from the URL authority by
					// DeriveBookmarkTitle.
					bookmarkData.Action = "Create";
					bookmarkData.Title = DeriveBookmarkTitle(location);
				}
			}
			else
			{
			    // Same site, same username: only a changed password leads to an update; an
			    // identical capture returns with no reply.
			    if (existingBookmark.Password != bookmarkData.Password)
				{
					bookmarkData.DataSetInstanceId = existingBookmark.DataSetInstanceId;
					bookmarkData.Action = "Update";
				}
				else
				{
					// No changes to save, nothing to do.
					return;
				}
			}

			if (bookmarkData.RequireUserValidation)
			{
				// A second capture for the same site and username is not queued twice while one is
				// still pending, but the tab is still sent the reply below.
				if (!BookmarksToValidate.Any(o => CompareAuthority(location, o.URL) && o.Username == bookmarkData.Username))
				{
					BookmarksToValidate.Add(bookmarkData); // Pending validation - this will create the bookmark in to the Vault server.
				}
			}
			else
			{
				// Without user validation the capture is saved at once by
				// ValidateCapturedCredentials, which works on a serialised copy, so changes it
				// makes do not reach bookmarkData.
				ValidatedBookmarks.Add(bookmarkData);

				// Empty RequireUserValidation attribute can lead to a double save, so this is a simple fix.
				ValidateCapturedCredentials(bho, JsonConvert.SerializeObject(bookmarkData), uuid);
			}
			// The reply carries the decided Action and DataSetInstanceId so the tab can show a
			// save or update prompt.
			bho.HandleMessage("CredentialsCaptured", JsonConvert.SerializeObject(bookmarkData), uuid);
		}
		
		/// <summary>
		/// The data string must be a DataSetInstanceId; a value that does not parse, or no matching
		/// bookmark, gets no reply.
		/// </summary>
		[BhoBackgroundHandler]
		public void AuthenticateBookmark(SsoBho bho, string data, string uuid)
		{
			int intId;

			if (int.TryParse(data, out intId))
			{
				BookmarkDataModel bookmarkModel = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == intId);

				if (bookmarkModel != null)
				{
					// If the user has permitted the plugin to capture their credentials for any site then don't bother asking if it's a site they've given permission for.
					if (Settings.Settings.EnableFormFinder == (int)PartySettingByteValue.True || DomainAccountListingRules.IsUrlWhitelisted(bookmarkModel.URL))
					{
						Uri authenticationUri;

						if (Uri.TryCreate(bookmarkModel.URL, UriKind.Absolute, out authenticationUri))
						{
							bookmarkModel.AutoSubmit = false;			// Don't autosubmit this one as the user is authenticating it.
							// Remove before Add, because Dictionary.Add throws on a duplicate key;
							// a newer request for the same authority replaces the older one.
							BookmarksToRegisterForExecution.Remove(authenticationUri.Authority);						// this this one in to a queue to action when the tab becomes available / while this tab is still open.
							BookmarksToRegisterForExecution.Add(authenticationUri.Authority, bookmarkModel);	// this this one in to a queue to action when the tab becomes available / while this tab is still open.

							bho.OpenInNewTab(bookmarkModel.URL);
						}
					}
					else
					{
						bho.HandleMessage("AuthenticateBookmark","null", uuid);
					}
				}
			}
		}

		[BhoBackgroundHandler]
		public void BookmarkAuthenticated(SsoBho bho, string data, string uuid)
		{
			// The tab reports the login done, so its queued bookmark is dropped; a tab with
			// nothing queued is left unchanged.
			BookmarksToExecute.Remove(bho.BhoId);
		}

        [BhoBackgroundHandler]
		public void ToggleBookmarkAutoSubmit(SsoBho bho, string data, string uuid)
		{
			int intId;

			if (int.TryParse(data, out intId))
			{
				var bookmarkModel = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == intId);

				if (bookmarkModel != null)
				{
					// Flips the flag on the shared bookmark object in memory only; nothing is sent
					// to the server.
					bookmarkModel.AutoSubmit = !bookmarkModel.AutoSubmit;
				}
			}
		}

		[BhoBackgroundHandler]
		public void RemoveCapturedCredentials(SsoBho bho, string data, string uuid)
		{
			BookmarkDataModel bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
			// The first pending entry with the same DataSetInstanceId is removed; if none exists,
			// no audit is written.
			var pendingValidation = BookmarksToValidate.FirstOrDefault(x => x.DataSetInstanceId == bookmarkData.DataSetInstanceId);

			if (pendingValidation != null)
			{
				BookmarksToValidate.Remove(pendingValidation);

				// The audit points at the stored record only for updates; for a create the table
				// and id are null. Any Action other than "Create" is labelled "Update Cancelled".
				var auditRequest = new CreateAuditRequestParameters
				{
					EntryModel = new AuditEntryModel
					{
						AccountId = LoginResult.User.AccountId,
						SystemUserId = LoginResult.User.SystemUserId,
						AuditEntryTypeId = (int)AuditEntryTypeIdentifier.CancelSaveLogin,
                        TargetLabel = bookmarkData.URL,
						TargetRootTable = bookmarkData.Action == "Update" ? nameof(Core.DataSetInstance) : null,
                        TargetRootId = bookmarkData.Action == "Update" ? bookmarkData.DataSetInstanceId : (int?)null,
                        When = DateTime.UtcNow,
                        OutcomeLabel = bookmarkData.Action == "Create" ? "Save Cancelled" : "Update Cancelled",
                        OutcomeSuccess = false
                    }
				};

				auditRequest.SetApiCallParameters(LoginResult);

				// The audit post is not awaited and the tab gets no reply.
				_apiClient2.PostAsync<CreateAuditRequestParameters, ApiBaseResponse>("/api/v2/UserAudit/CreateAudit", auditRequest).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The captured credentials have been validated, persist them to the vault web app.
		/// </summary>
		/// <param name="bho">The tab that captured the credentials</param>
		/// <param name="data">The captured credentials</param>
		/// <param name="uuid">An unique identifier for this particular request, for response chaining specificity</param>
		[BhoBackgroundHandler]
		public void ValidateCapturedCredentials(SsoBho bho, string data, string uuid)
		{
			// All pending entries with this DataSetInstanceId are removed before the login check,
			// so the queue is cleared even when nothing is saved.
			BookmarkDataModel bookmarkData = JsonConvert.DeserializeObject<BookmarkDataModel>(data);

			BookmarksToValidate.RemoveAll(x => x.DataSetInstanceId == bookmarkData.DataSetInstanceId);

			if (LoggedIn)
			{
				// Only the Actions "Create" and "Update" are handled; any other value does nothing
				// more.
				if (bookmarkData.Action == "Create")
				{
					Uri location;

					if (Uri.TryCreate(bookmarkData.URL, UriKind.Absolute, out location))
					{
						// A bookmark for the same site and username that appeared since capture
						// prevents a duplicate; the tab is told about the new entry only when one
						// is added.
						if (!Bookmarks.Any(x => CompareAuthority(location, x.URL) && x.Username == bookmarkData.Username))
						{
							bookmarkData.DataSetId = 99; // Custom, no template.
							// Blocks until the bookmark has been added through AllBookmarks,
							// before the policy is attached and the tab is told.
							AllBookmarks.Add(bookmarkData).Wait();
							bookmarkData.PasswordPolicy = PasswordPolicyCollection.GetPolicyForUrl(bookmarkData.URL);
							bho.HandleMessage("NewCredentialsAdded", JsonConvert.SerializeObject(bookmarkData), uuid);
						}
					}

					bookmarkData.SetBookmarkLoggedIn(Bookmarks); // A bookmark may not have been created, but will need to know the user is logged in for this domain.
				}
				else if (bookmarkData.Action == "Update")
				{
					// Updates go to the bookmark already held locally, found by id; an unknown id
					// returns without saving anything.
					BookmarkDataModel bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == bookmarkData.DataSetInstanceId);

					if (bookmark == null)
					{
						return;
					}
					else
					{
						// The position is read before the bookmark is changed so Replace can put
						// the updated object back in the same place.
						var index = AllBookmarks.IndexOf(bookmark);

						// Update the permissions if requested and we're not a domain that has been manually changed.
						if (bookmarkData.AutomatedPasswordChange)
						{
							// Only automated password changes touch the rotation date and the
							// hidden-password permission; manual updates leave them alone.
							bookmark.PasswordLastChanged = bookmarkData.PasswordLastChanged;

							var policy = PasswordPolicyCollection.GetPolicyForUrl(bookmark.URL);

							if (policy != null)
							{
							    bool permissionsUpdateRequired = false;

								// The HasFlag checks make the arithmetic act as setting or
								// clearing one bit: with the flag value F not set, P + F equals P
								// | F, and with it set, P - F equals P with F cleared, so the bit
								// is never added or removed twice.
								if (policy.HideUpdatedPasswordFromUser && !((DataSetInstanceRolePermissions)bookmark.Permissions).HasFlag(DataSetInstanceRolePermissions.PasswordRotationHiddenFromUser))
								{
								    permissionsUpdateRequired = true;

                                    // Set the bit for the hidden permission
                                    bookmark.Permissions += (int)DataSetInstanceRolePermissions.PasswordRotationHiddenFromUser;
								}
								else if(!policy.HideUpdatedPasswordFromUser && ((DataSetInstanceRolePermissions)bookmark.Permissions).HasFlag(DataSetInstanceRolePermissions.PasswordRotationHiddenFromUser))
								{
								    permissionsUpdateRequired = true;

                                    // Remove the bit as the policy says it shouldn't be there
                                    bookmark.Permissions -= (int)DataSetInstanceRolePermissions.PasswordRotationHiddenFromUser;
								}

							    // The server is only called when the local bit actually changed,
							    // to match the current password policy.
							    if (permissionsUpdateRequired)
							    {
							        var updatePermissionsRequest = new RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>
							        {
							            Payload = new DataSetInstanceSharingUpdateMetadata
							            {
							                DataSetInstanceRoleId = bookmark.DataSetInstanceRoleId,
							                Permissions = bookmark.Permissions
							            },
							            SystemUserIdentifier = LoginResult.SystemUserIdentifier,
							            SessionIdentifier = LoginResult.SessionIdentifier,
							            UseHMAC = true
							        };

							        // The PUT is not awaited, so the local save below goes ahead
							        // without waiting for the permission change.
							        _apiClient2.PutAsync<RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>, ApiBaseResponse<DataSetInstanceRoleModel>>("/api/v3/DataSharing/UpdateSharePermission", updatePermissionsRequest)
							             .ConfigureAwait(false);
							    }
							}
						}

						// The old password is kept as PreviousPassword before it is overwritten.
						bookmark.PreviousPassword = bookmark.Password;

						bookmark.Password = bookmarkData.Password;
						bookmark.Username = bookmarkData.Username;

						// Blocks until AllBookmarks has stored the change, and only then marks the
						// bookmark logged in.
						AllBookmarks.Replace(index, bookmark).Wait();

						bookmark.SetBookmarkLoggedIn(Bookmarks);
					}
				}
			}
		}

		[BhoBackgroundHandler]
		public void TransferScriptExecutionToUrl(SsoBho bho, string data, string uuid)
		{
			DomainScriptModel script;

			// Records one pending transfer; a later call from any tab overwrites it. Nothing moves
			// until the tab whose URL equals data calls RequestSiteException.
			if (ExecutingScripts.TryGetValue(bho.BhoId, out script))
			{
				// Shoe horn the script to the tab that asked for the new one to be opened
				ScriptExecutionTabUUID = bho.BhoId;
				ScriptExecutionToTransfer = script;
				UrlToTransferScriptExecutionTo = data;
			}
		}

		[BhoBackgroundHandler]
		public void StartLoginScript(SsoBho bho, string data, string uuid)
		{
			// Only the DataSetInstanceId is taken from the posted data; the bookmark itself comes
			// from the local list.
			BookmarkDataModel bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
			int dataSetInstanceId = bookmark.DataSetInstanceId;

			bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dataSetInstanceId);

			if (bookmark != null)
			{
				// Scripts are looked up by the tab's current URL, and the first login script that
				// may run on that URL is chosen.
				var scriptCollection = SiteExceptions.GetSiteException(bho.GetUrl());

				if (scriptCollection != null)
				{
					var script = scriptCollection.LoginScripts.FirstOrDefault(x => x.CanRunOnUrl(bho.GetUrl()));

					if (script != null)
					{
						// Marked logged in as soon as a script is found, even if this tab is busy
						// and the script is not started.
						bookmark.SetBookmarkLoggedIn(Bookmarks);

						if (!ExecutingScripts.ContainsKey(bho.BhoId))
						{
							// A new DomainScriptModel built from the matched one is stored for
							// this tab, not the site exception's own object.
							script = new DomainScriptModel(script);

							bool success = false;

							// ContainsKey was checked just before, so this catch only logs if
							// another entry was added in between.
							try
							{
								ExecutingScripts.Add(bho.BhoId, script);

								success = true;
							}
							catch
							{
								Logger.Error(string.Format("BHO {0} unable to add a login script for bookmark/app data set instance {1} to execute.", bho.BhoId, bookmark.DataSetInstanceId));
							}

							if (success)
							{
								script.ExecutingBookmark = bookmark;
								BookmarksToExecute.Remove(bho.BhoId);
								// The root step is marked completed before it is sent, so the tab
								// starts from the step after it.
								var rootScript = script.RootScript();
								rootScript.Completed = true;
								bho.HandleMessage("StartLoginScript", JsonConvert.SerializeObject(rootScript), uuid);
							}
						}
						else
						{
							Logger.Info(string.Format("BHO {0} tried to add a login script script for bookmark/app data set instance {1} to execute but already has a script to execute.", bho.BhoId, bookmark.DataSetInstanceId));
						}
					}
					else
					{
						Logger.Info(string.Format("BHO {0} unable to find an applicable script for bookmark/app data set intance {1} when trying to start login script.", bho.BhoId, bookmark.DataSetInstanceId));
					}
				}
				else
				{
					Logger.Info(string.Format("BHO {0} unable to find a collection of scripts for bookmark/app data set intance {1} when trying to start login script.", bho.BhoId, bookmark.DataSetInstanceId));
				}
			}
			else
			{
				Logger.Error(string.Format("BHO {0} unable to find bookmark/app data set intance {1} when trying to start login script.", bho.BhoId, dataSetInstanceId));
			}
		}

		[BhoBackgroundHandler]
		public void StartPasswordChange(SsoBho bho, string data, string uuid)
		{
			BookmarkDataModel bookmark = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
			int dataSetInstanceId = bookmark.DataSetInstanceId;

			bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == dataSetInstanceId);

			if (bookmark != null)
			{
				var scriptCollection = SiteExceptions.GetSiteException(bho.GetUrl());

				if (scriptCollection != null)
				{
					var script = scriptCollection.PasswordChangeScripts.FirstOrDefault(x => x.CanRunOnUrl(bho.GetUrl()));

					if (script != null)
					{
						bookmark.SetBookmarkLoggedIn(Bookmarks);
						// Set before the busy check, so it stays true even if this tab already
						// runs a script; TerminateScript sets it back.
						bookmark.ChangingPassword = true;

						if (!ExecutingScripts.ContainsKey(bho.BhoId))
						{
							script = new DomainScriptModel(script);

							bool success = false;

							try
							{
								ExecutingScripts.Add(bho.BhoId, script);

								success = true;
							}
							catch
							{
								Logger.Error(string.Format("BHO {0} unable to add a password change script for bookmark/app data set instance {1} to execute.", bho.BhoId, bookmark.DataSetInstanceId));
							}

							if (success)
							{
								script.ExecutingBookmark = bookmark;
								BookmarksToExecute.Remove(bho.BhoId);
								var rootScript = script.RootScript();
								rootScript.Completed = true;
								bho.HandleMessage("StartPasswordChange", JsonConvert.SerializeObject(rootScript), uuid);
							}
						}
						else
						{
							Logger.Info(string.Format("BHO {0} tried to add a password change script for bookmark/app data set instance {1} to execute but already has a script to execute.", bho.BhoId, bookmark.DataSetInstanceId));
						}
					}
					else
					{
						Logger.Info(string.Format("BHO {0} unable to find an applicable script for bookmark/app data set intance {1} when trying to change its password.", bho.BhoId, bookmark.DataSetInstanceId));
					}
				}
				else
				{
					Logger.Info(string.Format("BHO {0} unable to find a collection of scripts for bookmark/app data set intance {1} when trying to change its password.", bho.BhoId, bookmark.DataSetInstanceId));
				}
			}
			else
			{
				Logger.Error(string.Format("BHO {0} unable to find bookmark/app data set intance {1} when trying to change its password.", bho.BhoId, dataSetInstanceId));
			}
		}

		[BhoBackgroundHandler]
		public void SetBookmarkLoggedIn(SsoBho bho, string data, string uuid)
		{
			// Works on a freshly deserialised bookmark, passing the shared list so that matching
			// entries there can be updated.
			JsonConvert.DeserializeObject<BookmarkDataModel>(data).SetBookmarkLoggedIn(Bookmarks);
		}

		[BhoBackgroundHandler]
		public void StashBookmarkUpdate(SsoBho bho, string data, string uuid)
		{
			// The indexer overwrites any earlier stash for this tab, so only the latest edit is
			// committed.
			BookmarkUpdateStash[bho.BhoId] = JsonConvert.DeserializeObject<BookmarkDataModel>(data);
		}

		[BhoBackgroundHandler]
		public void TerminateScript(SsoBho bho, string data, string uuid)
		{
			DomainScriptModel executingScript;

			if (ExecutingScripts.TryGetValue(bho.BhoId, out executingScript))
			{
				ExecutingScripts.Remove(bho.BhoId);

				// The bookmark is found again by id because the script holds its own reference; if
				// it is gone, only an error is logged.
				BookmarkDataModel bookmark = Bookmarks.FirstOrDefault(x => x.DataSetInstanceId == executingScript.ExecutingBookmark.DataSetInstanceId);

				if (bookmark != null)
				{
					bookmark.ChangingPassword = false;
				}
				else
				{
					Logger.Error(string.Format("Unable to terminate script - cannot find bookmark/app data set instance {0}.", executingScript.ExecutingBookmark.DataSetInstanceId));
				}
			}
		}

		[BhoBackgroundHandler]
		public void SetCurrentScriptPointer(SsoBho bho, string data, string uuid)
		{
			DomainScriptModel executingScript;

			if (ExecutingScripts.TryGetValue(bho.BhoId, out executingScript))
			{
				// Stores the data string as the script's current step; RequestBookmarkScript then
				// serves the step that CurrentScript resolves.
				executingScript.CurrentPointer = data;
			}
		}

		/// <summary>
		/// Commits a bookmark that the user has validated as valid but has the option to edit the bookmark in the web app (in a modal dialog).
		/// They may make changes that break the save process, so this method revalidates and updates (if needed) the bookmark in the tabs list of bookmarks.
		/// </summary>
		/// <param name="bho"></param>
		/// <param name="data"></param>
		/// <param name="uuid"></param>
		[BhoBackgroundHandler]
		public void CommitBookmarkUpdate(SsoBho bho, string data, string uuid)
		{
			BookmarkDataModel bookmarkModel;

			// A tab with no stash does nothing. The stash is moved into the pending list and
			// validated at once, and ValidateCapturedCredentials removes it from that list again
			// by DataSetInstanceId.
			if (BookmarkUpdateStash.TryGetValue(bho.BhoId, out bookmarkModel))
			{
				BookmarkUpdateStash.Remove(bho.BhoId);
				BookmarksToValidate.Add(bookmarkModel);
				ValidateCapturedCredentials(bho, JsonConvert.SerializeObject(bookmarkModel), uuid);
			}
		}

		[BhoBackgroundHandler]
		public void RequestSiteException(SsoBho bho, string data, string uuid)
		{
			// Runs first so that a script being moved to this tab is in place before the tab goes
			// on to ask for its script.
			CheckForScriptExecutionToTransfer(bho);

			DomainScriptCollectionModel scriptCollection = null;
			Uri url;

			if (Uri.TryCreate(data, UriKind.Absolute, out url))
			{
				// The authority (with any port) is tried before the bare host; no match, or a data
				// string that is not an absolute URI, replies with JSON "null".
				if (!SiteExceptions.TryGetValue(url.Authority, out scriptCollection))
				{
					SiteExceptions.TryGetValue(url.Host, out scriptCollection);
				}
			}

			bho.HandleMessage("RequestSiteException", JsonConvert.SerializeObject(scriptCollection), uuid);
		}
		#endregion

		#region Classes
		/// <summary>
		/// Sent to a logged-in tab by RequestSessionData; PersonKeyEncryptionKey carries
		/// LoginResult.ClearPersonKeyKey.
		/// </summary>
		public class VaultSessionData
		{
			public string SessionIdentifier
			{
				get;
				set;
			}

			public string SystemUserIdentifier
			{
				get;
				set;
			}

			public string PersonKeyEncryptionKey
			{
				get;
				set;
			}

			public string VaultUrl
			{
				get;
				set;
			}
		}

		public class LogInModel
		{
			public string Username
			{
				get;
				set;
			}

			public string Password
			{
				get;
				set;
			}
		}
		#endregion
	}
}
