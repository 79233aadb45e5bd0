/*
 * Runs a named-pipe server for client apps on the desktop and wraps outgoing requests in typed
 * MessageEnvelope<T> objects. One-way sends go through SendToClients and prompts go through
 * SendToClientsWithResponse; both turn exceptions into a null or default result. The bookmark
 * prompts send parallel lists sorted by TemplateName and map the chosen DataSetInstanceId back to
 * a bookmark. Incoming envelopes reach OnClientMessageReceived, which sets the log level, answers
 * status queries or stores the manager's public key in GlobalState. That key is shared with the
 * forced selection prompt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalmeMex.Desktop.Service.NamedPipes;
using CalmeMex.Desktop.Service.NamedPipes.Payloads;
using CalmeMex.Logging;
using CalmeMex.Model.Common.DesktopClient;
using MessageEnvelope = CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope;

namespace CalmeMex.DesktopAgent.WindowsService.ManagerComms
{
    public class ServerMessenger : IDisposable
    {

        private bool disposedValue;

        private static EnhancedDesktopLogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Created and started in the constructor; Dispose stops it and sets it to null, so it must
        /// not be used after disposal.
        /// </summary>
        private MIMEVELPipeServer Server { get; set; }

        /// <summary>
        /// Chains with an empty suffix, so the pipe name is the configured PipeName followed by a
        /// trailing underscore.
        /// </summary>
        public ServerMessenger() : this("")
        {
        }

        public ServerMessenger(string pipeSuffix)
        {
            if (pipeSuffix == null)
            {
                throw new ArgumentNullException(nameof(pipeSuffix));
            }

            // A setting "Pipe" with suffix "svc" gives "Pipe_svc". The null check above ensures
            // the suffix is never null here.
            var pipeName = Properties.Settings.Default.PipeName + "_" + pipeSuffix;

            _logger.Trace($"Constructing named pipes server for pipe {pipeName}");
            Server = new MIMEVELPipeServer(pipeName);
            // The handler is attached before StartServer, so it is in place before the server
            // begins running.
            Server.ClientMessageReceived += OnClientMessageReceived;
            Server.StartServer();
        }

        /// <summary>
        /// Sends without waiting for a reply. Any exception is logged at Info and gives null, so a
        /// non-null result means the envelope was handed to the server.
        /// </summary>
        public CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<T> SendToClients<T>(T messageBody) where T : class
        {
            try
            {
                var aMessage = new CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<T>()
                {
                    Body = messageBody
                };
                Server.SendToClients(aMessage);
                return aMessage;
            }
            catch (Exception ex)
            {
                _logger.Info(ex, "Error in SendToClient");
                return null;
            }

        }

        /// <summary>
        /// Wraps the body, waits for a reply, and returns the reply's Body. The reply must be an
        /// envelope of the same T. A null reply gives default(T), and a reply of another type fails
        /// the cast, which the catch turns into default(T).
        /// </summary>
        public T SendToClientsWithResponse<T>(T messageBody, int timeout) where T : class
        {
            try
            {
                var aMessage = new CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<T>()
                {
                    Body = messageBody
                };
                var returnMessage = Server.SendToClientsWithResponse(aMessage, timeout);
                return returnMessage == null ? default(T) : ((CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<T>) returnMessage).Body;
            }
            catch (Exception ex)
            {
                _logger.Info(ex, "Error in SendToClient");
                return default(T);
            }

        }

        /// <summary>
        /// Fire-and-forget: it ignores whether the send succeeded.
        /// </summary>
        public void NotifyUser(string caption, string message, NotificationType type)
        {
            var oBody = new UserNotificationBody()
            {
                Caption = caption,
                Message = message,
                Type = type
            };
            SendToClients(oBody);
        }

        /// <summary>
        /// Updates the bookmark in place, replacing the username, password and both extra fields
        /// only when the client replies. Otherwise the bookmark is left unchanged.
        /// </summary>
        public void GetCredentialsFromUser(CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel desktopBookmark)
        {
            var oBody = new GetAppCredentialsBody()
            {
                AppTitle = desktopBookmark.Title,
                ExtraEnc1 = desktopBookmark.ExtraEncrypted1,
                ExtraEnc2 = desktopBookmark.ExtraEncrypted2,
                Password = desktopBookmark.Password,
                RequireExtaEnc1 = false,
                RequireExtaEnc2 = false,
                Username = desktopBookmark.Username,
            };

            var responseBody = SendToClientsWithResponse(oBody, -1);

            if (responseBody != null)
            {
                desktopBookmark.ExtraEncrypted1 = responseBody.ExtraEnc1;
                desktopBookmark.ExtraEncrypted2 = responseBody.ExtraEnc2;
                desktopBookmark.Password = responseBody.Password;
                desktopBookmark.Username = responseBody.Username;
            }
        }

        /// <summary>
        /// Throws if bookmarks is empty, because First() needs an element. AppTitle comes from the
        /// first bookmark in input order, not the sorted order.
        /// </summary>
        public CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel GetPreferredBookmarkFromUser(List<CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel> bookmarks, int x, int y, int width, int height)
        {
            var appTitle = bookmarks.First().TemplateName;
            // The ids and display strings use the same stable sort, so index i in each list refers
            // to the same bookmark. For example, templates "b","a" give ids [a's, b's].
            var bookmarkIds = bookmarks.OrderBy(o => o.TemplateName).Select(s=>s.DataSetInstanceId).ToList();
            // Each entry is shown as "Title (Username)", for example "Mail (user1)".
            var displayItemList = bookmarks.OrderBy(o => o.TemplateName).Select(s => s.Title + " (" + s.Username + ")").ToList();

            var oBody = new CredentialSelectionBody()
            {
                AppTitle = appTitle,
                BookmarkIds = bookmarkIds,
                DisplayItems = displayItemList,
                TargetX = x,
                TargetY = y,
                TargetWidth = width,
                TargetHeight = height,
            };

            var responseBody = SendToClientsWithResponse(oBody, -1);

            if (responseBody != null)
            {
                _logger.Trace($"Selected bookmarkId / username is {responseBody.SelectedBookmarkId}");
                // Looks the chosen id up in the original list. An unknown id gives null, and a
                // duplicate id gives the first bookmark in input order.
                return bookmarks.FirstOrDefault(p => p.DataSetInstanceId == responseBody.SelectedBookmarkId);
            }

            return null;
        }

        /// <summary>
        /// Same flow as GetPreferredBookmarkFromUser, but it sends a ForcedCredentialSelectionBody
        /// with no options, prompt or encrypted credentials set.
        /// </summary>
        public CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel GetManualPopupOptionFromUser(List<CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel> bookmarks, int x, int y, int width, int height)
        {
            var appTitle = bookmarks.First().TemplateName;
            var bookmarkIds = bookmarks.OrderBy(o => o.TemplateName).Select(s => s.DataSetInstanceId).ToList();
            var displayItemList = bookmarks.OrderBy(o => o.TemplateName).Select(s => s.Title + " (" + s.Username + ")").ToList();

            var oBody = new ForcedCredentialSelectionBody()
            {
                AppTitle = appTitle,
                BookmarkIds = bookmarkIds,
                DisplayItems = displayItemList,
                TargetX = x,
                TargetY = y,
                TargetWidth = width,
                TargetHeight = height,
            };

            var responseBody = SendToClientsWithResponse(oBody, -1);

            if (responseBody != null)
            {
                _logger.Trace($"Selected bookmarkId / username is {responseBody.SelectedBookmarkId}");
                return bookmarks.FirstOrDefault(p => p.DataSetInstanceId == responseBody.SelectedBookmarkId);
            }

            return null;
        }

        /// <summary>
        /// Display items are titles only. Usernames and passwords travel as per-bookmark ciphertext
        /// under the manager's public key, in the same TemplateName order as the ids, and hTarget
        /// goes to the client as HandleTargetWindow.
        /// </summary>
        public CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel GetForcedPreferredBookmarkFromUser(
            List<CalmeMex.Model.Common.Bookmarks.DesktopBookmarkModel> bookmarks,
            CalmeMex.DomainSpecificLanguages.DesktopScript.InteractiveSelectBookmarkOptions options,
            string restrictTo,
            string userPrompt,
            int x, int y, int width, int height,
            IntPtr hTarget)
        {
            var appTitle = bookmarks.First().TemplateName;
            var bookmarkIds = bookmarks.OrderBy(o => o.TemplateName).Select(s => s.DataSetInstanceId).ToList();
            var displayItemList = bookmarks.OrderBy(o => o.TemplateName).Select(s => s.Title).ToList();

            // If the manager apps crypto has not been set up - force it to get a public key from the manager so we can carry
            // on to ask it to decrypt data for secure sharing data
            if (string.IsNullOrEmpty(GlobalState.Instance.ManagerPublicKeyPem))
            {
                var keyNeededMessage = new SetupCryptoBody();
                var keyResponseBody = SendToClientsWithResponse(keyNeededMessage, -1);
                // A reply with an empty key stops the prompt with an exception before any
                // credential is encrypted.
                if (string.IsNullOrEmpty(keyResponseBody.ManagerPublicKeyPem))
                {
                    throw new ArgumentNullException(nameof(SetupCryptoBody.ManagerPublicKeyPem));
                }
                // Caching the key in GlobalState means later calls skip the setup round trip.
                // HandleSetupCryptoMessage can also set it when the client pushes a key.
                GlobalState.Instance.ManagerPublicKeyPem = keyResponseBody.ManagerPublicKeyPem;
            }

            var rsa = new CalmeMex.Crypto.RsaPemProvider(GlobalState.Instance.ManagerPublicKeyPem, null);

            // Each username and password is encrypted on its own and Base64-encoded, so each
            // bookmark gets one entry in each list.
            var encUsernames = bookmarks.OrderBy(o => o.TemplateName).Select(s => rsa.EncryptToBase64( s.Username)).ToList();
            var encPasswords = bookmarks.OrderBy(o => o.TemplateName).Select(s => rsa.EncryptToBase64(s.Password)).ToList();


            var oBody = new ForcedCredentialSelectionBody()
            {
                AppTitle = appTitle,
                BookmarkIds = bookmarkIds,
                DisplayItems = displayItemList,
                Options = options,
                RestrictTo = restrictTo,
                MessageToUser = userPrompt,
                EncryptedPasswords = encPasswords,
                EncryptedUsernames = encUsernames,
                TargetX = x,
                TargetY = y,
                TargetWidth = width,
                TargetHeight = height,
                HandleTargetWindow = hTarget,
            };

            var responseBody = SendToClientsWithResponse(oBody, -1);

            if (responseBody != null)
            {
                _logger.Trace($"Forced Selected bookmarkId / username is {responseBody.SelectedBookmarkId}");
                return bookmarks.FirstOrDefault(p => p.DataSetInstanceId == responseBody.SelectedBookmarkId);
            }

            return null;
        }

        /// <summary>
        /// Picks a handler from the envelope's generic body type. Envelopes of any other type are
        /// silently ignored.
        /// </summary>
        private void OnClientMessageReceived(object Sender, MessageEnvelope envelope)
        {
            // Do we have a LogLevelBody message?
            if (envelope is CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<LogLevelBody>)
            {
                HandleSetLogLevelMessage(((CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<LogLevelBody>) envelope).Body);
            }
            // Do we have a ServiceStatusBody message?
            else if (envelope is CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<ServiceStatusBody>)
            {
                HandleServiceStatusMessage(envelope as CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<ServiceStatusBody>);
            }
            else if (envelope is CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<SetupCryptoBody>)
            {
                HandleSetupCryptoMessage(envelope as CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<SetupCryptoBody>);
            }
        }

        /// <summary>
        /// Overwrites any cached key, so the most recent key pushed by the client wins.
        /// </summary>
        private void HandleSetupCryptoMessage(CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<SetupCryptoBody> messageEnvelope)
        {
            _logger.Trace($"Public key recieved from manager: {messageEnvelope.Body.ManagerPublicKeyPem}");
            GlobalState.Instance.ManagerPublicKeyPem = messageEnvelope.Body.ManagerPublicKeyPem;
        }

        /// <summary>
        /// Fills the request's own body with live state and sends that same envelope back. If
        /// reading the state throws, the error is logged and the envelope is still sent with
        /// whatever fields were set. With no user context, UserLoggedIn is false.
        /// </summary>
        private void HandleServiceStatusMessage(CalmeMex.Desktop.Service.NamedPipes.MessageEnvelope<ServiceStatusBody> envelope)
        {
            try
            {
                envelope.Body.BookmarksReady = GlobalState.Instance.Bookmarks.Ready;
                envelope.Body.NumberOfBookmarks = GlobalState.Instance.Bookmarks.Count;
                envelope.Body.UserLoggedIn = ApplicationState.Current.UserContext?.LoginResult?.Successful ?? false;
                envelope.Body.LoggedInUsername = ApplicationState.Current.UserContext?.LoginResult?.UserName;
            }
            catch (Exception ex)
            {
                _logger.Trace(ex, "Error returning status info to manager app");
            }
            Server.SendToClients(envelope);
        }

        /// <summary>
        /// Changes the running file log level right away, and saving the settings persists it for
        /// later runs.
        /// </summary>
        private void HandleSetLogLevelMessage(LogLevelBody body)
        {
            EnhancedDesktopLogger.FileLoggerLevel = body.LogLevel;
            CalmeMex.DesktopAgent.WindowsService.Properties.Settings.Default.FileLogLevel = body.LogLevel;
            CalmeMex.DesktopAgent.WindowsService.Properties.Settings.Default.Save();

            _logger.Info($"Server told to set log level by client to {body.LogLevel}");
        }


        /// <summary>
        /// Stops the server, then detaches the handler and drops the reference. The flag makes
        /// further calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Server != null) {
                        Server.StopServer();
                        Server.ClientMessageReceived -= OnClientMessageReceived;
                        Server = null;
                    }
                }

                disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
        }
    }
}
