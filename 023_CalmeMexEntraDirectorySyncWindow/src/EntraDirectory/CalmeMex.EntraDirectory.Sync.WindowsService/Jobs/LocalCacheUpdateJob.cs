/*
 * Keeps a local Entity Framework cache (EdsLocalCache) in step with a remote API as a Quartz job.
 * Each run of Execute builds one API client and one new RSA key pair. It checks that the cache can
 * still decrypt what it stored, then calls the fetch steps in a fixed order joined with &&, so the
 * first step that fails or is interrupted skips the rest. Most steps page through a "changed
 * since" endpoint, apply deletions, add ID-only placeholder rows for referenced parents, upsert
 * the changed rows, and record a per-table timestamp only after the last page. An exception in any
 * step drops and recreates the cache database, and every outcome except an interrupt is posted as
 * an audit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Account;
using CalmeMex.Model.Common.Models.Auditing;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V2Api.SAML;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.Payloads;
using CalmeMex.Windows.Native;
using Newtonsoft.Json;
using Quartz;
using System.Threading.Tasks;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Jobs
{
    using CalmeMex.EntraDirectory.Sync.Host.PersistentData;
    using CalmeMex.Crypto;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    using System.Security.Cryptography;

    /// <summary>
    /// Quartz does not start this job again under the same job key while a run is still executing,
    /// so two runs of it never write the cache at the same time.
    /// </summary>
    [DisallowConcurrentExecution]
    public class LocalCacheUpdateJob : IJob
    {
        /// <summary>
        /// Public identity names under which the job and its trigger can be registered with the
        /// scheduler.
        /// </summary>
        public const string IdentityLocalCacheUpdateJob = "LocalCacheUpdate";
        public const string IdentityTriggerLocalCacheUpdateJob = "LocalCacheUpdateTrigger";

        public const int DefaultLocalCacheMaxAgeDays = 30;
        public const int DefaultLocalCacheUpdateIntervalMinutes = 15;

        /// <summary>
        /// Sets the size of the first page for every paged step. Each paged method builds its first
        /// SinceRequestModel with 0 and this value, and every later page's payload comes from the
        /// response's GetNextRequest.
        /// </summary>
        private const int PaginationTake = 20;

        /// <summary>
        /// Posts one audit record with the API key and account identifier from ServiceContext, and
        /// blocks on Wait until the post finishes. The response is discarded. A faulted task
        /// surfaces from Wait as an AggregateException, and several calls to this method sit
        /// outside Execute's try block, so such a failure ends the run.
        /// </summary>
        private static void PostAudit(IApiClient2 apiClient2, AdcBookmarkCacheAudit audit)
        {
            var request = new DeviceRequestParametersV3<AdcBookmarkCacheAudit>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = audit
            };

            apiClient2.PostAsync<DeviceRequestParametersV3<AdcBookmarkCacheAudit>, ApiBaseResponse>("/api/v3/AdcSeeding/CreateBookmarkCacheAudit", request).Wait();
        }

        /// <summary>
        /// A single logger shared by every instance. Step failures are logged as warnings, with the
        /// server's message appended through PrettyPrint.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        /// <summary>
        /// Joins a fixed description and an optional server message into one sentence. With an
        /// empty or whitespace result, trailing periods and semicolons are trimmed from the
        /// description and one period is added, so "Unable to fetch parties." comes back unchanged.
        /// Otherwise the description is kept as is and the trimmed result follows after two spaces:
        /// ("Unable to fetch parties.", "Timeout;") gives "Unable to fetch parties.  Timeout.".
        /// </summary>
        private static string PrettyPrint(string description, string result)
        {
            return string.IsNullOrWhiteSpace(result) ? $"{description.TrimEnd('.', ';')}." : $"{description}  {result.TrimEnd('.', ';')}.";
        }

        /// <summary>
        /// Moves a "since" time back five minutes so each request overlaps the window already read.
        /// A row stamped slightly before the recorded time is still requested, and the upserts make
        /// reading it twice harmless. AddMinutes throws ArgumentOutOfRangeException when the result
        /// would fall before DateTime.MinValue, which is the value used for a cache that was never
        /// updated. The catch then returns the input unchanged: MinValue stays MinValue, while
        /// 10:00 becomes 09:55.
        /// </summary>
        private static DateTime SomeTimeBefore(DateTime when)
        {
            try
            {
                return when.AddMinutes(-5);
            }
            catch
            {
                return when;
            }
        }

        /// <summary>
        /// Runs one full update pass. All work uses one EdsLocalCache context, which the using
        /// block disposes on every path, including the early return after an exception.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            // Cancelling the Quartz context calls Interrupt, which clears _canContinue. Execute
            // tests the flag between steps and each page loop tests it between pages, so a request
            // already in flight still completes and is saved before the pass stops.
            context.CancellationToken.Register(Interrupt);
            using (var localCache = new EdsLocalCache())
            {
                // The UTC start time of the pass. It is the value recorded as LastUpdate and as
                // each table's own update time, and the success audit's Duration is measured from
                // it. Because it is taken before any fetch, the next pass asks again for anything
                // that changed while this pass was running.
                var now = DateTime.UtcNow;

                // One client per pass, built from the ApiServer setting, which must be an absolute
                // URI. This runs before the try block, so a malformed setting throws out of
                // Execute without touching the cache. Windows authentication is off; instead each
                // request carries the API key and account identifier.
                IApiClient2 apiClient2 = new ApiClient2(new Uri(Properties.Settings.Default.ApiServer, UriKind.Absolute), useWindowsAuthentication: false);

                // Test ability to decrypt.
                if (string.IsNullOrEmpty(localCache.CryptoTestString))
                {
                    // On first use, a known phrase is encrypted with Crypto and stored, so
                    // CanDecrypt has something to test on later passes.
                    localCache.CryptoTestString = Crypto.Encrypt("Can you decrypt this?");
                }
                else if (!localCache.CanDecrypt)
                {
                    // When CanDecrypt reports false, the cache contents are cleared and a new test
                    // phrase is encrypted. Other values this job stores through Crypto.Encrypt,
                    // such as role encryption keys, were written the same way as the old phrase.
                    // The reset is audited and logged, and then the normal pass below refills the
                    // cache.
                    localCache.Clear();
                    localCache.CryptoTestString = Crypto.Encrypt("Can you decrypt this?");

                    var auditResult = "The local cache was reset because of a change in encryption.";
                    PostAudit(apiClient2, new AdcBookmarkCacheAudit(auditResult, true, now));
                    _logger.Info(auditResult);
                }

                // LastUpdate stays null until a pass completes every step. It drives only the
                // seeding and account settings requests; the paged steps each keep their own
                // timestamp in the cache.
                var cacheLastUpdate = localCache.LastUpdate;
                // MinValue asks for everything, and SomeTimeBefore leaves it unchanged.
                var since = DateTime.MinValue;
                if (cacheLastUpdate != null)
                {
                    since = (DateTime)cacheLastUpdate;
                    _logger.Debug($"Last update of the local cache was {cacheLastUpdate} UTC.");
                }
                else
                {
                    _logger.Debug("Need to fill the local cache for the first time.");
                }

                // A new RSA key pair is generated on every pass. Its public PEM goes out with each
                // data set instance role request, and its private PEM decrypts the keys in the
                // replies. Keys that decrypt are re-encrypted with Crypto before they are stored,
                // so they are not kept under this pass's pair.
                var rsaProvider = new RsaPemProvider();
                rsaProvider.GenerateNewKeys();

                var result = false;
                // Per-kind counters for the success audit. Each Fetch method that fills them
                // resets its pair to zero on entry and adds the Changed and Deleted counts of
                // every page. A step the chain skips leaves its pair at zero.
                uint changedParties = 0, deletedParties = 0, changedSystemUsers = 0, deletedSystemUsers = 0, changedDataSetInstances = 0, deletedDataSetInstances = 0, changedDataSetInstanceRoles = 0, deletedDataSetInstanceRoles = 0;
                try
                {
                    // A step runs only if every earlier step returned true and no interrupt has
                    // arrived. The order matters for references: parties come before party roles,
                    // system users and party settings, and templates come before data set
                    // instances and their roles. Placeholders are then needed only for IDs the
                    // cache still lacks. A step whose page loop is interrupted returns true, but
                    // the _canContinue test on the next line turns the result false.
                    result = _canContinue
                        && FetchAccount(apiClient2, localCache)
                        && FetchSeedingData(since, apiClient2, localCache);
                    result = _canContinue && result && FetchAccountSettings(since, apiClient2, localCache);
                    result = _canContinue && result && FetchParties(apiClient2, localCache, now, out changedParties, out deletedParties);
                    result = _canContinue && result && FetchPartyRoles(apiClient2, localCache, now);
                    result = _canContinue && result && FetchSystemUsers(apiClient2, localCache, now, out changedSystemUsers, out deletedSystemUsers);
                    result = _canContinue && result && FetchPartySettings(apiClient2, localCache, now);
                    result = _canContinue && result && FetchDataSetInstanceTemplates(apiClient2, localCache, now);
                    result = _canContinue && result && FetchCompiledSystemExceptions(apiClient2, localCache, now);
                    result = _canContinue && result && FetchDataSetInstances(apiClient2, localCache, now, out changedDataSetInstances, out deletedDataSetInstances);
                    result = _canContinue && result && FetchDataSetInstanceRoles(apiClient2, localCache, rsaProvider.PublicKeyPEM, rsaProvider.PrivateKeyPEM, now, out changedDataSetInstanceRoles, out deletedDataSetInstanceRoles);
                }
                catch
                {
                    // Any exception thrown by a step lands here, including a failed API call
                    // surfaced through .Result or a SaveChanges error. The database is dropped and
                    // recreated empty instead of being left partly updated, and the method returns
                    // without writing LastUpdate. The audit post here is not inside a try, so a
                    // failure to post escapes Execute.
                    localCache.Database.Delete();
                    localCache.Database.CreateIfNotExists();

                    // The audit is posted with false, the same flag as the "unable to maintain"
                    // case. The encryption reset above posts true.
                    var auditResult = "A problem happened while maintaining the local cache, so it was deleted and recreated.";
                    PostAudit(apiClient2, new AdcBookmarkCacheAudit(auditResult, false, now));
                    _logger.Warn(auditResult);
                    return;
                }

                // On success the counters, the elapsed time and whether this was the first fill
                // are posted. Only after that is LastUpdate moved forward.
                if (result)
                {
                    // Post audit.
                    var auditResult = new AdcBookmarkCacheAudit(now)
                    {
                        ChangedDataSetInstanceRoles = changedDataSetInstanceRoles,
                        ChangedDataSetInstances = changedDataSetInstances,
                        ChangedParties = changedParties,
                        ChangedSystemUsers = changedSystemUsers,
                        DeletedDataSetInstanceRoles = deletedDataSetInstanceRoles,
                        DeletedDataSetInstances = deletedDataSetInstances,
                        DeletedParties = deletedParties,
                        DeletedSystemUsers = deletedSystemUsers,
                        Duration = DateTime.UtcNow - now,
                        FirstFill = cacheLastUpdate == null
                    };

                    PostAudit(apiClient2, auditResult);
                    // LastUpdate is written only after the audit post returns. Because "now" is
                    // the start time, the next pass's seeding and account settings requests reach
                    // back to five minutes before this pass began.
                    localCache.LastUpdate = now;
                    _logger.Debug(cacheLastUpdate != null ? $"Finished updating the local cache from {cacheLastUpdate} UTC to {now} UTC." : $"Finished filling the local cache to {now} UTC.");
                }
                else
                {
                    // A false result with the flag still set means a step reported failure, such
                    // as an unsuccessful response or no account, and that failure is audited. An
                    // interrupt is only logged at debug level and is not audited.
                    if (_canContinue)
                    {
                        var auditResult = "Unable to maintain the local cache.";
                        PostAudit(apiClient2, new AdcBookmarkCacheAudit(auditResult, false, now));
                        _logger.Warn(auditResult);
                    }
                    else
                    {
                        _logger.Debug("The update of the local cache was interrupted.");
                    }
                }
            }
        }

        /// <summary>
        /// Asks the SAML account-agent-certificate endpoint for the account's certificate material.
        /// The account ID and API key travel in the payload, not in the V3 request fields the other
        /// calls use. A non-null payload is copied field by field into a new Account. Otherwise the
        /// server's message is logged and null is returned. The call blocks on .Result.
        /// </summary>
        private static Account FetchAccount(IApiClient2 apiClient2)
        {
            _logger.Trace("Fetching account.");

            Account account = null;

            var request = new RequestMessageBaseParameters<AccountAgentCertificateRequestModel>()
            {
                Payload = new AccountAgentCertificateRequestModel()
                {
                    AccountId = ServiceContext.Current.EdsSettings.AccountIdentifier,
                    ApiKey = ServiceContext.Current.EdsSettings.ApiKey
                }
            };

            var response = apiClient2.FetchAsync<RequestMessageBaseParameters<AccountAgentCertificateRequestModel>, ApiBaseResponse<AccountAssertionServiceMetadata>>("/api/v2/SAML/AccountAgentCertificate", request).Result;
            if (response.Payload != null)
            {
                account = new Account()
                {
                    AccountId = response.Payload.AccountId,
                    DecryptedEncryptionRsaCertificate = response.Payload.DecryptedEncryptionRsaCertificate,
                    DecryptedEncryptionRsaPassword = response.Payload.DecryptedEncryptionRsaPassword,
                    DecryptedEncryptionRsaPublicKey = response.Payload.DecryptedEncryptionRsaPublicKey,
                    DecryptedSigningRsaCertificate = response.Payload.DecryptedSigningRsaCertificate,
                    DecryptedSigningRsaPassword = response.Payload.DecryptedSigningRsaPassword,
                    EncryptionRsaCertificate = response.Payload.EncryptionRsaCertificate,
                    EncryptionRsaPassword = response.Payload.EncryptionRsaPassword,
                    SigningRsaCertificate = response.Payload.SigningRsaCertificate,
                    SigningRsaPassword = response.Payload.SigningRsaPassword
                };
            }
            else
            {
                _logger.Warn(PrettyPrint("Unable to fetch information about the account.", response.Result));
            }

            return account;
        }

        /// <summary>
        /// Stores the fetched account only when one was fetched and the cache holds none, so this
        /// path keeps at most one Account row. A null account leaves the cache as it is.
        /// </summary>
        private static void CommitAccount(Account account, EdsLocalCache localCache)
        {
            if (account != null && !localCache.Accounts.Any())
            {
                localCache.Accounts.Add(account);
                localCache.SaveChanges();
            }
        }

        /// <summary>
        /// The first step of every pass. An account already in the cache is reused without any
        /// request, so the account endpoint is called only while the Accounts table is empty.
        /// Returns false only when the fetch produced no account, and that stops the whole chain
        /// before any other data is requested.
        /// </summary>
        private bool FetchAccount(IApiClient2 apiClient2, EdsLocalCache localCache)
        {
            if (localCache.Accounts.Any())
            {
                return true;
            }

            var account = FetchAccount(apiClient2);

            CommitAccount(account, localCache);

            return account != null;
        }

        /// <summary>
        /// Sends a single unpaged request for account settings changed since the pass-wide "since"
        /// time less five minutes. Deleted IDs are removed and saved first. Each changed setting
        /// then updates the row with the same AccountSettingId or is added, and all of them are
        /// saved together. This step stores no timestamp of its own, so its window moves only when
        /// LastUpdate does, which needs every step to succeed.
        /// </summary>
        private bool FetchAccountSettings(DateTime since, IApiClient2 apiClient2, EdsLocalCache localCache)
        {
            _logger.Trace("Fetching account settings.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(since))
            };

            var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<AccountSettingsSinceResponseModel>>("/api/v3/account/FetchAccountSettingsSince", request).Result;
            if (response.Successful)
            {
                if (response.Payload.Deleted.Any())
                {
                    // Only cached rows whose IDs are in the deleted list are removed. Deleted IDs
                    // the cache never held have no effect.
                    localCache.AccountSettings.RemoveRange(localCache.AccountSettings.Where(o => response.Payload.Deleted.Contains(o.AccountSettingId)));
                    localCache.SaveChanges();
                }

                foreach (var changedAccountSetting in response.Payload.Changed)
                {
                    // The upsert pattern used throughout this class: each changed item is looked
                    // up by its server ID with its own query. A match is overwritten field by
                    // field, and no match adds a new row that keeps the server's ID.
                    var accountSetting = localCache.AccountSettings.FirstOrDefault(o => o.AccountSettingId == changedAccountSetting.AccountSettingId);
                    if (accountSetting != null)
                    {
                        accountSetting.AccountSettingTypeId = changedAccountSetting.AccountSettingTypeId;
                        accountSetting.ValueInt = changedAccountSetting.ValueInt;
                        accountSetting.ValueText = changedAccountSetting.ValueText;
                    }
                    else
                    {
                        localCache.AccountSettings.Add(new AccountSetting()
                        {
                            AccountSettingId = changedAccountSetting.AccountSettingId,
                            AccountSettingTypeId = changedAccountSetting.AccountSettingTypeId,
                            ValueInt = changedAccountSetting.ValueInt,
                            ValueText = changedAccountSetting.ValueText
                        });
                    }
                }

                localCache.SaveChanges();
                return true;
            }
            else
            {
                _logger.Warn(PrettyPrint("Unable to fetch account settings.", response.Result));
                return false;
            }
        }

        /// <summary>
        /// Pages through data set instances changed since this table's own timestamp less five
        /// minutes. Each page is processed and saved before the next page is requested. Deletions
        /// come first, then ID-only placeholders for templates the changed instances point at, then
        /// an upsert of each instance with its element values replaced. The page counts are added
        /// to the out totals.
        /// </summary>
        private bool FetchDataSetInstances(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace("Fetching data set instances.");

            changed = 0;
            deleted = 0;

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstancesUpdate), 0, PaginationTake)
            };

            // Loops until GetNextRequest returns null or an interrupt breaks out. An unsuccessful
            // page returns false at once; earlier pages stay saved, but the table timestamp is
            // unchanged, so the next pass asks for the same window again.
            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetInstancesSinceResponseModel>>("/api/v3/DataSetInstance/FetchDataSetInstancesSince", request).Result;
                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        localCache.DataSetInstances.RemoveRange(localCache.DataSetInstances.Where(o => response.Payload.Deleted.Contains(o.DataSetInstanceId)));
                        localCache.SaveChanges();
                    }

                    // Collects the template IDs this page refers to, skipping null references and
                    // collapsing duplicates. The IDs already cached are queried, and the
                    // difference gets placeholder templates that hold only the ID. These are saved
                    // before the instances, so every template reference already exists locally.
                    // Example: instances pointing at templates 4, 7 and 7, with only 4 cached,
                    // give useIds {4, 7}, missingIds {7} and one placeholder.
                    var useIds = response.Payload.Changed.Where(o => o.DataSetInstanceTemplateId != null).Select(o => (int)o.DataSetInstanceTemplateId).Distinct();
                    var haveIds = localCache.DataSetInstanceTemplates.Where(o => useIds.Contains(o.DataSetInstanceTemplateId)).Select(o => o.DataSetInstanceTemplateId);
                    var missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.DataSetInstanceTemplates.Add(new DataSetInstanceTemplate()
                            {
                                DataSetInstanceTemplateId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    foreach (var changedDataSetInstance in response.Payload.Changed)
                    {
                        // A placeholder instance added by the role step on an earlier pass is
                        // found here and filled in with the full row.
                        var dataSetInstance = localCache.DataSetInstances.FirstOrDefault(o => o.DataSetInstanceId == changedDataSetInstance.DataSetInstanceId);
                        if (dataSetInstance != null)
                        {
                            dataSetInstance.DataSetId = changedDataSetInstance.DataSetId;
                            dataSetInstance.DataSetInstanceStatusId = changedDataSetInstance.DataSetInstanceStatusId;
                            dataSetInstance.DataSetInstanceTemplateId = changedDataSetInstance.DataSetInstanceTemplateId;
                            dataSetInstance.Disabled = changedDataSetInstance.Disabled;
                        }
                        else
                        {
                            localCache.DataSetInstances.Add(new DataSetInstance()
                            {
                                DataSetId = changedDataSetInstance.DataSetId,
                                DataSetInstanceId = changedDataSetInstance.DataSetInstanceId,
                                DataSetInstanceStatusId = changedDataSetInstance.DataSetInstanceStatusId,
                                DataSetInstanceTemplateId = changedDataSetInstance.DataSetInstanceTemplateId,
                                Disabled = changedDataSetInstance.Disabled
                            });
                        }

                        // Element values of a changed instance are replaced, not merged. All
                        // cached elements for that instance are removed and the page's list is
                        // added back, so an element the server no longer lists disappears. The
                        // element rows take the instance's ID from the parent item, not from the
                        // element itself.
                        localCache.DataElementInstances.RemoveRange(localCache.DataElementInstances.Where(o => o.DataSetInstanceId == changedDataSetInstance.DataSetInstanceId));
                        foreach (var changedDataElementInstance in changedDataSetInstance.DataElementInstances)
                        {
                            localCache.DataElementInstances.Add(new DataElementInstance()
                            {
                                DataElementId = changedDataElementInstance.DataElementId,
                                DataElementInstanceId = changedDataElementInstance.DataElementInstanceId,
                                DataSetInstanceId = changedDataSetInstance.DataSetInstanceId,
                                Name = changedDataElementInstance.Name,
                                Value = changedDataElementInstance.Value
                            });
                        }
                    }

                    // One save per page commits the instance upserts and element replacements
                    // together.
                    localCache.SaveChanges();

                    // The counts come from the response lists, not from local effects. A deleted
                    // ID the cache never held still adds one to deleted.
                    changed += (uint)response.Payload.Changed.Count;
                    deleted += (uint)response.Payload.Deleted.Count;

                    // A fresh request carries only the credentials. Its payload is filled from
                    // GetNextRequest below, so nothing set on the previous payload carries over.
                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    // On interrupt the loop ends and the method still returns true, but the
                    // timestamp is not advanced. The next pass therefore starts this window from
                    // the same point.
                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        // A null next request marks the last page and ends the while loop at its
                        // condition.
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            // Reached only after the last page, so a window that was only partly
                            // read is never recorded as done.
                            localCache.DataSetInstancesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch data set instances.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Decrypts one base64 value with the pass's private key using OAEP padding (the true
        /// argument) and returns the plaintext as base64. On any failure, such as text that is not
        /// base64 or was encrypted for another key, the input is returned unchanged. The caller
        /// then passes it through Crypto.Encrypt exactly as it would a decrypted key.
        /// </summary>
        private static string Decrypt(RSACryptoServiceProvider provider, string encrypted)
        {
            try
            {
                return Convert.ToBase64String(provider.Decrypt(Convert.FromBase64String(encrypted), true));
            }
            catch
            {
                return encrypted;
            }
        }

        /// <summary>
        /// Pages through data set instance roles like the other paged steps, with two additions.
        /// Each request carries the pass's public key PEM, and each non-empty encryption key in a
        /// reply is decrypted with the matching private key and re-encrypted with Crypto before it
        /// is stored. Placeholders are added both for the data set instances and for the parties
        /// the roles refer to.
        /// </summary>
        private bool FetchDataSetInstanceRoles(IApiClient2 apiClient2, EdsLocalCache localCache, string publicKeyPem, string privateKeyPem, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace("Fetching data set instance roles.");

            changed = 0;
            deleted = 0;

            // The private PEM is loaded into this provider once, and the provider then serves
            // every page of this step.
            RSACryptoServiceProvider agentRsaProvider = new RSACryptoServiceProvider();
            agentRsaProvider.LoadPrivateKeyPEM(privateKeyPem);

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstanceRolesUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                // The public key is set again on each page's payload, including the ones built by
                // GetNextRequest, because the request is rebuilt after every page.
                request.Payload.PublicKeyPem = publicKeyPem;
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetInstanceRolesSinceResponseModel>>("/api/v3/DataSetInstance/FetchDataSetInstanceRolesSince", request).Result;
                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        // Role deletions are applied by DataSetInstanceRoleId. Roles tied to a
                        // deleted party may already be gone, since the party step removes them.
                        localCache.DataSetInstanceRoles.RemoveRange(localCache.DataSetInstanceRoles.Where(o => response.Payload.Deleted.Contains(o.DataSetInstanceRoleId)));
                        localCache.SaveChanges();
                    }

                    // Collects the data set instances these roles belong to. Instances the cache
                    // lacks are added with only their ID and a data set ID, so the roles saved
                    // below have a local instance to point at. Example: roles on instances 10 and
                    // 12, with only 10 cached, add instance 12.
                    var useIds = response.Payload.Changed.Select(o => o.DataSetInstanceId).Distinct();
                    var haveIds = localCache.DataSetInstances.Where(o => useIds.Contains(o.DataSetInstanceId)).Select(o => o.DataSetInstanceId);
                    var missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        // FirstOrDefault without ordering takes whichever cached data set the
                        // query returns first. The placeholder gets that data set's ID, or 0 when
                        // the DataSets table is empty. Data sets are stored by the seeding step
                        // near the start of the pass.
                        var dataSet = localCache.DataSets.FirstOrDefault();
                        var dataSetId = dataSet != null ? dataSet.DataSetId : 0;

                        foreach (var missingId in missingIds)
                        {
                            localCache.DataSetInstances.Add(new DataSetInstance
                            {
                                DataSetId = dataSetId,
                                DataSetInstanceId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Both ends of every role are gathered with Union, which already removes
                    // duplicates, and parties missing from the cache get ID-only placeholders. The
                    // variables can be reused because both sets are plain int IDs.
                    useIds = response.Payload.Changed.Select(o => o.FromPartyId).Union(response.Payload.Changed.Select(o => o.ToPartyId)).Distinct();
                    haveIds = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    foreach (var changedDataSetInstanceRole in response.Payload.Changed)
                    {
                        var dataSetInstanceRole = localCache.DataSetInstanceRoles.FirstOrDefault(o => o.DataSetInstanceRoleId == changedDataSetInstanceRole.DataSetInstanceRoleId);
                        if (dataSetInstanceRole != null)
                        {
                            dataSetInstanceRole.DataSetInstanceId = changedDataSetInstanceRole.DataSetInstanceId;
                            dataSetInstanceRole.DataSetInstanceRoleTypeId = changedDataSetInstanceRole.DataSetInstanceRoleTypeId;
                            // A null or empty key is stored as received. Any other key goes
                            // through Decrypt with the pass's private key and then Crypto.Encrypt,
                            // so the cache holds it under the local encryption that the
                            // CryptoTestString check in Execute guards.
                            dataSetInstanceRole.EncryptionKey = string.IsNullOrEmpty(changedDataSetInstanceRole.EncryptionKey) ? changedDataSetInstanceRole.EncryptionKey : Crypto.Encrypt(Decrypt(agentRsaProvider, changedDataSetInstanceRole.EncryptionKey));
                            dataSetInstanceRole.EndDate = changedDataSetInstanceRole.EndDate;
                            dataSetInstanceRole.FromPartyId = changedDataSetInstanceRole.FromPartyId;
                            dataSetInstanceRole.KeyStatusId = changedDataSetInstanceRole.KeyStatusId;
                            dataSetInstanceRole.Permissions = changedDataSetInstanceRole.Permissions;
                            dataSetInstanceRole.StartDate = changedDataSetInstanceRole.StartDate;
                            dataSetInstanceRole.ToPartyId = changedDataSetInstanceRole.ToPartyId;
                            dataSetInstanceRole.UserSecureAuthenticationId = changedDataSetInstanceRole.UserSecureAuthenticationId;
                        }
                        else
                        {
                            localCache.DataSetInstanceRoles.Add(new DataSetInstanceRole()
                            {
                                DataSetInstanceId = changedDataSetInstanceRole.DataSetInstanceId,
                                DataSetInstanceRoleId = changedDataSetInstanceRole.DataSetInstanceRoleId,
                                DataSetInstanceRoleTypeId = changedDataSetInstanceRole.DataSetInstanceRoleTypeId,
                                EncryptionKey = string.IsNullOrEmpty(changedDataSetInstanceRole.EncryptionKey) ? changedDataSetInstanceRole.EncryptionKey : Crypto.Encrypt(Decrypt(agentRsaProvider, changedDataSetInstanceRole.EncryptionKey)),
                                EndDate = changedDataSetInstanceRole.EndDate,
                                FromPartyId = changedDataSetInstanceRole.FromPartyId,
                                KeyStatusId = changedDataSetInstanceRole.KeyStatusId,
                                Permissions = changedDataSetInstanceRole.Permissions,
                                StartDate = changedDataSetInstanceRole.StartDate,
                                ToPartyId = changedDataSetInstanceRole.ToPartyId,
                                UserSecureAuthenticationId = changedDataSetInstanceRole.UserSecureAuthenticationId
                            });
                        }
                    }

                    // One save commits all role upserts of the page.
                    localCache.SaveChanges();

                    changed += (uint)response.Payload.Changed.Count;
                    deleted += (uint)response.Payload.Deleted.Count;

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            // This is the last step of the chain, and Execute has already read
                            // _canContinue before calling it. An interrupt during its pages
                            // therefore still leaves the result true there, while this timestamp
                            // stays where it was.
                            localCache.DataSetInstanceRolesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch data set instance roles.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Applies one page of template changes. Both the template step and the compiled system
        /// exception step use it, because both return DataSetTemplatesSinceResponseModel. Deletions
        /// come first, one ID at a time, each saved on its own. Then missing parent templates get
        /// placeholders, and each changed template is upserted with its child actions and element
        /// instances replaced, saved template by template.
        /// </summary>
        private static void ManageDataSetInstanceTemplates(EdsLocalCache localCache, DataSetTemplatesSinceResponseModel templatesToManage)
        {
            foreach (var deletedDataSetInstanceTemplateId in templatesToManage.Deleted)
            {
                // Every cached instance and child template that pointed at the deleted ID has that
                // reference set to null before the template is removed. No cached row is left
                // pointing at a deleted template.
                foreach (var dataSetInstance in localCache.DataSetInstances.Where(o => o.DataSetInstanceTemplateId == deletedDataSetInstanceTemplateId))
                {
                    dataSetInstance.DataSetInstanceTemplateId = null;
                }

                foreach (var dataSetInstanceTemplate in localCache.DataSetInstanceTemplates.Where(o => o.ParentDataSetInstanceTemplateId == deletedDataSetInstanceTemplateId))
                {
                    dataSetInstanceTemplate.ParentDataSetInstanceTemplateId = null;
                }

                // A deleted ID the cache does not hold still has its references cleared; only the
                // removal itself is skipped.
                var parent = localCache.DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == deletedDataSetInstanceTemplateId);
                if (parent != null)
                {
                    localCache.DataSetInstanceTemplates.Remove(parent);
                }

                localCache.SaveChanges();
            }

            // Gathers the parent template IDs named by the changed templates. Any parent not yet
            // cached gets a placeholder holding only the ID and a data set ID, and these are saved
            // before the upserts. Example: changed template 8 with parent 3, when 3 is not cached,
            // adds template 3 first. If template 3 is itself among the changed templates on the
            // page, the upsert below finds the placeholder and fills it in.
            var useIds = templatesToManage.Changed.Where(o => o.ParentDataSetInstanceTemplateId != null).Select(o => (int)o.ParentDataSetInstanceTemplateId).Distinct();
            var haveIds = localCache.DataSetInstanceTemplates.Where(o => useIds.Contains(o.DataSetInstanceTemplateId)).Select(o => o.DataSetInstanceTemplateId);
            var missingIds = useIds.Except(haveIds);
            if (missingIds.Any())
            {
                var dataSet = localCache.DataSets.FirstOrDefault();
                // As in the role step, the data set ID is the first cached data set's ID, or 0
                // when there is none.
                var dataSetId = dataSet != null ? dataSet.DataSetId : 0;

                foreach (var missingId in missingIds)
                {
                    localCache.DataSetInstanceTemplates.Add(new DataSetInstanceTemplate()
                    {
                        DataSetId = dataSetId,
                        DataSetInstanceTemplateId = missingId
                    });
                }
                localCache.SaveChanges();
            }

            foreach (var changedDataSetInstanceTemplate in templatesToManage.Changed)
            {
                var dataSetInstanceTemplate = localCache.DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId);
                if (dataSetInstanceTemplate != null)
                {
                    dataSetInstanceTemplate.AccountDataSetId = changedDataSetInstanceTemplate.AccountDataSetId;
                    dataSetInstanceTemplate.AccountTemplateGroupCredentialId = changedDataSetInstanceTemplate.AccountTemplateGroupCredentialId;
                    dataSetInstanceTemplate.AllowVaultLaunch = changedDataSetInstanceTemplate.AllowVaultLaunch;
                    dataSetInstanceTemplate.CredentialsRequired = changedDataSetInstanceTemplate.CredentialsRequired;
                    dataSetInstanceTemplate.DataSetId = changedDataSetInstanceTemplate.DataSetId;
                    dataSetInstanceTemplate.DataSetInstanceTemplateStatusId = changedDataSetInstanceTemplate.DataSetInstanceTemplateStatusId;
                    dataSetInstanceTemplate.Description = changedDataSetInstanceTemplate.Description;
                    // The response's DomainName goes into the local Domain field.
                    dataSetInstanceTemplate.Domain = changedDataSetInstanceTemplate.DomainName;
                    dataSetInstanceTemplate.Name = changedDataSetInstanceTemplate.Name;
                    dataSetInstanceTemplate.ParentDataSetInstanceTemplateId = changedDataSetInstanceTemplate.ParentDataSetInstanceTemplateId;
                    dataSetInstanceTemplate.Permissions = changedDataSetInstanceTemplate.Permissions;
                    dataSetInstanceTemplate.ServiceId = changedDataSetInstanceTemplate.ServiceId;
                    dataSetInstanceTemplate.TemplateStatusId = changedDataSetInstanceTemplate.TemplateStatusId;
                    dataSetInstanceTemplate.TemplateTypeId = changedDataSetInstanceTemplate.TemplateTypeId;
                }
                else
                {
                    localCache.DataSetInstanceTemplates.Add(new DataSetInstanceTemplate()
                    {
                        AccountDataSetId = changedDataSetInstanceTemplate.AccountDataSetId,
                        AccountTemplateGroupCredentialId = changedDataSetInstanceTemplate.AccountTemplateGroupCredentialId,
                        AllowVaultLaunch = changedDataSetInstanceTemplate.AllowVaultLaunch,
                        CredentialsRequired = changedDataSetInstanceTemplate.CredentialsRequired,
                        DataSetId = changedDataSetInstanceTemplate.DataSetId,
                        DataSetInstanceTemplateId = changedDataSetInstanceTemplate.DataSetInstanceTemplateId,
                        DataSetInstanceTemplateStatusId = changedDataSetInstanceTemplate.DataSetInstanceTemplateStatusId,
                        Description = changedDataSetInstanceTemplate.Description,
                        Domain = changedDataSetInstanceTemplate.DomainName,
                        Name = changedDataSetInstanceTemplate.Name,
                        ParentDataSetInstanceTemplateId = changedDataSetInstanceTemplate.ParentDataSetInstanceTemplateId,
                        Permissions = changedDataSetInstanceTemplate.Permissions,
                        ServiceId = changedDataSetInstanceTemplate.ServiceId,
                        TemplateStatusId = changedDataSetInstanceTemplate.TemplateStatusId,
                        TemplateTypeId = changedDataSetInstanceTemplate.TemplateTypeId
                    });
                }

                // Child actions and element instances are replaced for each changed template. The
                // cached rows for that template ID are removed and the response's lists are added,
                // so the local set matches the response exactly.
                localCache.TemplateChildActions.RemoveRange(localCache.TemplateChildActions.Where(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId));
                foreach (var templateChildAction in changedDataSetInstanceTemplate.TemplateChildActions)
                {
                    localCache.TemplateChildActions.Add(new TemplateChildAction()
                    {
                        AutoTypeExpression = templateChildAction.AutoTypeExpression,
                        CaptionMatchRegexTemplate = templateChildAction.CaptionMatchRegexTemplate,
                        CaptionTitle = templateChildAction.CaptionTitle,
                        ChildActionTriggerId = templateChildAction.ChildActionTriggerId,
                        ChildActionTypeId = templateChildAction.ChildActionTypeId,
                        DataSetInstanceTemplateId = changedDataSetInstanceTemplate.DataSetInstanceTemplateId,
                        Description = templateChildAction.Description,
                        Name = templateChildAction.Name,
                        ParentTemplateChildActionId = templateChildAction.ParentTemplateChildActionId,
                        TemplateChildActionId = templateChildAction.TemplateChildActionId,
                        URI = templateChildAction.URI
                    });
                }

                localCache.TemplateElementInstances.RemoveRange(localCache.TemplateElementInstances.Where(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId));
                foreach (var templateElementInstance in changedDataSetInstanceTemplate.TemplateElementInstances)
                {
                    localCache.TemplateElementInstances.Add(new TemplateElementInstance()
                    {
                        DataElementId = templateElementInstance.DataElementId,
                        DataSetInstanceTemplateId = changedDataSetInstanceTemplate.DataSetInstanceTemplateId,
                        FloatValue = templateElementInstance.FloatValue,
                        IntValue = templateElementInstance.IntValue,
                        TemplateElementInstanceId = templateElementInstance.TemplateElementInstanceId,
                        Value = templateElementInstance.Value
                    });
                }

                // Saved per template rather than once per page, so each template's upsert and
                // replaced children are committed together.
                localCache.SaveChanges();
            }
        }

        /// <summary>
        /// Paged fetch of data set instance templates. All row handling happens in
        /// ManageDataSetInstanceTemplates. DataSetInstanceTemplatesUpdate is advanced only after
        /// the final page. Unlike the other steps, this one writes no trace line on entry.
        /// </summary>
        private bool FetchDataSetInstanceTemplates(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now)
        {
            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstanceTemplatesUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetTemplatesSinceResponseModel>>("/api/v3/DataSetInstanceTemplate/FetchDataSetTemplatesSince", request).Result;
                if (response.Successful)
                {
                    // The helper saves as it goes, so an exception inside it leaves earlier
                    // deletions and templates of the page committed until Execute's catch drops
                    // the database.
                    ManageDataSetInstanceTemplates(localCache, response.Payload);

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            localCache.DataSetInstanceTemplatesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch data set instance templates.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same shape as the template step, but it reads the compiled system exceptions endpoint.
        /// The results go into the same DataSetInstanceTemplates set through the same helper.
        /// Progress is tracked separately in CompiledSystemExceptionsUpdate, so each of the two
        /// steps moves its own window.
        /// </summary>
        private bool FetchCompiledSystemExceptions(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now)
        {
            _logger.Trace("Fetching compiled system exceptions.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.CompiledSystemExceptionsUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetTemplatesSinceResponseModel>>("/api/v3/DataSetInstanceTemplate/FetchCompiledSystemExceptionsSince", request).Result;
                if (response.Successful)
                {
                    ManageDataSetInstanceTemplates(localCache, response.Payload);

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            // Only this step's timestamp moves here.
                            // DataSetInstanceTemplatesUpdate is left as the template step set it.
                            localCache.CompiledSystemExceptionsUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch compiled system exceptions.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pages through parties. A deleted party is removed together with every data set instance
        /// role and party role that names it on either side, and all deletions of the page are
        /// saved together before the upserts. Changed parties are upserted by PartyId, which also
        /// fills in placeholder parties added by later steps on earlier passes.
        /// </summary>
        private bool FetchParties(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace("Fetching parties.");

            changed = 0;
            deleted = 0;

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartiesUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartiesSinceResponseModel>>("/api/v3/Party/FetchPartiesSince", request).Result;
                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        foreach (var deletedPartyId in response.Payload.Deleted)
                        {
                            var party = localCache.Parties.FirstOrDefault(o => o.PartyId == deletedPartyId);
                            if (party != null)
                            {
                                localCache.Parties.Remove(party);
                            }
                            // This runs even when the party itself was not cached, so roles that
                            // still name that ID are cleared anyway.
                            localCache.DataSetInstanceRoles.RemoveRange(localCache.DataSetInstanceRoles.Where(o => o.FromPartyId == deletedPartyId || o.ToPartyId == deletedPartyId));
                            localCache.PartyRoles.RemoveRange(localCache.PartyRoles.Where(o => o.FromPartyId == deletedPartyId || o.ToPartyId == deletedPartyId));
                        }

                        localCache.SaveChanges();
                    }

                    foreach (var party in response.Payload.Changed)
                    {
                        var localParty = localCache.Parties.FirstOrDefault(o => o.PartyId == party.PartyId);
                        if (localParty != null)
                        {
                            localParty.EncryptionVersion = party.EncryptionVersion;
                            localParty.ExternalGUID = party.ExternalGUID;
                            localParty.ExternalIdentifier = party.ExternalIdentifier;
                            localParty.Name = party.Name;
                            localParty.PartyTypeId = party.PartyTypeId;
                            // Key material is copied exactly as received: the encrypted private
                            // key, the public key and the base64 salt. Unlike role encryption
                            // keys, it is not passed through Crypto.
                            localParty.PrivateRsaKey = party.EncryptedPrivateKey;
                            localParty.PublicRsaKey = party.PublicKey;
                            localParty.Salt = party.PartySaltBase64;
                        }
                        else
                        {
                            localCache.Parties.Add(new Party()
                            {
                                EncryptionVersion = party.EncryptionVersion,
                                ExternalGUID = party.ExternalGUID,
                                ExternalIdentifier = party.ExternalIdentifier,
                                Name = party.Name,
                                PartyId = party.PartyId,
                                PartyTypeId = party.PartyTypeId,
                                PrivateRsaKey = party.EncryptedPrivateKey,
                                PublicRsaKey = party.PublicKey,
                                Salt = party.PartySaltBase64
                            });
                        }
                    }

                    // One save per page commits the party upserts.
                    localCache.SaveChanges();

                    changed += (uint)response.Payload.Changed.Count;
                    deleted += (uint)response.Payload.Deleted.Count;

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            localCache.PartiesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch parties.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pages through party roles. Deletions are applied by PartyRoleId, placeholder parties are
        /// added for any From or To party not cached, and then each role is upserted by
        /// PartyRoleId. This step keeps no counters for the audit.
        /// </summary>
        private bool FetchPartyRoles(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now)
        {
            _logger.Trace("Fetching party roles.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartyRolesUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartyRolesSinceResponseModel>>("/api/v3/Party/FetchPartyRolesSince", request).Result;
                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        localCache.PartyRoles.RemoveRange(localCache.PartyRoles.Where(o => response.Payload.Deleted.Contains(o.PartyRoleId)));
                        localCache.SaveChanges();
                    }

                    // Example: roles 1→2 and 2→5, with parties 1 and 2 cached, give useIds {1, 2,
                    // 5}, haveIds {1, 2} and one placeholder party, 5.
                    var useIds = response.Payload.Changed.Select(o => o.FromPartyId).Union(response.Payload.Changed.Select(o => o.ToPartyId)).Distinct();
                    var haveIds = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    foreach (var changedPartyRole in response.Payload.Changed)
                    {
                        var partyRole = localCache.PartyRoles.FirstOrDefault(o => o.PartyRoleId == changedPartyRole.PartyRoleId);
                        if (partyRole != null)
                        {
                            partyRole.FromPartyId = changedPartyRole.FromPartyId;
                            partyRole.PartyRoleTypeId = changedPartyRole.PartyRoleTypeId;
                            partyRole.ToPartyId = changedPartyRole.ToPartyId;
                        }
                        else
                        {
                            localCache.PartyRoles.Add(new PartyRole()
                            {
                                FromPartyId = changedPartyRole.FromPartyId,
                                PartyRoleId = changedPartyRole.PartyRoleId,
                                PartyRoleTypeId = changedPartyRole.PartyRoleTypeId,
                                ToPartyId = changedPartyRole.ToPartyId
                            });
                        }
                    }

                    // One save per page commits the role upserts after the placeholders were saved
                    // above.
                    localCache.SaveChanges();

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            localCache.PartyRolesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch party roles.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Pages through party settings. Deletions are applied by PartySettingId, placeholder
        /// parties are added for the owning party IDs, and each setting is upserted by
        /// PartySettingId.
        /// </summary>
        private bool FetchPartySettings(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now)
        {
            _logger.Trace("Fetching party settings.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartySettingsUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartySettingsSinceResponseModel>>("api/v3/PartyPreferences/FetchPartySettingsSince", request).Result;
                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        localCache.PartySettings.RemoveRange(localCache.PartySettings.Where(o => response.Payload.Deleted.Contains(o.PartySettingId)));
                        localCache.SaveChanges();
                    }

                    // Each changed setting names one owning party. Duplicates are collapsed before
                    // the cached parties are queried.
                    var useIds = response.Payload.Changed.Select(o => o.PartyId).Distinct();
                    var haveIds = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Party()
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    foreach (var changedPartySetting in response.Payload.Changed)
                    {
                        var partySetting = localCache.PartySettings.FirstOrDefault(o => o.PartySettingId == changedPartySetting.PartySettingId);
                        if (partySetting != null)
                        {
                            partySetting.Metadata = changedPartySetting.Metadata;
                            partySetting.PartyId = changedPartySetting.PartyId;
                            // The response's setting type is cast to int for the local column.
                            partySetting.PartySettingTypeId = (int)changedPartySetting.PartySettingTypeId;
                            partySetting.ValueInt = changedPartySetting.ValueInt;
                            partySetting.ValueText = changedPartySetting.ValueText;
                        }
                        else
                        {
                            localCache.PartySettings.Add(new PartySetting()
                            {
                                Metadata = changedPartySetting.Metadata,
                                PartyId = changedPartySetting.PartyId,
                                PartySettingId = changedPartySetting.PartySettingId,
                                PartySettingTypeId = (int)changedPartySetting.PartySettingTypeId,
                                ValueInt = changedPartySetting.ValueInt,
                                ValueText = changedPartySetting.ValueText
                            });
                        }
                    }

                    localCache.SaveChanges();

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            localCache.PartySettingsUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch party settings.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends a single unpaged request for reference data changed since the pass-wide "since"
        /// time less five minutes. It covers account setting types, data elements, data sets, party
        /// setting types and setting type areas, each upserted by ID. Nothing is deleted here, and
        /// all five lists are committed in one SaveChanges at the end. Because this runs right
        /// after the account step, later placeholders can take their data set ID from the data sets
        /// stored here.
        /// </summary>
        private bool FetchSeedingData(DateTime since, IApiClient2 apiClient2, EdsLocalCache localCache)
        {
            _logger.Trace("Fetching seeding data.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(since))
            };

            var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<SeedingSinceResponseModel>>("/api/v3/AdcSeeding/FetchSeedingSince", request).Result;
            if (response.Successful)
            {
                // Account setting types carry a SettingTypeAreaId, but areas are upserted later in
                // this method. All five lists reach the database in the single save below.
                foreach (var accountSettingType in response.Payload.AccountSettingTypes)
                {
                    var localAccountSettingType = localCache.AccountSettingTypes.FirstOrDefault(o => o.AccountSettingTypeId == accountSettingType.AccountSettingTypeId);
                    if (localAccountSettingType != null)
                    {
                        localAccountSettingType.Code = accountSettingType.Code;
                        localAccountSettingType.DefaultValueInt = accountSettingType.DefaultValueInt;
                        localAccountSettingType.DefaultValueText = accountSettingType.DefaultValueText;
                        localAccountSettingType.Description = accountSettingType.Description;
                        localAccountSettingType.Name = accountSettingType.Name;
                        localAccountSettingType.SettingTypeAreaId = accountSettingType.SettingTypeAreaId;
                    }
                    else
                    {
                        localCache.AccountSettingTypes.Add(new AccountSettingType()
                        {
                            AccountSettingTypeId = accountSettingType.AccountSettingTypeId,
                            Code = accountSettingType.Code,
                            DefaultValueInt = accountSettingType.DefaultValueInt,
                            DefaultValueText = accountSettingType.DefaultValueText,
                            Description = accountSettingType.Description,
                            Name = accountSettingType.Name,
                            SettingTypeAreaId = accountSettingType.SettingTypeAreaId
                        });
                    }
                }

                foreach (var dataElement in response.Payload.DataElements)
                {
                    var localDataElement = localCache.DataElements.FirstOrDefault(o => o.DataElementId == dataElement.DataElementId);
                    if (localDataElement != null)
                    {
                        localDataElement.DataElementTypeId = dataElement.DataElementTypeId;
                        localDataElement.DataSetId = dataElement.DataSetId;
                        localDataElement.Description = dataElement.Description;
                        localDataElement.DisplayOrder = dataElement.DisplayOrder;
                        localDataElement.IsEncrypted = dataElement.IsEncrypted;
                        localDataElement.IsHidden = dataElement.IsHidden;
                        localDataElement.IsRequired = dataElement.IsRequired;
                        localDataElement.Name = dataElement.Name;
                    }
                    else
                    {
                        localCache.DataElements.Add(new DataElement()
                        {
                            DataElementId = dataElement.DataElementId,
                            DataElementTypeId = dataElement.DataElementTypeId,
                            DataSetId = dataElement.DataSetId,
                            Description = dataElement.Description,
                            DisplayOrder = dataElement.DisplayOrder,
                            IsEncrypted = dataElement.IsEncrypted,
                            IsHidden = dataElement.IsHidden,
                            IsRequired = dataElement.IsRequired,
                            Name = dataElement.Name
                        });
                    }
                }

                foreach (var dataSet in response.Payload.DataSets)
                {
                    var localDataSet = localCache.DataSets.FirstOrDefault(o => o.DataSetId == dataSet.DataSetId);
                    if (localDataSet != null)
                    {
                        localDataSet.DataSetTypeId = dataSet.DataSetTypeId;
                        localDataSet.Description = dataSet.Description;
                        localDataSet.Name = dataSet.Name;
                    }
                    else
                    {
                        localCache.DataSets.Add(new DataSet()
                        {
                            DataSetId = dataSet.DataSetId,
                            DataSetTypeId = dataSet.DataSetTypeId,
                            Description = dataSet.Description,
                            Name = dataSet.Name
                        });
                    }
                }

                foreach (var partySettingType in response.Payload.PartySettingTypes)
                {
                    var localPartySettingType = localCache.PartySettingTypes.FirstOrDefault(o => o.PartySettingTypeId == partySettingType.PartySettingTypeId);
                    if (localPartySettingType != null)
                    {
                        localPartySettingType.Code = partySettingType.Code;
                        localPartySettingType.DefaultValueInt = partySettingType.DefaultValueInt;
                        localPartySettingType.DefaultValueText = partySettingType.DefaultValueText;
                        localPartySettingType.Description = partySettingType.Description;
                        localPartySettingType.Name = partySettingType.Name;
                    }
                    else
                    {
                        localCache.PartySettingTypes.Add(new PartySettingType()
                        {
                            Code = partySettingType.Code,
                            DefaultValueInt = partySettingType.DefaultValueInt,
                            DefaultValueText = partySettingType.DefaultValueText,
                            Description = partySettingType.Description,
                            Name = partySettingType.Name,
                            PartySettingTypeId = partySettingType.PartySettingTypeId
                        });
                    }
                }

                foreach (var settingTypeArea in response.Payload.SettingTypeAreas)
                {
                    var localSettingTypeArea = localCache.SettingTypeAreas.FirstOrDefault(o => o.SettingTypeAreaId == settingTypeArea.SettingTypeAreaId);
                    if (localSettingTypeArea != null)
                    {
                        localSettingTypeArea.Code = settingTypeArea.Code;
                        localSettingTypeArea.Description = settingTypeArea.Description;
                        localSettingTypeArea.Name = settingTypeArea.Name;
                    }
                    else
                    {
                        localCache.SettingTypeAreas.Add(new SettingTypeArea()
                        {
                            Code = settingTypeArea.Code,
                            Description = settingTypeArea.Description,
                            Name = settingTypeArea.Name,
                            SettingTypeAreaId = settingTypeArea.SettingTypeAreaId
                        });
                    }
                }

                // A single save for all reference data in the response. If it throws, the
                // exception goes to Execute's catch.
                localCache.SaveChanges();

                return true;
            }
            else
            {
                _logger.Warn(PrettyPrint("Unable to fetch seeding data.", response.Result));
                return false;
            }
        }

        /// <summary>
        /// Pages through system users. Deleted entries arrive as objects rather than bare IDs.
        /// Changed users get placeholder parties for their PartyId and are then upserted by
        /// SystemUserId.
        /// </summary>
        private bool FetchSystemUsers(IApiClient2 apiClient2, EdsLocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace("Fetching system users.");

            changed = 0;
            deleted = 0;

            var request = new DeviceRequestParametersV3<SinceRequestModel>()
            {
                AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.SystemUsersUpdate), 0, PaginationTake)
            };

            while (request.Payload != null)
            {
                var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<SystemUsersSinceResponseModel>>("/api/v3/SystemUser/FetchSystemUsersSince", request).Result;

                if (response.Successful)
                {
                    if (response.Payload.Deleted.Any())
                    {
                        // The IDs are projected from the deleted entries, and the cached users are
                        // then filtered by them.
                        var systemUserIds = response.Payload.Deleted.Select(o => o.SystemUserId);
                        localCache.SystemUsers.RemoveRange(localCache.SystemUsers.Where(o => systemUserIds.Contains(o.SystemUserId)));
                        localCache.SaveChanges();
                    }

                    // Each changed user names one party. Parties not cached yet get ID-only
                    // placeholders so the users saved below have a party to point at.
                    var useIds = response.Payload.Changed.Select(o => o.PartyId).Distinct();
                    var haveIds = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(haveIds);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Party()
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    foreach (var changedSystemUser in response.Payload.Changed)
                    {
                        var systemUser = localCache.SystemUsers.FirstOrDefault(o => o.SystemUserId == changedSystemUser.SystemUserId);
                        if (systemUser != null)
                        {
                            systemUser.Identifier = changedSystemUser.Identifier;
                            systemUser.PartyId = changedSystemUser.PartyId;
                            systemUser.Username = changedSystemUser.Username;
                        }
                        else
                        {
                            localCache.SystemUsers.Add(new SystemUser()
                            {
                                Identifier = changedSystemUser.Identifier,
                                PartyId = changedSystemUser.PartyId,
                                SystemUserId = changedSystemUser.SystemUserId,
                                Username = changedSystemUser.Username
                            });
                        }
                    }

                    // One save per page commits the user upserts.
                    localCache.SaveChanges();

                    changed += (uint)response.Payload.Changed.Count;
                    deleted += (uint)response.Payload.Deleted.Count;

                    request = new DeviceRequestParametersV3<SinceRequestModel>()
                    {
                        AccountApiKey = ServiceContext.Current.EdsSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.EdsSettings.AccountIdentifier
                    };

                    if (!_canContinue)
                    {
                        break;
                    }
                    else
                    {
                        request.Payload = response.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            localCache.SystemUsersUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch system users.", response.Result));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Instance-level stop flag, read by Execute between steps and by every page loop. It is
        /// volatile so that a change made by Interrupt on another thread, such as the cancellation
        /// callback, is seen by the running loop.
        /// </summary>
        private volatile bool _canContinue = true;

        /// <summary>
        /// Called through the cancellation registration in Execute, and public so it can also be
        /// called directly. It only clears the flag and does not abort a request in progress.
        /// Nothing in this class sets the flag back to true.
        /// </summary>
        public void Interrupt()
        {
            _canContinue = false;
        }
    }
}
