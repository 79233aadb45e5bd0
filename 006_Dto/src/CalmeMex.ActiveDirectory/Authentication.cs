/*
 * Signs the current Windows user in to a web service by Active Directory identity, either by a
 * direct AD login or by SAML single sign-on through a local Active Directory Connector, and also
 * offers a login against a caller-supplied client. DetermineParameters finds the domain with
 * GetDomainName, reads the current user and the domain from LDAP and builds AdLoginParameters. The
 * parameterless LogIn and LogInViaSamlSso overloads call it and give up when it returns null.
 * After a login that reports a nonzero PersonKeyDsiId, a fresh 2048-bit RSA key pair is made, its
 * public PEM is sent, and the returned encrypted key is decrypted into ClearPersonKeyKey with the
 * matching private key.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Crypto;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.SAML;

namespace CalmeMex.ActiveDirectory;

public class Authentication
{
    /// <summary>
    /// Client for the web service endpoints; LogInViaLocalCache and the connector calls use other
    /// clients instead.
    /// </summary>
    private readonly IApiClient2 _webAppClient;
    private readonly CalmeMex.Logging.ILogger _logger;
        
    public Authentication(IApiClient2 webAppClient,  CalmeMex.Logging.ILogger logger)
    {
        _webAppClient = webAppClient;
        _logger = logger;
    }

    /// <summary>
    /// Returns null when no domain can be found, so callers must handle null as well as an empty
    /// string.
    /// </summary>
    public static string GetDomainName()
    {
        string domainName = null;

        // When the user's domain equals the machine name, which is the case for a local account,
        // no lookup is tried and null is returned.
        if (Environment.MachineName != Environment.UserDomainName)
        {
            //try to find with local AD
            var runIpBackup = false;
            try
            {
                // Any exception here, such as from a machine that is not joined or cannot reach a
                // domain controller, switches to the IP-configuration fallback below.
                using (var domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain())
                {
                    domainName = domain.Name;
                }
            }
            catch
            {
                //something wrong, so try another approach
                runIpBackup = true;
                domainName = null;
            }

            if (runIpBackup)
            {
                try
                {
                    // Falls back to the host's DNS domain from its network settings; this may be
                    // an empty string, which DetermineParameters treats like null.
                    domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                }
                catch
                {
                    domainName = null;
                }
            }
        }

        return domainName;
    }
        
    /// <summary>
    /// Returns null when no domain is found or when any LDAP or identity call throws, because every
    /// exception is swallowed below.
    /// </summary>
    public static AdLoginParameters DetermineParameters()
    {
        AdLoginParameters loginParameters = null;

        try
        {
            var domainName = GetDomainName();

            if (!string.IsNullOrWhiteSpace(domainName))
            {
                using (var windowsIdentity = WindowsIdentity.GetCurrent())
                {
                    // Binds to the current user's directory object by SID, so no user name or path
                    // has to be known.
                    using (var userEntry = new DirectoryEntry("LDAP://<SID=" + windowsIdentity.User + ">"))
                    {
                        using (var domainEntry = new DirectoryEntry("LDAP://" + domainName))
                        {
                            // SamAccountName drops everything up to the first backslash: for
                            // "CORP\jdoe", IndexOf gives 4 and Remove(0, 5) leaves "jdoe"; a name
                            // with no backslash gives IndexOf -1, so Remove(0, 0) keeps it whole.
                            loginParameters = new AdLoginParameters
                            {
                                DomainBaseDN = domainEntry.Properties["distinguishedName"].Value as string,
                                CalmeMexUsername = userEntry.Properties["userPrincipalName"].Value as string,
                                Online = true,
                                SamAccountName = windowsIdentity.Name.Remove(0, windowsIdentity.Name.IndexOf('\\') + 1),
                                UserGuid = userEntry.Guid.ToString(),
                            };
                
                            userEntry.Close();
                            domainEntry.Close();
                        }
                    }
                }
            }
        }
        catch
        {
            //ignored
        }

        return loginParameters;
    }

    /// <summary>
    /// Returns null when the AD parameters cannot be determined, without calling the service.
    /// </summary>
    public async Task<LoginResult3> LogIn()
    {
        var loginParameters = DetermineParameters();

        if (loginParameters == null)
        {
            return null;
        }

        return await LogIn(loginParameters);
    }

    /// <summary>
    /// Returns null on null parameters, on a failed login, and also on a successful login whose
    /// person key request fails.
    /// </summary>
    public async Task<LoginResult3> LogIn(AdLoginParameters loginParameters)
    {
        LoginResult3 result = null;

        if (loginParameters != null)
        {
            var loginResult = await _webAppClient.PostAsync<AdLoginParameters, LoginResult3>("/api/v3/ad/login", loginParameters);
            if (loginResult.Successful)
            {
                result = loginResult;

                // A nonzero PersonKeyDsiId means the login is only usable with a decrypted person
                // key, so it is fetched here.
                if (result.PersonKeyDsiId != 0)
                {
                    var pemProvider = new RsaPemProvider();
                    // The private key exists only inside this provider, so the decryption below
                    // must use this same instance.
                    pemProvider.GenerateNewKeys(2048);
                    var personKeyParameters = new RequestMessageBaseParameters<PersonKeyRequestModel>
                    {
                        Payload = new PersonKeyRequestModel
                        {
                            DataSetInstanceId = loginResult.PersonKeyDsiId,
                            PartyId = loginResult.User.PartyId,
                            PublicKey = pemProvider.PublicKeyPEM
                        },
                        SystemUserIdentifier = loginResult.SystemUserIdentifier,
                        SessionIdentifier = loginResult.SessionIdentifier,
                        UserSessionId = loginResult.UserSessionId,
                    };

                    var keyResult = await _webAppClient.PostAsync<RequestMessageBaseParameters<PersonKeyRequestModel>, ApiBaseResponse<DataSetInstanceRoleModel>>("api/v2/PersonKey/RequestPersonKeyEncryptionKey", personKeyParameters);
                    if (keyResult.Successful && keyResult.Payload != null)
                    {
                        result.ClearPersonKeyKey = pemProvider.DecryptFromBase64ToString(keyResult.Payload.EncryptionKey);
                    }
                    else
                    {
                        _logger.Info("Unable to get a person key encyption key when logging in through Active Directory.");
                        // The login itself succeeded, but the result is discarded so the caller
                        // sees a failure rather than a session without its person key.
                        result = null;
                    }
                }
            }
            else
            {
                _logger.Info("Unable to log in through Active Directory.");
            }
        }
        
        return result;
    }

    /// <summary>
    /// Returns a tuple of two nulls when the AD parameters cannot be determined.
    /// </summary>
    public async Task<Tuple<LoginResult3, Uri>> LogInViaSamlSso()
    {
        var loginParameters = DetermineParameters();

        if (loginParameters == null)
        {
            return new Tuple<LoginResult3, Uri>(null, null);
        }

        return await LogInViaSamlSso(loginParameters);
    }

    /// <summary>
    /// Item2 is the connector URI; it is set from step 2 onward, so a failure in step 2 or 3
    /// returns that URI with a null login result.
    /// </summary>
    public async Task<Tuple<LoginResult3, Uri>> LogInViaSamlSso(AdLoginParameters loginParameters)
    {
        LoginResult3 result = null;
        Uri adcUri = null;

        if (loginParameters == null)
        {
            _logger.Info("No login parameters supplied.");
            return new Tuple<LoginResult3, Uri>(result, adcUri);
        }

        // 1. Fetch the local Active Directory Connector so that the SAML authnrequest is sent to it rather
        // than to the cloud service.
        var localAdcResult = await _webAppClient.FetchAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<AdDirectoryModel>>
            ("/api/v3/SystemUser/GetUserAgentFromExternalIdentifier", new RequestMessageBaseParametersV3T<string>{Payload = loginParameters.UserGuid, UseHMAC = false});
        // The connector lookup is keyed by the AD object GUID read in DetermineParameters.
        if (!localAdcResult.Successful)
        {
            _logger.Info("Unable to get information about the local Active Directory Connector for user " + loginParameters.CalmeMexUsername + " (" + localAdcResult.Result + ").");
            return new Tuple<LoginResult3, Uri>(result, adcUri);
        }
        _logger.Debug("SAML login found an Active Directory Connector at " + localAdcResult.Payload.AgentHostNameIp + ".");
        // The AccountDirectoryId from the connector lookup picks which directory's authentication
        // request is built, and it is sent again in step 3.
        var samlRequestResult = await _webAppClient.FetchAsync<RequestMessageBaseParametersV3T<int>, ApiBaseResponse<string>>
            ("/api/v3/SAML/GetSamlAuthnRequest", new RequestMessageBaseParametersV3T<int> {Payload = localAdcResult.Payload.AccountDirectoryId, UseHMAC = false});
        if (!samlRequestResult.Successful)
        {
            _logger.Info("Unable to get a SAML authentication request (" + samlRequestResult.Result + ").");
            return new Tuple<LoginResult3, Uri>(result, adcUri);
        }
        _logger.Debug("SAML login request received.");
            
        // 2. Send the authnrequest to the local AD Connector. It will validate the current user's AD credentials
        // and respond with a SAML response.
        adcUri = new Uri(localAdcResult.Payload.AgentHostNameIp, UriKind.Absolute);
        // A separate client aimed at the connector; it is kept for the person key request further
        // down.
        IApiClient2 adcClient = new ApiClient2(adcUri, true);
        var localAdcResponse = await adcClient.PostAsync<RequestMessageBaseParametersV3T<string>, ApiBaseResponse<string>>
            ("/api/SAML/ApiSSOService", new RequestMessageBaseParametersV3T<string> {Payload = samlRequestResult.Payload, UseHMAC = false});
        if (!localAdcResponse.Successful)
        {
            _logger.Info("Unable to SAML authenticate against the local Active Directory Connector (" + localAdcResponse.Result + ").");
            return new Tuple<LoginResult3, Uri>(result, adcUri);
        }
        _logger.Debug("ADC SAML authentication response received.");

        // 3. Send the SAML response to the cloud service so that it can sign us in.
        var loginResult = await _webAppClient.PostAsync<RequestMessageBaseParametersV3T<AssertionConsumerServiceRequestModel>, ApiBaseResponse<LoginResult3>>("/api/v3/SAML/ReceiveSAMLResponse", new RequestMessageBaseParametersV3T<AssertionConsumerServiceRequestModel>
        {
            Payload = new AssertionConsumerServiceRequestModel{ AccountDirectoryId = localAdcResult.Payload.AccountDirectoryId, SamlResponseXml = localAdcResponse.Payload},
            UseHMAC = false
        });
        if (!loginResult.Successful)
        {
            _logger.Info("Unable to log in through Active Directory using SAML SSO (" + loginResult.Result + ").");
            return new Tuple<LoginResult3, Uri>(result, adcUri);
        }
        // Assigned before the 2FA check, so a 2FA login returns the payload as received, without
        // the user name fallbacks or the person key.
        result = loginResult.Payload;
        
        // If this is a 2FA login, skip the remaining steps.
        if (loginResult.Payload.SingleSignOnSecondFactorRequired)
        {
            _logger.Debug("Web SAML authentication response requires 2FA.");
        }
        else
        {
            if (string.IsNullOrWhiteSpace(result.SessionIdentifier))
            {
                _logger.Warn("Web SAML authentication response doesn't contain a session identifier.");
            }

            // User name fallback order: the returned UserName, then the user's Email, then the AD
            // userPrincipalName from the login parameters.
            if (string.IsNullOrWhiteSpace(result.UserName))
            {
                result.UserName = loginResult.Payload.User.Email;
            }

            if (string.IsNullOrWhiteSpace(result.UserName))
            {
                result.UserName = loginParameters.CalmeMexUsername;
            }

            // Unlike LogIn, a failed or throwing key request is only logged here, and the result
            // is still returned without ClearPersonKeyKey.
            if (result.PersonKeyDsiId != 0)
            {
                _logger.Debug("Login awaiting person key.");
                try
                {
                    // The key request goes to the connector rather than the web service.
                    var gotPersonKeyKey = await RequestPersonKeyEncryptionKey(result, adcClient);
                    _logger.Debug((gotPersonKeyKey ? "Got" : "Didn't get") + " a person key encryption key.");
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, nameof(RequestPersonKeyEncryptionKey));
                }
            }
        }

        return new Tuple<LoginResult3, Uri>(result, adcUri);
    }


    /// <summary>
    /// Returns false and leaves ClearPersonKeyKey untouched when the call fails or has no payload;
    /// only the system user identifier goes with the request, not session identifiers.
    /// </summary>
    public async Task<bool> RequestPersonKeyEncryptionKey(LoginResult3 result, IApiClient2 adcClient)
    {
        var pemProvider = new RsaPemProvider();
        pemProvider.GenerateNewKeys(2048);

        var personKeyParameters = new RequestMessageBaseParameters<PersonKeyRequestModel>
        {
            Payload = new PersonKeyRequestModel
            {
                DataSetInstanceId = result.PersonKeyDsiId,
                PartyId = result.User.PartyId,
                PublicKey = pemProvider.PublicKeyPEM
            },
            SystemUserIdentifier = result.SystemUserIdentifier,
        };

        // Relative path on the connector client passed in; LogInViaSamlSso passes the client built
        // for the connector URI.
        var keyResult = await adcClient.PostAsync<RequestMessageBaseParameters<PersonKeyRequestModel>, ApiBaseResponse<DataSetInstanceRoleModel>>("/api/PersonKey/RequestPersonKeyEncryptionKey", personKeyParameters);
        if (keyResult.Successful && keyResult.Payload != null)
        {
            result.ClearPersonKeyKey = pemProvider.DecryptFromBase64ToString(keyResult.Payload.EncryptionKey);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The request carries only a new public key and no credentials, and the response is expected
    /// to hold the person key already encrypted with that key.
    /// </summary>
    public async Task<LoginResult3> LogInViaLocalCache(IApiClient2 apiClient2)
    {
        var pemProvider = new RsaPemProvider();
        pemProvider.GenerateNewKeys(2048);

        var loginParameters = new RequestMessageBaseParameters<PersonKeyRequestModel>
        {
            Payload = new PersonKeyRequestModel { PublicKey = pemProvider.PublicKeyPEM }
        };

        var loginResult = await apiClient2.PostAsync<RequestMessageBaseParameters<PersonKeyRequestModel>, ApiBaseResponse<LoginResult3>>
            ("/api/v3/SystemUser/LogIn", loginParameters);
        if (loginResult.Successful)
        {
            // Decrypts with the private key generated above, so this must run on the same provider
            // instance.
            loginResult.Payload.ClearPersonKeyKey = pemProvider.DecryptFromBase64ToString(loginResult.Payload.EncryptedPersonKeyKey);
            // The payload's own Successful flag is set here, since only the response wrapper
            // reported success.
            loginResult.Payload.Successful = true;
            return loginResult.Payload;
        }

        // Any unsuccessful response gives null rather than a failed result object.
        return null;
    }
}
