// Stand-in for System.DirectoryServices.Protocols (Mono's throws NotImplementedException): LdapConnection, LdapDirectoryIdentifier,
// AuthType, LdapSessionOptions and LdapException, over Novell.Directory.Ldap, which Mono ships. The server and the account come from the
// System.DirectoryServices stand-in's settings (DIRECTORYSERVICES_SERVER/_DOMAIN/_USERNAME/_PASSWORD, see its Ldap.cs): an identifier
// without a server, or naming the domain, means DIRECTORYSERVICES_SERVER; a connection without a credential binds as
// DIRECTORYSERVICES_USERNAME (on Windows, the process's own logon). Every AuthType but Anonymous is a simple bind; a user name that is not
// a DN (a UPN, DOMAIN\name or name) is bound as the DN of that account; an empty password is refused as AD refuses it. Signing and
// sealing are accepted and not applied. AD's change notification (DirectoryNotificationControl) is mapped in SearchRequest.cs.
using System.Collections.Generic;
using System.Net;
using System.Threading;
using N = Novell.Directory.Ldap;

namespace System.DirectoryServices.Protocols
{
    public enum AuthType
    {
        Anonymous = 0,
        Basic = 1,
        Negotiate = 2,
        Ntlm = 3,
        Digest = 4,
        Sicily = 5,
        Dpa = 6,
        Msn = 7,
        External = 8,
        Kerberos = 9
    }

    public class LdapDirectoryIdentifier
    {
        public LdapDirectoryIdentifier(string server)
        {
            Servers = new[] { server };
        }

        public LdapDirectoryIdentifier(string[] servers, bool fullyQualifiedDnsHostName, bool connectionless)
        {
            Servers = servers ?? new string[0];
        }

        public string[] Servers { get; }
    }

    public class LdapSessionOptions
    {
        public bool Sealing { get; set; }
        public bool Signing { get; set; }
    }

    public class LdapException : Exception
    {
        public LdapException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }

        /// <summary>
        /// A Novell failure with .NET's result code and message (49: bad credentials; 81: the server is unavailable)
        /// </summary>
        internal static LdapException From(N.LdapException e)
        {
            switch (e.ResultCode)
            {
                case N.LdapException.INVALID_CREDENTIALS:
                    return new LdapException(49, "The supplied credential is invalid.");
                case N.LdapException.SERVER_DOWN:
                case N.LdapException.CONNECT_ERROR:
                    return new LdapException(81, "The LDAP server is unavailable.");
                default:
                    return new LdapException(e.ResultCode, e.Message + (string.IsNullOrEmpty(e.LdapErrorMessage) ? "" : " " + e.LdapErrorMessage));
            }
        }
    }

    public class LdapConnection : IDisposable
    {
        private readonly object _lock = new object();
        private readonly Dictionary<IAsyncResult, PendingSearch> _pending = new Dictionary<IAsyncResult, PendingSearch>();
        private N.LdapConnection _connection;

        public LdapConnection(LdapDirectoryIdentifier identifier) : this(identifier, null, AuthType.Negotiate)
        {
        }

        public LdapConnection(LdapDirectoryIdentifier identifier, NetworkCredential credential) : this(identifier, credential, AuthType.Negotiate)
        {
        }

        public LdapConnection(LdapDirectoryIdentifier identifier, NetworkCredential credential, AuthType authType)
        {
            Directory = identifier;
            Credential = credential;
            AuthType = authType;
        }

        public LdapDirectoryIdentifier Directory { get; }
        public NetworkCredential Credential { get; }
        public AuthType AuthType { get; }
        public LdapSessionOptions SessionOptions { get; } = new LdapSessionOptions();

        /// <summary>
        /// Connects and binds with the connection's credential (none: the settings' account); again on every call
        /// </summary>
        public void Bind()
        {
            string server = null;
            foreach (string name in Directory?.Servers ?? new string[0])
                if (!string.IsNullOrEmpty(name))
                {
                    server = name;
                    break;
                }
            server = Ldap.Server(server);
            if (server == null)
                throw new LdapException(81, "The LDAP server is unavailable.");

            string username = null, password = null;
            if (AuthType == AuthType.Anonymous)
                username = "";
            else if (Credential != null)
            {
                username = Credential.UserName;
                password = Credential.Password;
                if (string.IsNullOrEmpty(password))
                    throw new LdapException(49, "The supplied credential is invalid.");
            }

            N.LdapConnection connection;
            try
            {
                connection = Ldap.Connect(server, username, password);
            }
            catch (N.LdapException e)
            {
                throw LdapException.From(e);
            }
            N.LdapConnection old;
            lock (_lock)
            {
                old = _connection;
                _connection = connection;
            }
            if (old != null)
                Ldap.Close(old);
        }

        /// <summary>
        /// The bound connection; binds first as .NET does when nothing has
        /// </summary>
        internal N.LdapConnection Connection()
        {
            lock (_lock)
            {
                if (_connection != null)
                    return _connection;
            }
            Bind();
            lock (_lock)
            {
                return _connection;
            }
        }

        /// <summary>
        /// Sends a search; its entries are kept for GetPartialResults and callback is called as they arrive and at the end.
        /// With a DirectoryNotificationControl it is a change notification (see SearchRequest.cs) that lasts until requestTimeout or Abort.
        /// </summary>
        public IAsyncResult BeginSendRequest(DirectoryRequest request, TimeSpan requestTimeout, PartialResultProcessing partialMode, AsyncCallback callback, object state)
        {
            if (!(request is SearchRequest search))
                throw new NotSupportedException("This System.DirectoryServices.Protocols stand-in sends only search requests.");
            N.LdapConnection connection = Connection();
            var pending = new PendingSearch(this, search, requestTimeout, partialMode == PartialResultProcessing.ReturnPartialResultsAndNotifyCallback ? callback : null, state);
            lock (_lock)
            {
                _pending.Add(pending, pending);
            }
            pending.Start(connection);
            return pending;
        }

        /// <summary>
        /// The entries that arrived since the last call
        /// </summary>
        public PartialResultsCollection GetPartialResults(IAsyncResult asyncResult)
        {
            PendingSearch pending = asyncResult as PendingSearch;
            if (pending == null || pending.Owner != this)
                throw new ArgumentException("The specified IAsyncResult object is invalid.", nameof(asyncResult));
            return pending.TakeEntries();
        }

        /// <summary>
        /// Stops a request sent with BeginSendRequest (abandons it on the server)
        /// </summary>
        public void Abort(IAsyncResult asyncResult)
        {
            PendingSearch pending;
            lock (_lock)
            {
                if (asyncResult == null || !_pending.TryGetValue(asyncResult, out pending))
                    throw new ArgumentException("The specified IAsyncResult object is invalid, possibly because of an earlier call to the Abort method.", nameof(asyncResult));
                _pending.Remove(asyncResult);
            }
            pending.Stop(true);
        }

        internal void Finished(PendingSearch pending)
        {
            lock (_lock)
            {
                _pending.Remove(pending);
            }
        }

        public void Dispose()
        {
            List<PendingSearch> pending;
            N.LdapConnection connection;
            lock (_lock)
            {
                pending = new List<PendingSearch>(_pending.Values);
                _pending.Clear();
                connection = _connection;
                _connection = null;
            }
            foreach (PendingSearch search in pending)
                search.Stop(true);
            if (connection != null)
                Ldap.Close(connection);
        }
    }

    /// <summary>
    /// A search sent with BeginSendRequest: a thread reads its responses from Novell's queue
    /// </summary>
    internal class PendingSearch : IAsyncResult
    {
        private readonly SearchRequest _request;
        private readonly TimeSpan _timeout;
        private readonly AsyncCallback _callback;
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private readonly List<SearchResultEntry> _entries = new List<SearchResultEntry>();
        private readonly Dictionary<string, SearchResultEntry> _seen = new Dictionary<string, SearchResultEntry>(); // by entryUUID, for deletions
        private N.LdapConnection _connection;
        private N.LdapSearchQueue _queue;
        private volatile bool _stopped;

        internal PendingSearch(LdapConnection owner, SearchRequest request, TimeSpan timeout, AsyncCallback callback, object state)
        {
            Owner = owner;
            _request = request;
            _timeout = timeout;
            _callback = callback;
            AsyncState = state;
        }

        internal LdapConnection Owner { get; }

        public object AsyncState { get; }
        public WaitHandle AsyncWaitHandle => _done;
        public bool CompletedSynchronously => false;
        public bool IsCompleted { get; private set; }

        internal void Start(N.LdapConnection connection)
        {
            _connection = connection;
            try
            {
                _queue = connection.Search(_request.DistinguishedName, (int)_request.Scope, Ldap.Normalize(_request.Filter),
                    _request.Attributes != null && _request.Attributes.Length > 0 ? _request.Attributes : null, false,
                    (N.LdapSearchQueue)null, _request.Constraints());
            }
            catch (N.LdapException e)
            {
                Owner.Finished(this);
                throw LdapException.From(e);
            }
            new Thread(Read) { IsBackground = true, Name = "LDAP search " + _request.DistinguishedName }.Start();
        }

        private void Read()
        {
            DateTime deadline = _timeout <= TimeSpan.Zero || _timeout == TimeSpan.MaxValue ? DateTime.MaxValue : DateTime.UtcNow + _timeout;
            bool persisting = !_request.Notifies; // a notification passes on only what changes after its refresh phase
            try
            {
                while (!_stopped)
                {
                    if (!_queue.isResponseReceived())
                    {
                        if (DateTime.UtcNow >= deadline)
                        {
                            Stop(false);
                            break;
                        }
                        Thread.Sleep(20);
                        continue;
                    }
                    N.LdapMessage message = _queue.getResponse();
                    if (_stopped)
                        break;
                    if (message is N.LdapSearchResult result)
                    {
                        SearchResultEntry entry = SearchRequest.Entry(result, _seen); // kept from the refresh phase on
                        if (!persisting)
                            continue;
                        lock (_entries)
                        {
                            _entries.Add(entry);
                        }
                        _callback?.Invoke(this);
                    }
                    else if (message is N.LdapIntermediateResponse intermediate)
                    {
                        persisting |= SearchRequest.RefreshDone(intermediate);
                    }
                    else if (message is N.LdapResponse && message.Type == N.LdapMessage.SEARCH_RESULT)
                    {
                        Stop(false, true);
                        break;
                    }
                }
            }
            catch (N.LdapException)
            {
                Stop(false, true); // the connection closed or was aborted
            }
        }

        internal PartialResultsCollection TakeEntries()
        {
            lock (_entries)
            {
                var taken = new PartialResultsCollection(_entries);
                _entries.Clear();
                return taken;
            }
        }

        /// <summary>
        /// Ends the search, abandoning it on the server unless it has finished there; aborted: without a last callback,
        /// else (done or timed out) with one
        /// </summary>
        internal void Stop(bool aborted, bool finished = false)
        {
            lock (_done)
            {
                if (IsCompleted)
                    return;
                IsCompleted = true;
                _stopped = true;
            }
            if (!finished)
            {
                try
                {
                    _connection.Abandon(_queue);
                }
                catch (N.LdapException)
                {
                    // already finished or disconnected
                }
            }
            Owner.Finished(this);
            _done.Set();
            if (!aborted)
                _callback?.Invoke(this);
        }
    }
}
