/*
 * Holds one process-wide set of connection and account settings for the Web API controllers that
 * derive from this class. SetUp writes every value into static storage, and the protected
 * properties read it back. As a result, each controller instance and each request sees whatever
 * the latest SetUp call stored. SetUp has to run before any derived controller reads a property:
 * until then the reference-typed values are null, AccountDirectoryId is 0 and LocalCacheEnabled is
 * false.
 */
using System;
using CalmeMex.Logging;
using System.Web.Http;

namespace CalmeMex.ActiveDirectory.Connector.Host.Controllers
{
    public abstract class AbstractConfiguredController : ApiController
    {
        /// <summary>
        /// Static, so all derived controllers share one copy instead of each instance holding its
        /// own.
        /// </summary>
        private static string _accountIdentifier;
        private static string _apiKey;
        private static string _baseDn;
        private static string _domain;
        private static string _rootQuery;
        private static string _securityToken;
        private static int _accountDirectoryId;
        private static string _accountDirectoryGuid;
        private static Uri _webAppUri;
        private static string _privateRsaKey;
        private static bool _localCacheEnabled;

        /// <summary>
        /// Replaces all eleven fields, plus CustomDomain and Logger, in one pass. A later call
        /// overwrites the values for every controller at once, including controllers already in the
        /// middle of a request, because the properties read the statics on each access.
        /// </summary>
        public static void SetUp(
            string accountIdentifier,
            string apiKey,
            string baseDn,
            string domain,
            string rootQuery,
            string securityToken,
            int accountDirectoryId,
            string accountDirectoryGuid,
            Uri webAppUri,
            string privateRsaKey,
            bool localCacheEnabled,
            Uri customDomain,
            ILogger logger)
        {
            _accountIdentifier = accountIdentifier;
            _apiKey = apiKey;
            _baseDn = baseDn;
            _domain = domain;
            _rootQuery = rootQuery;
            _securityToken = securityToken;
            _webAppUri = webAppUri;
            _accountDirectoryId = accountDirectoryId;
            _accountDirectoryGuid = accountDirectoryGuid;
            _privateRsaKey = privateRsaKey;
            _localCacheEnabled = localCacheEnabled;
            CustomDomain = customDomain;
            Logger = logger;
        }

        protected string AccountIdentifier
        {
            get { return _accountIdentifier; }
        }

        protected string ApiKey
        {
            get { return _apiKey; }
        }

        protected string BaseDn
        {
            get { return _baseDn; }
        }

        protected string Domain
        {
            get { return _domain; }
        }

        protected string RootQuery
        {
            get { return _rootQuery; }
        }

        protected string SecurityToken
        {
            get { return _securityToken; }
        }

        protected Uri WebAppUri
        {
            get { return _webAppUri; }
        }

        protected int AccountDirectoryId
        {
            get { return _accountDirectoryId; }
        }

        protected string AccountDirectoryGuid
        {
            get { return _accountDirectoryGuid; }
        }

        protected string PrivateRsaKey
        {
            get { return _privateRsaKey; }
        }
        /// <summary>
        /// Unlike the instance properties around them, these two are static, and their private
        /// setters make SetUp the only place that assigns them.
        /// </summary>
        protected static Uri CustomDomain { get; private set; }
        protected static ILogger Logger { get; private set; }

        protected bool LocalCacheEnabled
        {
            get { return _localCacheEnabled; }
        }
    }
}
