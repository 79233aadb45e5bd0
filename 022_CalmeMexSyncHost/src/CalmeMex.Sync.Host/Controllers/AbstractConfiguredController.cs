/*
 * Holds connection settings, credentials and a logger in static properties that every derived
 * controller shares. SetUp must run before any request reaches these controllers, because their
 * actions read the properties directly, for example calling Logger.Debug on entry.
 */
using CalmeMex.Logging;
using System;
using System.Web.Http;

namespace CalmeMex.EntraDirectory.Sync.Host.Controllers
{
    /// <summary>
    /// This class serves as the base for the configured controllers in the application.
    /// </summary>
    public abstract class AbstractConfiguredController : ApiController
    {
        /// <summary>
        /// Static, so one value serves all controller instances and requests; the private setters
        /// leave SetUp as the only writer.
        /// </summary>
        protected static int CloudDirectoryId { get; private set; }
        protected static String AccountIdentifier { get; private set; }
        protected static String ApiKey { get; private set; }
        protected static String TenantId { get; private set; }
        protected static ILogger Logger { get; private set; }
        protected static String SecurityToken { get; private set; }
        protected static String PrivateRsaKey { get; private set; }
        protected static String ClientSecret { get; private set; }
        protected static String ClientId { get; private set; }
        protected static Uri WebAppUri { get; private set; }
        /// <summary>
        /// Unlike the others its setter is protected, so derived controllers can also replace it.
        /// </summary>
        protected static Uri CustomDomain { get; set; }


        /// <summary>
        /// This method initializes the static properties of the class.
        /// </summary>
        public static void SetUp(String accountIdentifier, String apiKey, String clientId, String tenantId, String clientSecret, String securityToken, Int32 cloudDirectoryId, Uri webAppUri, String privateRsaKey, Uri customDomain, ILogger logger)
        {
            // No value is checked, so nulls are stored as given, and a later call replaces the
            // settings for all controllers at once.
            CloudDirectoryId = cloudDirectoryId;
            AccountIdentifier = accountIdentifier;
            ApiKey = apiKey;
            ClientId = clientId;
            TenantId = tenantId;
            Logger = logger;
            PrivateRsaKey = privateRsaKey;
            ClientSecret = clientSecret;
            WebAppUri = webAppUri;
            CustomDomain = customDomain;
            SecurityToken = securityToken;
        }
    }
}
