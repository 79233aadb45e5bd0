/*
 * Keeps an Entity Framework local cache in step with the back-end API as a Quartz job. Execute
 * first guards the cache: it resets it when the stored encryption test value can no longer be
 * decrypted, or when the cache is older than the configured maximum age. It then runs a fixed
 * chain of Fetch methods that share one LocalCache context and one API client, and each one
 * upserts, deletes or stubs rows from the back-end's changed and deleted lists. Account and
 * seeding data come first, then parties and the records that refer to them, then templates, data
 * set instances and their roles; later steps add id-only stub rows for any referenced parties,
 * templates or instances not yet cached. A volatile _canContinue flag, cleared by Interrupt when
 * the execution is cancelled, stops both the paging loops and the chain. Every outcome is posted
 * to the back-end as an AdcBookmarkCacheAudit and logged.
 */
using Quartz;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Crypto;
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
using DataSetInstanceTemplateModel = CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate.DataSetInstanceTemplateModel;
using Party = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.Party;
using PartyRole = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.PartyRole;
using PartyRoleModel = CalmeMex.Model.Common.Models.PartyRoleModel;
using PartySetting = CalmeMex.ActiveDirectory.Connector.Host.PersistentData.PartySetting;
using PartySettingModel = CalmeMex.Model.Common.V3Api.Payloads.PartySettingModel;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.Jobs
{
    /// <summary>
    /// Quartz will not start a second execution of the same job key while one is still running, so
    /// two passes of this job never work on the cache at once.
    /// </summary>
    [DisallowConcurrentExecution]
    public class LocalCacheUpdateJob : IJob
    {
        /// <summary>
        /// Runs one maintenance pass: it repairs or resets the cache, picks the global since time,
        /// runs the fetch chain and reports the result. It returns early, without setting
        /// LastUpdate, when a max-age reset cannot get the account or when the chain throws.
        /// Although declared async, the body has no await: every API call blocks on .Result or
        /// .Wait(), so the returned task completes only when the pass is over.
        /// </summary>
        public async Task Execute(IJobExecutionContext context)
        {
            // When the execution's cancellation token is cancelled, Interrupt clears _canContinue.
            // The chain below and every paging loop check that flag between steps and pages, so
            // the page being applied is finished before the stop takes effect.
            context.CancellationToken.Register(Interrupt);
            // One context serves the whole pass and is handed to every Fetch method, so all of
            // them see each other's saved rows. The using block disposes it on every exit,
            // including the early returns.
            using (var localCache = new Host.PersistentData.LocalCache())
            {
                // Prepare for timing.
                var started = DateTime.UtcNow;

                // Prepare a network connection to the back-end.
                var apiClient2 = new ApiClient2(new Uri(CalmeMex.ActiveDirectory.Connector.WindowsService.Properties.Settings.Default.ApiServer, UriKind.Absolute), false);

                // Until an encrypted value can be decrypted, the cache cannot be maintained.
                if (string.IsNullOrEmpty(localCache.CryptoTestString))
                {
                    // An empty test value means the cache has none yet. A known phrase is
                    // encrypted with the current key so that later passes have something to check
                    // CanDecrypt against.
                    localCache.CryptoTestString = Host.PersistentData.Crypto.Encrypt("Can you decrypt this?");
                }
                else if (!localCache.CanDecrypt)
                {
                    // If the local cache is unable to decrypt a record and, by logical deduction,
                    // any encrypted subordinate fields within the record, the local cache is destroyed.
                    {
                        // The old contents are discarded before the test value is rewritten. Both
                        // the cleared data and the new test string are then in line with the key
                        // now in use.
                        localCache.Clear();
                        localCache.CryptoTestString = Host.PersistentData.Crypto.Encrypt("Can you decrypt this?");
                        var message = @"The local cache was reset because of a change in encryption.";
                        // Posted with true as the success flag and the pass start time. The pass
                        // does not stop here; it goes on to the age check and the fetch chain,
                        // which refill what was cleared.
                        PostAudit(apiClient2,
                            new AdcBookmarkCacheAudit(
                               message,
                                true,
                                started));
                        // Logged at Info, while the max-age reset below is logged at Debug.
                        _logger.Info(message);
                    }
                }

                // Don't maintain the local cache forever.
                if ((ServiceContext.Current.AdcSettings.LocalCacheMaxAge > 0) && localCache.Create.HasValue)
                {
                    // The check is skipped when LocalCacheMaxAge is zero or negative, or when
                    // Create is unset. Example: with a maximum age of 30 and a cache created 31
                    // days before started, Create plus 30 days is one day before started, so the
                    // cache is reset; one created 10 days earlier is kept.
                    if (localCache.Create.Value.AddDays(ServiceContext.Current.AdcSettings.LocalCacheMaxAge) < started)
                    {
                        // The account is fetched before anything is cleared, so if the back-end
                        // cannot supply it, the old cache stays intact and only the warning branch
                        // below runs. A separate ApiClient2 is built for this call, with the same
                        // server and arguments as apiClient2.
                        var account = FetchAccount(new ApiClient2(new Uri(CalmeMex.ActiveDirectory.Connector.WindowsService.Properties.Settings.Default.ApiServer, UriKind.Absolute), false));
                        if (account != null)
                        {
                            // Clearing happens only once a replacement account is in hand. The
                            // test value is rewritten right after, just as in the decryption reset
                            // above.
                            localCache.Clear();
                            localCache.CryptoTestString = Host.PersistentData.Crypto.Encrypt("Can you decrypt this?");
                            // The fetched account goes straight back into the emptied cache. The
                            // instance FetchAccount in the chain then finds an account present and
                            // makes no second network call.
                            CommitAccount(account, localCache);
                            // The suffix makes the unit agree with the number. A maximum age of 1
                            // gives "more than 1 day old", and 30 gives "more than 30 days old".
                            var message = $@"The local cache was reset because it was more than {ServiceContext.Current.AdcSettings.LocalCacheMaxAge} day{(ServiceContext.Current.AdcSettings.LocalCacheMaxAge == 1 ? string.Empty : @"s")} old.";
                            PostAudit(apiClient2,
                            new AdcBookmarkCacheAudit(
                                message,
                                true,
                                started));
                            _logger.Debug(message);
                        }
                        else
                        {
                            // Unless an account record was added, the rest of this job cannot be processed 
                            // since subsequent processing relies on the account record 
                            // in the local cache being complete.
                            var message = @"Unable to maintain the local cache.";
                            // Reported with false as the success flag. Nothing has been cleared at
                            // this point, so the cache still holds its previous data.
                            PostAudit(apiClient2,
                                new AdcBookmarkCacheAudit(
                               message,
                                    false,
                                    started));
                            _logger.Warn(message);
                            // Ends the pass without running the chain or touching LastUpdate.
                            // Create is unchanged, so the next pass meets the same age check and
                            // tries the reset again.
                            return;
                        }
                    }
                }

                // Update the local cache record with the creation date if it isn't already set
                // to indicate that the local cache structure has the correct set required to decrypt.
                if (!localCache.Create.HasValue)
                {
                    // Only a missing value is filled. An existing Create keeps its original time,
                    // and that time is what the max-age check above measures from.
                    localCache.Create = started;
                }

                // When was the local cache last maintained?
                var lastUpdate = localCache.LastUpdate;
                // since is the global starting point and is used only by FetchSeedingData and
                // FetchAccountSettings. Every other Fetch method reads its own per-entity update
                // marker from localCache.
                DateTime since;
                if (lastUpdate.HasValue)
                {
                    // The last successful pass's start time, not its finish time. Together with
                    // the five-minute step back in SomeTimeBefore, this makes each request overlap
                    // the previous pass.
                    since = lastUpdate.Value;
                    _logger.Debug(
                        $@"Last update of the local cache was {lastUpdate.Value} UTC.");
                }
                else
                {
                    // With DateTime.MinValue, SomeTimeBefore cannot subtract five minutes and
                    // returns MinValue unchanged. The seeding and account-setting requests then
                    // ask for everything from the earliest representable time.
                    since = DateTime.MinValue;
                    _logger.Debug(
                        @"Need to fill the local cache for the first time.");
                }

                // Prepare new keys used to encipher information moving back to the back-end so that 
                // only the Active Directory Connector (ADC) knows the information through say the 
                // Account Assertion Service (AAS).
                var provider = new RsaPemProvider();
                // A new RSA key pair is made on every pass, and this method does not store it. The
                // public key goes with each data set instance role request, and the private key is
                // used in FetchDataSetInstanceRoles to decrypt the encryption keys that come back.
                provider.GenerateNewKeys();

                // Prepare ready to record what happened in the local cache maintenance operation.
                var ok = false;
                // The counters start at zero because the short-circuiting chain may never call the
                // method that assigns them through out. The audit then reports zero for any step
                // that was skipped.
                var changedParties = (uint)0;
                var deletedParties = (uint)0;
                var changedSystemUsers = (uint)0;
                var deletedSystemUsers = (uint)0;
                var changedDataSetInstances = (uint)0;
                var deletedDataSetInstances = (uint)0;
                var changedDataSetInstanceRoles = (uint)0;
                var deletedDataSetInstanceRoles = (uint)0;
                try
                {
                    // && short-circuits, so the chain stops at the first false. If the account
                    // cannot be fetched, seeding is never requested and ok stays false. Every
                    // following line re-checks _canContinue, so an interrupt between steps also
                    // ends the chain with ok false.
                    ok = _canContinue && this.FetchAccount(apiClient2, localCache) && FetchSeedingData(since, apiClient2, localCache);
                    // Account settings follow seeding in the same expression chain. They use the
                    // global since time rather than a per-entity marker.
                    ok = _canContinue && ok && FetchAccountSettings(since, apiClient2, localCache);
                    // Parties come before party roles, system users, party settings and data set
                    // instance roles. All of those refer to party ids and add stub parties for any
                    // ids still missing.
                    ok = _canContinue && ok && FetchParties(apiClient2, localCache, started, out changedParties, out deletedParties);
                    ok = _canContinue && ok && FetchPartyRoles(apiClient2, localCache, started);
                    ok = _canContinue && ok && FetchSystemUsers(apiClient2, localCache, started, out changedSystemUsers, out deletedSystemUsers);
                    ok = _canContinue && ok && FetchPartySettings(apiClient2, localCache, started);
                    // Templates and compiled system exceptions both go through
                    // ManageDataSetInstanceTemplates, and both run before data set instances,
                    // which point at template ids.
                    ok = _canContinue && ok && FetchDataSetInstanceTemplates(apiClient2, localCache, started);
                    ok = _canContinue && ok && FetchCompiledSystemExceptions(apiClient2, localCache, started);
                    // Data set instances come before their roles. FetchDataSetInstanceRoles still
                    // adds stubs, with the first cached DataSetId, for any instance ids it does
                    // not find.
                    ok = _canContinue && ok && FetchDataSetInstances(apiClient2, localCache, started, out changedDataSetInstances, out deletedDataSetInstances);
                    // The freshly generated key pair is passed on here. It is the only step in the
                    // chain that uses it.
                    ok = _canContinue && ok && FetchDataSetInstanceRoles(apiClient2, localCache, provider.PublicKeyPEM, provider.PrivateKeyPEM, started, out changedDataSetInstanceRoles, out deletedDataSetInstanceRoles);
                }
                catch
                {
                    // If an exception occurs here, one can imagine both the back-end and local cache snapshots have,
                    // for example, diverged if the back-end state of the back-end disk drive changed, or if the 
                    // local cache is in offline mode while the Active Directory Connector is back on network.
                    // In either scenario, it is simply easier to delete the whole local cache and start over.
                    localCache.Database.Delete();
                    // Database.Delete removes the whole database, rows and schema.
                    // CreateIfNotExists then rebuilds an empty one from the context's model, so
                    // the next pass starts from empty tables.
                    localCache.Database.CreateIfNotExists();
                    var message = @"A problem happened while maintaining the local cache, so it was deleted and recreated.";
                    // Reported with false as the success flag. If this post itself fails, the
                    // exception leaves Execute.
                    PostAudit(apiClient2,
                    new AdcBookmarkCacheAudit(
                        message,
                        false,
                        started));
                    _logger.Warn(message);
                    // Leaves before the ok check, so LastUpdate is not written on this path.
                    return;
                }

                if (ok)
                {
                    // The success audit carries every change and delete counter, the elapsed time
                    // since started, and FirstFill. FirstFill is true only when no LastUpdate
                    // existed at the start of the pass.
                    PostAudit(apiClient2,
                        new AdcBookmarkCacheAudit(started)
                        {
                            ChangedDataSetInstanceRoles = changedDataSetInstanceRoles,
                            ChangedDataSetInstances = changedDataSetInstances,
                            ChangedParties = changedParties,
                            ChangedSystemUsers = changedSystemUsers,
                            DeletedDataSetInstanceRoles = deletedDataSetInstanceRoles,
                            DeletedDataSetInstances = deletedDataSetInstances,
                            DeletedParties = deletedParties,
                            DeletedSystemUsers = deletedSystemUsers,
                            Duration = DateTime.UtcNow - started,
                            FirstFill = !lastUpdate.HasValue
                        });

                    // If the local cache has been brought up to date without problem, record what 
                    // it was made up to date for later use.                    
                    localCache.LastUpdate = started;
                    // The wording shows whether this was an incremental update from since or a
                    // first fill.
                    _logger.Debug(
                        lastUpdate.HasValue ?
                            $@"Finished updating the local cache from {since} UTC to {started} UTC." :
                            $@"Finished filling the local cache to {started} UTC.");
                }
                else
                {
                    // A false ok with _canContinue still true means a step reported failure. A
                    // cleared flag means the pass was interrupted, and an interrupt is logged at
                    // Debug without posting an audit.
                    if (_canContinue)
                    {
                        var message = @"Unable to maintain the local cache.";
                        PostAudit(apiClient2,
                           new AdcBookmarkCacheAudit(
                               message,
                               false,
                               started));
                        _logger.Warn(message);
                    }
                    else
                    {
                        _logger.Debug(
                            @"The update of the local cache was interrupted.");
                    }
                }
            }
        }

        /// <summary>
        /// Execute does not read this constant. It takes the maximum age from
        /// ServiceContext.Current.AdcSettings.LocalCacheMaxAge.
        /// </summary>
        public const int DefaultLocalCacheMaxAgeDays = 30;
        public const int DefaultLocalCacheUpdateIntervalMinutes = 15;
        /// <summary>
        /// Identity names for the job and its trigger, held as public string constants.
        /// </summary>
        public const string IdentityLocalCacheUpdateJob = @"LocalCacheUpdate";
        public const string IdentityTriggerLocalCacheUpdateJob = @"LocalCacheUpdateTrigger";
        /// <summary>
        /// Page size passed as the third SinceRequestModel argument for the first page of every
        /// paged fetch. Later pages come from the response's GetNextRequest.
        /// </summary>
        private const int PaginationTake = 20;

        #region AdcBookmarkCaheAudit

        /// <summary>
        /// Post maintenance audit information to the back-end.
        /// </summary>
        /// <param name="apiClient2"></param>
        /// <param name="audit"></param>
        private static void PostAudit(IApiClient2 apiClient2, AdcBookmarkCacheAudit audit)
        {
            // Wraps the audit in a V3 device request with the configured API key and account
            // identifier. Wait() blocks until the post completes, so a failed post comes back to
            // the caller as an exception rather than being ignored. The ApiBaseResponse result is
            // not inspected.
            apiClient2.PostAsync<DeviceRequestParametersV3<AdcBookmarkCacheAudit>, ApiBaseResponse>(@"/api/v3/AdcSeeding/CreateBookmarkCacheAudit",
                new DeviceRequestParametersV3<AdcBookmarkCacheAudit>
                {
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    Payload = audit
                }).Wait();
        }

        #endregion

        #region Account

        /// <summary>
        /// Prettify a message as a sentence.
        /// </summary>
        /// <param name="description"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static string PrettyPrint(string description, string result)
        {
            // Example: "Unable to fetch parties." with an empty or whitespace result gives "Unable
            // to fetch parties.". The trailing period is trimmed and added back once.
            if (string.IsNullOrWhiteSpace(result))
            {
                return $@"{description.TrimEnd('.', ';')}.";
            }
            // Example: "Unable to fetch parties." with result "Timed out;" gives "Unable to fetch
            // parties.  Timed out.". The description is kept as written, two spaces separate the
            // parts, and the result's trailing dots and semicolons become one period.
            return $@"{description}  {result.TrimEnd('.', ';')}.";
        }

        /// <summary>
        /// Return a date-time value that is some time before the supplied when.
        /// </summary>
        /// <param name="when"></param>
        /// <returns></returns>
        private static DateTime SomeTimeBefore(DateTime when)
        {
            try
            {
                // Steps back five minutes so each request overlaps the previous pass. Example: a
                // marker at 10:00 sends a since of 09:55.
                return when.AddMinutes(-5);
            }
            catch { }

            // Reached only when AddMinutes throws, which happens for values within five minutes of
            // DateTime.MinValue. An unset marker therefore still yields MinValue instead of an
            // error.
            return when;
        }

        #endregion

        /// <summary>
        /// Builds an unsaved Account entity from the back-end's account agent certificate response,
        /// copying the encryption and signing certificates, passwords and public key fields one for
        /// one. It returns null when the response has no payload. It does not save anything;
        /// CommitAccount does that. A failed HTTP task surfaces as an exception through .Result.
        /// </summary>
        private static Host.PersistentData.Account FetchAccount(IApiClient2 apiClient2)
        {
            _logger.Trace($@"Fetching account.");
            Host.PersistentData.Account localCacheAccount = null;

            // Fetch information about the account required for encryption and decryption.
            var response = apiClient2.FetchAsync<RequestMessageBaseParameters<AccountAgentCertificateRequestModel>, ApiBaseResponse<AccountAssertionServiceMetadata>>(@"/api/v2/SAML/AccountAgentCertificate", new RequestMessageBaseParameters<AccountAgentCertificateRequestModel>
            {
                Payload = new AccountAgentCertificateRequestModel
                {
                    AccountDirectoryId = ServiceContext.Current.AdcSettings.AccountDirectoryId,
                    AccountId = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    ApiKey = ServiceContext.Current.AdcSettings.ApiKey
                }
            }).Result;

            // Success is judged only by whether a payload is present, not by a Successful flag.
            // Any non-null payload is copied as is.
            if (response.Payload != null)
            {
                localCacheAccount = new Host.PersistentData.Account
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
                // response.Result is the back-end's message, and PrettyPrint appends it to the
                // warning.
                _logger.Warn(PrettyPrint(@"Unable to fetch information about the account.", response.Result));
            }
            return localCacheAccount;
        }

        /// <summary>
        /// Saves the account only when the cache holds no account yet. A null account, or a cache
        /// that already has one, leaves everything as it was, so calling this twice never stores a
        /// second account.
        /// </summary>
        private static void CommitAccount(Host.PersistentData.Account account, Host.PersistentData.LocalCache localCache)
        {
            if (account != null)
            {
                if (!(localCache.Accounts.Any())) // Only one account supported in the local cache.
                {
                    localCache.Accounts.Add(account);
                    localCache.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Returns true at once when any account is already cached, with no network call. Otherwise
        /// it fetches, saves and reports whether an account arrived. A false result stops the whole
        /// fetch chain in Execute.
        /// </summary>
        private bool FetchAccount(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache)
        {
            if (localCache.Accounts.Any())
            {
                return true;
            }
            var account = FetchAccount(apiClient2);
            CommitAccount(account, localCache);
            return account != null;
        }

        #region AccountSetting

        /// <summary>
        /// Makes one unpaged request for account settings changed since the global since time, less
        /// five minutes. It applies deletions first, then upserts the changed settings by
        /// AccountSettingId. It returns false, after a warning, when the response is not
        /// successful.
        /// </summary>
        private bool FetchAccountSettings(DateTime since, IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache)
        {
            _logger.Trace($@"Fetching account settings.");

            // Ask the back-end to fetch recent AccountSetting records.
            var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<AccountSettingsSinceResponseModel>>(@"/api/v3/account/FetchAccountSettingsSince",
                new DeviceRequestParametersV3<SinceRequestModel>
                {
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    Payload = new SinceRequestModel(SomeTimeBefore(since))
                }).Result;

            if (response.Successful)
            {
                // AccountSetting can be deleted in any change event.
                if (response.Payload.Deleted.Any())
                {
                    // The delete filter is sent to the database with the payload's id list. Ids
                    // not present in the cache are ignored.
                    localCache.AccountSettings.RemoveRange(localCache.AccountSettings.Where(o => response.Payload.Deleted.Contains(o.AccountSettingId)));
                    localCache.SaveChanges();
                }

                // Update or create AccountSetting in the local cache.
                foreach (var changedAccountSetting in response.Payload.Changed)
                {
                    // Looks up an existing setting by its back-end id. A hit has its type and
                    // values overwritten in place; a miss adds a new row with the same id.
                    var localCacheAccountSetting = localCache.AccountSettings.FirstOrDefault(o => o.AccountSettingId == changedAccountSetting.AccountSettingId);
                    if (localCacheAccountSetting != null)
                    {
                        localCacheAccountSetting.AccountSettingTypeId = changedAccountSetting.AccountSettingTypeId;
                        localCacheAccountSetting.ValueInt = changedAccountSetting.ValueInt;
                        localCacheAccountSetting.ValueText = changedAccountSetting.ValueText;
                    }
                    else
                    {
                        localCache.AccountSettings.Add(new Host.PersistentData.AccountSetting
                        {
                            AccountSettingId = changedAccountSetting.AccountSettingId,
                            AccountSettingTypeId = changedAccountSetting.AccountSettingTypeId,
                            ValueInt = changedAccountSetting.ValueInt,
                            ValueText = changedAccountSetting.ValueText
                        });
                    }
                }
                // A single save covers all upserts from this response.
                localCache.SaveChanges();
                return true;
            }
            _logger.Warn(PrettyPrint(@"Unable to fetch account settings.", response.Result));
            return false;
        }

        #endregion

        #region DataSetInstance

        /// <summary>
        /// Pages through data set instances changed since DataSetInstancesUpdate, less five
        /// minutes. For each page it deletes, adds stub templates for referenced template ids,
        /// upserts instances and replaces their data element instances. It adds up the changed and
        /// deleted counts across pages, and advances the marker only after the last page of a pass
        /// that was not interrupted.
        /// </summary>
        private bool FetchDataSetInstances(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace($@"Fetching data set instances.");
            changed = 0;
            deleted = 0;

            // Ask the back-end to fetch recent user data set records.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstancesUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<DataSetInstancesSinceResponseModel> response;
            // The loop ends when the next request's payload is null. That happens either when
            // GetNextRequest has no more pages or when an interrupt stops it from being asked.
            while (request.Payload != null)
            {
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetInstancesSinceResponseModel>>(@"/api/v3/DataSetInstance/FetchDataSetInstancesSince", request).Result;

                if (response.Successful)
                {
                    // Host.PersistentData.DataSetInstance can be deleted in any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        // Deletes are applied and saved before any upsert in the same page.
                        localCache.DataSetInstances.RemoveRange(localCache.DataSetInstances.Where(o => response.Payload.Deleted.Contains(o.DataSetInstanceId)));
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.DataSetInstanceTemplates exist.
                    var useIds = response.Payload.Changed.Where(o => o.DataSetInstanceTemplateId.HasValue).Select(o => o.DataSetInstanceTemplateId.Value).Distinct();
                    // Only template ids that are set are considered, since an instance's
                    // DataSetInstanceTemplateId is nullable. Ids already cached are subtracted,
                    // and each remaining id becomes an id-only template row. This lets the
                    // instance rows saved below point at a template row that exists.
                    var ids = localCache.DataSetInstanceTemplates.Where(o => useIds.Contains(o.DataSetInstanceTemplateId)).Select(o => o.DataSetInstanceTemplateId);
                    var missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.DataSetInstanceTemplates.Add(new Host.PersistentData.DataSetInstanceTemplate
                            {
                                DataSetInstanceTemplateId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Update or create DataSetInstances in the local cache.
                    foreach (var changedDataSetInstance in response.Payload.Changed)
                    {
                        // Matched by DataSetInstanceId. An existing row has its data set, status,
                        // template and disabled flag overwritten; otherwise a new row is added.
                        var localCacheDataSetInstance = localCache.DataSetInstances.FirstOrDefault(o => o.DataSetInstanceId == changedDataSetInstance.DataSetInstanceId);
                        if (localCacheDataSetInstance != null)
                        {
                            localCacheDataSetInstance.DataSetId = changedDataSetInstance.DataSetId;
                            localCacheDataSetInstance.DataSetInstanceStatusId = changedDataSetInstance.DataSetInstanceStatusId;
                            localCacheDataSetInstance.DataSetInstanceTemplateId = changedDataSetInstance.DataSetInstanceTemplateId;
                            localCacheDataSetInstance.Disabled = changedDataSetInstance.Disabled;
                        }
                        else
                        {
                            localCache.DataSetInstances.Add(new Host.PersistentData.DataSetInstance
                            {
                                DataSetId = changedDataSetInstance.DataSetId,
                                DataSetInstanceId = changedDataSetInstance.DataSetInstanceId,
                                DataSetInstanceStatusId = changedDataSetInstance.DataSetInstanceStatusId,
                                DataSetInstanceTemplateId = changedDataSetInstance.DataSetInstanceTemplateId,
                                Disabled = changedDataSetInstance.Disabled
                            });
                        }

                        // Update or create Host.PersistentData.DataElementInstances in the local cache.
                        // NOTE: It is appropriate at this point to purge the existing Host.PersistentData.DataElement
                        // instances and recreate from new.
                        localCache.DataElementInstances.RemoveRange(localCache.DataElementInstances.Where(o => o.DataSetInstanceId == changedDataSetInstance.DataSetInstanceId));

                        // The data element instances of this instance have just been queued for
                        // removal. Each element from the response is then added back with the
                        // parent instance's id, so the cached set ends up exactly as the response
                        // sends it. An empty list leaves the instance with no elements.
                        foreach (var changedDataElementInstance in changedDataSetInstance.DataElementInstances)
                        {
                            localCache.DataElementInstances.Add(new Host.PersistentData.DataElementInstance
                            {
                                DataElementId = changedDataElementInstance.DataElementId,
                                DataElementInstanceId = changedDataElementInstance.DataElementInstanceId,
                                DataSetInstanceId = changedDataSetInstance.DataSetInstanceId,
                                Name = changedDataElementInstance.Name,
                                Value = changedDataElementInstance.Value
                            });
                        }
                    }
                    // One save per page covers the instance upserts and the element replacements
                    // together.
                    localCache.SaveChanges();

                    // Update a count of changes.
                    changed += (uint)response.Payload.Changed.Count;
                    // Counts are raw list sizes from each page, so an id sent on two pages is
                    // counted twice.
                    deleted += (uint)response.Payload.Deleted.Count;

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    // When interrupted, the loop leaves and the method still returns true, but the
                    // marker is not moved. The next _canContinue check in Execute's chain then
                    // makes ok false.
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
                        if (request.Payload == null)
                        {
                            // The marker becomes the pass start time handed in as now, not the
                            // current time, so the next pass re-reads anything changed during this
                            // one.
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

        #endregion

        #region DataSetInstanceRoles

        /// <summary>
        /// Decrypts a base64 string with the job's RSA private key using OAEP padding (the true
        /// argument) and returns the plain bytes as base64 again. If the input is not valid base64
        /// or the key does not match, the input string is returned unchanged.
        /// </summary>
        private static string Decrypt(System.Security.Cryptography.RSACryptoServiceProvider provider, string encrypted)
        {
            try
            {
                // The base64 output is what the caller passes to
                // Host.PersistentData.Crypto.Encrypt. Each role's key is therefore stored
                // re-encrypted under the cache's own encryption rather than under the pass's
                // throwaway RSA key.
                return Convert.ToBase64String(provider.Decrypt(Convert.FromBase64String(encrypted), true));
            }
            catch { }

            return encrypted;
        }

        /// <summary>
        /// Pages through data set instance roles changed since DataSetInstanceRolesUpdate, less
        /// five minutes, sending this pass's public key with every page. On each page it deletes,
        /// adds stub data set instances and stub parties for referenced ids, then upserts roles,
        /// re-encrypting their keys. Counting, interrupt and marker handling follow the same
        /// pattern as FetchDataSetInstances.
        /// </summary>
        private bool FetchDataSetInstanceRoles(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, string publicKeyPem, string privateKeyPem, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace($@"Fetching data set instance roles.");
            changed = 0;
            deleted = 0;

            // A provider built only for this call. LoadPrivateKeyPEM loads the private half of the
            // key pair generated in Execute, whose public half goes out with each request.
            var provider = new RSACryptoServiceProvider();
            provider.LoadPrivateKeyPEM(privateKeyPem);

            // Ask the back-end to fetch recent Host.PersistentData.DataSetInstanceRole records.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstanceRolesUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<DataSetInstanceRolesSinceResponseModel> response;
            while (request.Payload != null)
            {
                // Set on every page. The payload of a later page comes from GetNextRequest, and
                // this line makes sure it carries the public key as well.
                request.Payload.PublicKeyPem = publicKeyPem;
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetInstanceRolesSinceResponseModel>>(@"/api/v3/DataSetInstance/FetchDataSetInstanceRolesSince", request).Result;

                if (response.Successful)
                {
                    // Host.PersistentData.DataSetInstanceRole can be deleted at any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        // Deletions by DataSetInstanceRoleId, applied and saved before the upserts
                        // on the same page.
                        localCache.DataSetInstanceRoles.RemoveRange(localCache.DataSetInstanceRoles.Where(o => response.Payload.Deleted.Contains(o.DataSetInstanceRoleId)));
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.DataSetInstances exist, e.g. where a USER is given access to
                    // a DATASET and old enough to be moved forward almost as a never-was.
                    var useIds = response.Payload.Changed.Select(o => o.DataSetInstanceId).Distinct();
                    // Instance ids the roles refer to but the cache lacks become stub instances.
                    // These stubs carry only an id and a DataSetId.
                    var ids = localCache.DataSetInstances.Where(o => useIds.Contains(o.DataSetInstanceId)).Select(o => o.DataSetInstanceId);
                    var missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        var dataSet = localCache.DataSets.FirstOrDefault();
                        // The first cached DataSet supplies the DataSetId, or 0 when none is
                        // cached. FetchSeedingData runs earlier in the chain and is what fills
                        // DataSets.
                        var dataSetId = dataSet != null ? dataSet.DataSetId : 0;
                        foreach (var missingId in missingIds)
                        {
                            localCache.DataSetInstances.Add(new Host.PersistentData.DataSetInstance
                            {
                                DataSetId = dataSetId,
                                DataSetInstanceId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.Parties exist, e.g. where a PARTY is given a role and old enough
                    // to be moved forward almost as a never-was.
                    useIds = response.Payload.Changed.Select(o => o.FromPartyId).Distinct();
                    // Both sides of each role are collected. Union already removes duplicates, so
                    // a party appearing as sender on one role and receiver on another yields one
                    // stub at most.
                    useIds = useIds.Union(response.Payload.Changed.Select(o => o.ToPartyId)).Distinct();
                    ids = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Host.PersistentData.Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Update or create Host.PersistentData.DataSetInstanceRoles in the local cache.
                    foreach (var changedDataSetInstanceRole in response.Payload.Changed)
                    {
                        // Matched by DataSetInstanceRoleId. An existing row has every field
                        // overwritten, including dates, permissions and the party ids; otherwise a
                        // new row is added.
                        var localCacheDataSetInstanceRole = localCache.DataSetInstanceRoles.FirstOrDefault(o => o.DataSetInstanceRoleId == changedDataSetInstanceRole.DataSetInstanceRoleId);
                        if (localCacheDataSetInstanceRole != null)
                        {
                            localCacheDataSetInstanceRole.DataSetInstanceId = changedDataSetInstanceRole.DataSetInstanceId;
                            localCacheDataSetInstanceRole.DataSetInstanceRoleTypeId = changedDataSetInstanceRole.DataSetInstanceRoleTypeId;
                            // A null or empty key is stored as it came. Any other value goes
                            // through Decrypt and then Host.PersistentData.Crypto.Encrypt. If
                            // Decrypt fails, it is the original received string that gets
                            // encrypted.
                            localCacheDataSetInstanceRole.EncryptionKey = string.IsNullOrEmpty(changedDataSetInstanceRole.EncryptionKey) ? changedDataSetInstanceRole.EncryptionKey :
                                Host.PersistentData.Crypto.Encrypt(Decrypt(provider, changedDataSetInstanceRole.EncryptionKey));
                            localCacheDataSetInstanceRole.EndDate = changedDataSetInstanceRole.EndDate;
                            localCacheDataSetInstanceRole.FromPartyId = changedDataSetInstanceRole.FromPartyId;
                            localCacheDataSetInstanceRole.KeyStatusId = changedDataSetInstanceRole.KeyStatusId;
                            localCacheDataSetInstanceRole.Permissions = changedDataSetInstanceRole.Permissions;
                            localCacheDataSetInstanceRole.StartDate = changedDataSetInstanceRole.StartDate;
                            localCacheDataSetInstanceRole.ToPartyId = changedDataSetInstanceRole.ToPartyId;
                            localCacheDataSetInstanceRole.UserSecureAuthenticationId = changedDataSetInstanceRole.UserSecureAuthenticationId;
                        }
                        else
                        {
                            localCache.DataSetInstanceRoles.Add(new Host.PersistentData.DataSetInstanceRole
                            {
                                DataSetInstanceId = changedDataSetInstanceRole.DataSetInstanceId,
                                DataSetInstanceRoleId = changedDataSetInstanceRole.DataSetInstanceRoleId,
                                DataSetInstanceRoleTypeId = changedDataSetInstanceRole.DataSetInstanceRoleTypeId,
                                EncryptionKey = string.IsNullOrEmpty(changedDataSetInstanceRole.EncryptionKey) ? changedDataSetInstanceRole.EncryptionKey :
                                    Host.PersistentData.Crypto.Encrypt(Decrypt(provider, changedDataSetInstanceRole.EncryptionKey)),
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
                    // One save per page covers all role upserts.
                    localCache.SaveChanges();

                    // Update a count of changes.
                    changed += (uint)response.Payload.Changed.Count;
                    // Counted per page as in the other paged fetches; duplicates across pages
                    // count more than once.
                    deleted += (uint)response.Payload.Deleted.Count;

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
                        if (request.Payload == null)
                        {
                            // Moves only when the final page has been applied and the pass was not
                            // interrupted.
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

        #endregion

        #region DataSetInstanceTemplate

        #region Refetch support

        /// <summary>
        /// Manage the additions or modifications to the local cache.
        /// </summary>
        /// <param name="localCache"></param>
        /// <param name="templatesToManage"></param>
        private static void ManageDataSetInstanceTemplates(Host.PersistentData.LocalCache localCache, DataSetTemplatesSinceResponseModel templatesToManage)
        {
            // NOTE: It is impolite to attempt more than one Host.PersistentData.LocalCache.SaveChanges per foreign key.

            // Purge those that have been deleted from the local cache.
            foreach (var deletedDataSetInstanceTemplateId in templatesToManage.Deleted)
            {
                // Update candidates for foreign key removal.
                foreach (var useMe in localCache.DataSetInstances.Where(o => o.DataSetInstanceTemplateId == deletedDataSetInstanceTemplateId))
                {
                    // Instances using the deleted template are detached by nulling their template
                    // id. This way, removing the template below does not leave them pointing at a
                    // row that no longer exists.
                    useMe.DataSetInstanceTemplateId = null;
                }
                foreach (var useMe in localCache.DataSetInstanceTemplates.Where(o => o.ParentDataSetInstanceTemplateId == deletedDataSetInstanceTemplateId))
                {
                    // Child templates lose their parent link for the same reason. They stay in the
                    // cache as top-level templates.
                    useMe.ParentDataSetInstanceTemplateId = null;
                }

                // Remove the actual Host.PersistentData.DataSetInstanceTemplate.
                var dataSetInstanceTemplate = localCache.DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == deletedDataSetInstanceTemplateId);
                if (dataSetInstanceTemplate != null)
                {
                    // The template is removed only if it is cached. An id for a template never
                    // cached still runs the detaching steps above, which then match nothing.
                    localCache.DataSetInstanceTemplates.Remove(dataSetInstanceTemplate);
                }

                // Update
                localCache.SaveChanges();
            }

            // Ensure Host.PersistentData.DataSetInstanceTemplates exist in the local cache to which a Host.PersistentData.DataSetInstanceTemplate 
            // could be refecthed without issues.
            var useIds = templatesToManage.Changed.Where(o => o.ParentDataSetInstanceTemplateId.HasValue).Select(o => o.ParentDataSetInstanceTemplateId.Value).Distinct();
            // Parent template ids named by changed templates but not yet cached become stub rows.
            // A parent that also appears later in the same Changed list is then found by the
            // upsert below and filled in, instead of being added twice.
            var ids = localCache.DataSetInstanceTemplates.Where(o => useIds.Contains(o.DataSetInstanceTemplateId)).Select(o => o.DataSetInstanceTemplateId);
            var missingIds = useIds.Except(ids);
            if (missingIds.Any())
            {
                var dataSet = localCache.DataSets.FirstOrDefault();
                // Stub parents take the first cached DataSetId, or 0 when no data set is cached,
                // as in FetchDataSetInstanceRoles.
                var dataSetId = dataSet != null ? dataSet.DataSetId : 0;
                foreach (var missingId in missingIds)
                {
                    localCache.DataSetInstanceTemplates.Add(new Host.PersistentData.DataSetInstanceTemplate
                    {
                        DataSetId = dataSetId,
                        DataSetInstanceTemplateId = missingId
                    });
                }
                localCache.SaveChanges();
            }

            // Insert/update the Host.PersistentData.DataSetInstanceTemplate child entities in the local cache.
            foreach (var changedDataSetInstanceTemplate in templatesToManage.Changed)
            {
                // Update or create in the local cache.
                var localCacheDataSetInstanceTemplate = localCache.DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId);
                // Matched by DataSetInstanceTemplateId. An existing row, including a stub made
                // above or by FetchDataSetInstances, has every field overwritten; otherwise a new
                // row is added.
                if (localCacheDataSetInstanceTemplate != null)
                {
                    localCacheDataSetInstanceTemplate.AccountDataSetId = changedDataSetInstanceTemplate.AccountDataSetId;
                    localCacheDataSetInstanceTemplate.AccountTemplateGroupCredentialId = changedDataSetInstanceTemplate.AccountTemplateGroupCredentialId;
                    localCacheDataSetInstanceTemplate.AllowVaultLaunch = changedDataSetInstanceTemplate.AllowVaultLaunch;
                    localCacheDataSetInstanceTemplate.CredentialsRequired = changedDataSetInstanceTemplate.CredentialsRequired;
                    localCacheDataSetInstanceTemplate.DataSetId = changedDataSetInstanceTemplate.DataSetId;
                    localCacheDataSetInstanceTemplate.DataSetInstanceTemplateStatusId = changedDataSetInstanceTemplate.DataSetInstanceTemplateStatusId;
                    localCacheDataSetInstanceTemplate.Description = changedDataSetInstanceTemplate.Description;
                    // The cached Domain column is filled from the response's DomainName. The
                    // insert branch below uses the same mapping.
                    localCacheDataSetInstanceTemplate.Domain = changedDataSetInstanceTemplate.DomainName;
                    localCacheDataSetInstanceTemplate.Name = changedDataSetInstanceTemplate.Name;
                    localCacheDataSetInstanceTemplate.ParentDataSetInstanceTemplateId = changedDataSetInstanceTemplate.ParentDataSetInstanceTemplateId;
                    localCacheDataSetInstanceTemplate.Permissions = changedDataSetInstanceTemplate.Permissions;
                    localCacheDataSetInstanceTemplate.ServiceId = changedDataSetInstanceTemplate.ServiceId;
                    localCacheDataSetInstanceTemplate.TemplateStatusId = changedDataSetInstanceTemplate.TemplateStatusId;
                    localCacheDataSetInstanceTemplate.TemplateTypeId = changedDataSetInstanceTemplate.TemplateTypeId;
                }
                else
                {
                    localCache.DataSetInstanceTemplates.Add(new Host.PersistentData.DataSetInstanceTemplate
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
                        TemplateTypeId = changedDataSetInstanceTemplate.TemplateTypeId,
                    });
                }

                // Update or create actions in the local cache.
                // Simpler to purge any exisiting actions and recreate from the refetched items.
                localCache.TemplateChildActions.RemoveRange(localCache.TemplateChildActions.Where(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId));

                // Child actions for this template have just been queued for removal. Each action
                // in the response is added back under this template's id, so the cached list ends
                // up exactly as the response sends it.
                foreach (var changedTemplateChildAction in changedDataSetInstanceTemplate.TemplateChildActions)
                {
                    localCache.TemplateChildActions.Add(new Host.PersistentData.TemplateChildAction
                    {
                        AutoTypeExpression = changedTemplateChildAction.AutoTypeExpression,
                        CaptionMatchRegexTemplate = changedTemplateChildAction.CaptionMatchRegexTemplate,
                        CaptionTitle = changedTemplateChildAction.CaptionTitle,
                        ChildActionTriggerId = changedTemplateChildAction.ChildActionTriggerId,
                        ChildActionTypeId = changedTemplateChildAction.ChildActionTypeId,
                        DataSetInstanceTemplateId = changedDataSetInstanceTemplate.DataSetInstanceTemplateId,
                        Description = changedTemplateChildAction.Description,
                        Name = changedTemplateChildAction.Name,
                        ParentTemplateChildActionId = changedTemplateChildAction.ParentTemplateChildActionId,
                        TemplateChildActionId = changedTemplateChildAction.TemplateChildActionId,
                        URI = changedTemplateChildAction.URI
                    });
                }

                // Update or create elements in the local cache.
                localCache.TemplateElementInstances.RemoveRange(localCache.TemplateElementInstances.Where(o => o.DataSetInstanceTemplateId == changedDataSetInstanceTemplate.DataSetInstanceTemplateId));

                // Template element instances are replaced the same way: existing ones removed,
                // then the response's list added under this template's id.
                foreach (var changedDataSetInstanceTemplateElement in changedDataSetInstanceTemplate.TemplateElementInstances)
                {
                    localCache.TemplateElementInstances.Add(new Host.PersistentData.TemplateElementInstance
                    {
                        DataElementId = changedDataSetInstanceTemplateElement.DataElementId,
                        DataSetInstanceTemplateId = changedDataSetInstanceTemplate.DataSetInstanceTemplateId,
                        FloatValue = changedDataSetInstanceTemplateElement.FloatValue,
                        IntValue = changedDataSetInstanceTemplateElement.IntValue,
                        TemplateElementInstanceId = changedDataSetInstanceTemplateElement.TemplateElementInstanceId,
                        Value = changedDataSetInstanceTemplateElement.Value
                    });
                }
                // One save per changed template stores the template row, its actions and its
                // elements together.
                localCache.SaveChanges();
            }

        }

        #endregion

        /// <summary>
        /// Pages through data set instance templates changed since DataSetInstanceTemplatesUpdate,
        /// less five minutes. Each page is handed to ManageDataSetInstanceTemplates. It keeps no
        /// counts. The marker is advanced only after the last page of a pass that was not
        /// interrupted.
        /// </summary>
        private bool FetchDataSetInstanceTemplates(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now)
        {
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.DataSetInstanceTemplatesUpdate), 0, PaginationTake)
            };
            // A null payload ends paging. That happens either when the back-end has no next page
            // or when an interrupt leaves the rebuilt request empty.
            while (request.Payload != null)
            {
                var moreResponse = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetTemplatesSinceResponseModel>>(@"/api/v3/DataSetInstanceTemplate/FetchDataSetTemplatesSince",
                 request).Result;
                if (moreResponse.Successful)
                {
                    // Manage DataSetInstanceTemplates pieces.
                    ManageDataSetInstanceTemplates(localCache, moreResponse.Payload);

                    // Advance to the next page.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        // On interrupt this line is skipped, so the loop ends with true but the
                        // marker stays where it was. Execute's next _canContinue check then stops
                        // the chain.
                        request.Payload = moreResponse.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            // Store this as the as-of timestamp.
                            localCache.DataSetInstanceTemplatesUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch data set instance templates.", moreResponse.Result));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same paging and marker logic as FetchDataSetInstanceTemplates, but against its own
        /// endpoint and its own CompiledSystemExceptionsUpdate marker. The response has the
        /// template response type, so its records are stored as DataSetInstanceTemplates rows.
        /// </summary>
        private bool FetchCompiledSystemExceptions(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now)
        {
            _logger.Trace($@"Fetching compiled system exceptions.");

            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.CompiledSystemExceptionsUpdate), 0, PaginationTake)
            };
            while (request.Payload != null)
            {
                // Uses DataSetTemplatesSinceResponseModel, which lets
                // ManageDataSetInstanceTemplates handle these pages without any other conversion.
                var moreResponse = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<DataSetTemplatesSinceResponseModel>>(@"/api/v3/DataSetInstanceTemplate/FetchCompiledSystemExceptionsSince", 
                    request).Result;
                if (moreResponse.Successful)
                {
                    // Manage DataSetInstanceTemplates pieces.
                    ManageDataSetInstanceTemplates(localCache, moreResponse.Payload);

                    // Advance to the next page.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = moreResponse.Payload.GetNextRequest();
                        if (request.Payload == null)
                        {
                            // Store this as the as-of timestamp.
                            localCache.CompiledSystemExceptionsUpdate = now;
                        }
                    }
                }
                else
                {
                    _logger.Warn(PrettyPrint("Unable to fetch compiled system exceptions.", moreResponse.Result));
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Party

        /// <summary>
        /// Pages through parties changed since PartiesUpdate, less five minutes. On each page it
        /// deletes parties together with the party roles and data set instance roles that name
        /// them, then upserts parties. It adds up counts across pages and moves the marker only
        /// after the last page of a pass that was not interrupted.
        /// </summary>
        private bool FetchParties(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace($@"Fetching parties.");
            changed = 0;
            deleted = 0;

            // Ask the back-end to fetch recent party records.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartiesUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<PartiesSinceResponseModel> response;
            while (request.Payload != null)
            {
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartiesSinceResponseModel>>(@"/api/v3/Party/FetchPartiesSince", request).Result;

                if (response.Successful)
                {
                    // Party can be deleted in any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        // Each deleted id is handled one at a time. Removing the party is skipped
                        // when it is not cached, but the role clean-up for that id still runs.
                        foreach (var deletedPartyId in response.Payload.Deleted)
                        {
                            // Remove the Party.
                            var deletedParty = localCache.Parties.FirstOrDefault(o => o.PartyId == deletedPartyId);
                            if (deletedParty != null)
                            {
                                // Roles where the party is on either side are removed as well, so
                                // no party role or data set instance role in the cache is left
                                // pointing at the deleted party.
                                localCache.Parties.Remove(deletedParty);
                            }

                            // Remove any Host.PersistentData.DataSetInstanceRoles involving this Party.
                            localCache.DataSetInstanceRoles.RemoveRange(localCache.DataSetInstanceRoles.Where(o => o.FromPartyId == deletedPartyId || o.ToPartyId == deletedPartyId));

                            // Remove any Host.PersistentData.PartyRoles involving this Party.
                            localCache.PartyRoles.RemoveRange(localCache.PartyRoles.Where(o => o.FromPartyId == deletedPartyId || o.ToPartyId == deletedPartyId));
                        }
                        // A single save covers all deletions on the page, made before any upsert.
                        localCache.SaveChanges();
                    }

                    // Update or create parties in the local cache.
                    foreach (var party in response.Payload.Changed)
                    {
                        // Matched by PartyId. An existing row, which may be an id-only stub made
                        // by another fetch, has its name, identifiers, keys and salt overwritten;
                        // otherwise a new row is added.
                        var localCacheParty = localCache.Parties.FirstOrDefault(o => o.PartyId == party.PartyId);
                        if (localCacheParty != null)
                        {
                            localCacheParty.EncryptionVersion = party.EncryptionVersion;
                            localCacheParty.ExternalGUID = party.ExternalGUID;
                            localCacheParty.ExternalIdentifier = party.ExternalIdentifier;
                            localCacheParty.Name = party.Name;
                            localCacheParty.PartyTypeId = party.PartyTypeId;
                            // The response's EncryptedPrivateKey is stored as received in
                            // PrivateRsaKey. It is not decrypted here, unlike the role keys.
                            localCacheParty.PrivateRsaKey = party.EncryptedPrivateKey;
                            localCacheParty.PublicRsaKey = party.PublicKey;
                            localCacheParty.Salt = party.PartySaltBase64;
                        }
                        else
                        {
                            localCache.Parties.Add(new Host.PersistentData.Party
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
                    localCache.SaveChanges();

                    // Update a count of changes.
                    changed += (uint)response.Payload.Changed.Count;
                    deleted += (uint)response.Payload.Deleted.Count;

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
                        if (request.Payload == null)
                        {
                            // Advanced only when the final page has been applied and no interrupt
                            // came.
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

        #endregion

        #region PartyRole

        /// <summary>
        /// Pages through party roles changed since PartyRolesUpdate, less five minutes. On each
        /// page it deletes by PartyRoleId, adds stub parties for both ends of each changed role,
        /// then upserts roles. It keeps no counts for the audit, and moves its marker only after
        /// the last page of a pass that was not interrupted.
        /// </summary>
        private bool FetchPartyRoles(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now)
        {
            _logger.Trace($@"Fetching party roles.");

            // Ask the back-end to fetch recent Host.PersistentData.PartyRole records.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartyRolesUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<PartyRolesSinceResponseModel> response;
            while (request.Payload != null)
            {
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartyRolesSinceResponseModel>>(@"/api/v3/Party/FetchPartyRolesSince", request).Result;

                if (response.Successful)
                {
                    // Host.PersistentData.PartyRole can be deleted in any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        localCache.PartyRoles.RemoveRange(localCache.PartyRoles.Where(o => response.Payload.Deleted.Contains(o.PartyRoleId)));
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.Parties exist, e.g. where a USER is given a new role and old enough
                    // to be moved forward almost as a never-was.
                    var useIds = response.Payload.Changed.Select(o => o.FromPartyId).Distinct();
                    // Union of both sides, so each missing party id gets a single stub row.
                    useIds = useIds.Union(response.Payload.Changed.Select(o => o.ToPartyId)).Distinct();
                    var ids = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Host.PersistentData.Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Update or create party roles in the local cache.
                    foreach (var changedPartyRole in response.Payload.Changed)
                    {
                        // Matched by PartyRoleId. An existing role has its two party ids and type
                        // overwritten; otherwise a new role is added.
                        var localCachePartyRole = localCache.PartyRoles.FirstOrDefault(o => o.PartyRoleId == changedPartyRole.PartyRoleId);
                        if (localCachePartyRole != null)
                        {
                            localCachePartyRole.FromPartyId = changedPartyRole.FromPartyId;
                            localCachePartyRole.PartyRoleTypeId = changedPartyRole.PartyRoleTypeId;
                            localCachePartyRole.ToPartyId = changedPartyRole.ToPartyId;
                        }
                        else
                        {
                            localCache.PartyRoles.Add(new Host.PersistentData.PartyRole
                            {
                                FromPartyId = changedPartyRole.FromPartyId,
                                PartyRoleId = changedPartyRole.PartyRoleId,
                                PartyRoleTypeId = changedPartyRole.PartyRoleTypeId,
                                ToPartyId = changedPartyRole.ToPartyId
                            });
                        }
                    }
                    localCache.SaveChanges();

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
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

        #endregion

        #region PartySetting

        /// <summary>
        /// Pages through party settings changed since PartySettingsUpdate, less five minutes. On
        /// each page it deletes by PartySettingId, adds stub parties for referenced ids, then
        /// upserts settings. It keeps no counts, and moves its marker only after the last page of a
        /// pass that was not interrupted.
        /// </summary>
        private bool FetchPartySettings(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now)
        {
            _logger.Trace($@"Fetching party settings.");

            // Ask the back-end to fetch recent party settings.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.PartySettingsUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<PartySettingsSinceResponseModel> response;

            while (request.Payload != null)
            {
                // The endpoint path here has no leading slash, unlike the other calls. How it is
                // resolved depends on ApiClient2.
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<PartySettingsSinceResponseModel>>(@"api/v3/PartyPreferences/FetchPartySettingsSince", request).Result;
                if (response.Successful)
                {
                    // Host.PersistentData.PartySetting can be deleted in any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        localCache.PartySettings.RemoveRange(localCache.PartySettings.Where(o => response.Payload.Deleted.Contains(o.PartySettingId)));
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.Parties exist, e.g. where a USER is given a new permit and old enough
                    // to be moved forward almost as a never-was.
                    var useIds = response.Payload.Changed.Select(o => o.PartyId).Distinct();
                    var ids = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Host.PersistentData.Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Update or create Host.PersistentData.PartySettings in the local cache.
                    foreach (var changedPartySetting in response.Payload.Changed)
                    {
                        var localCachePartyPartySetting = localCache.PartySettings.FirstOrDefault(o => o.PartySettingId == changedPartySetting.PartySettingId);
                        if (localCachePartyPartySetting != null)
                        {
                            localCachePartyPartySetting.Metadata = changedPartySetting.Metadata;
                            localCachePartyPartySetting.PartyId = changedPartySetting.PartyId;
                            // PartySettingTypeId is nullable in the response but read with .Value,
                            // here and in the insert branch. A setting without a type throws
                            // InvalidOperationException, which reaches Execute's catch, and there
                            // the cache database is deleted and recreated.
                            localCachePartyPartySetting.PartySettingTypeId = changedPartySetting.PartySettingTypeId.Value;
                            localCachePartyPartySetting.ValueInt = changedPartySetting.ValueInt;
                            localCachePartyPartySetting.ValueText = changedPartySetting.ValueText;
                        }
                        else
                        {
                            localCache.PartySettings.Add(new Host.PersistentData.PartySetting
                            {
                                Metadata = changedPartySetting.Metadata,
                                PartyId = changedPartySetting.PartyId,
                                PartySettingId = changedPartySetting.PartySettingId,
                                PartySettingTypeId = changedPartySetting.PartySettingTypeId.Value,
                                ValueInt = changedPartySetting.ValueInt,
                                ValueText = changedPartySetting.ValueText
                            });
                        }
                    }
                    localCache.SaveChanges();

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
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

        #endregion

        #region Seeding

        /// <summary>
        /// Fetch and apply latest seeding data.
        /// </summary>
        /// <param name="since"></param>
        /// <param name="apiClient2"></param>
        /// <param name="localCache"></param>
        /// <returns></returns>
        private bool FetchSeedingData(DateTime since, IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache)
        {
            // Makes one unpaged request for seeding data since the global since time, less five
            // minutes. It upserts account setting types, data elements, data sets, party setting
            // types and setting type areas, each matched by its own id. Nothing is deleted. A
            // single save at the end covers all five collections.
            _logger.Trace($@"Fetching seeding data.");

            // Ask the back-end to fetch seeding data.
            var response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<SeedingSinceResponseModel>>(@"/api/v3/AdcSeeding/FetchSeedingSince",
                new DeviceRequestParametersV3<SinceRequestModel>
                {
                    AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                    AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                    Payload = new SinceRequestModel(SomeTimeBefore(since))
                }).Result;
            // On failure nothing is written, and the false result stops the chain before account
            // settings are fetched.
            if (response.Successful)
            {
                // Update or create account setting types in the local cache.
                foreach (var accountSettingType in response.Payload.AccountSettingTypes)
                {
                    // Each lookup reads the database, where the rows added earlier in this call
                    // are not yet saved. Matches are found only among rows already stored before
                    // this call.
                    var localCacheAccountSettingType = localCache.AccountSettingTypes.FirstOrDefault(o => o.AccountSettingTypeId == accountSettingType.AccountSettingTypeId);
                    if (localCacheAccountSettingType != null)
                    {
                        localCacheAccountSettingType.Code = accountSettingType.Code;
                        localCacheAccountSettingType.DefaultValueInt = accountSettingType.DefaultValueInt;
                        localCacheAccountSettingType.DefaultValueText = accountSettingType.DefaultValueText;
                        localCacheAccountSettingType.Description = accountSettingType.Description;
                        localCacheAccountSettingType.Name = accountSettingType.Name;
                        localCacheAccountSettingType.SettingTypeAreaId = accountSettingType.SettingTypeAreaId;
                    }
                    else
                    {
                        localCache.AccountSettingTypes.Add(new Host.PersistentData.AccountSettingType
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

                // Update or create data elements in the local cache.
                foreach (var dataElement in response.Payload.DataElements)
                {
                    var localCacheDataElement = localCache.DataElements.FirstOrDefault(o => o.DataElementId == dataElement.DataElementId);
                    if (localCacheDataElement != null)
                    {
                        localCacheDataElement.DataElementTypeId = dataElement.DataElementTypeId;
                        localCacheDataElement.DataSetId = dataElement.DataSetId;
                        localCacheDataElement.Description = dataElement.Description;
                        localCacheDataElement.DisplayOrder = dataElement.DisplayOrder;
                        localCacheDataElement.IsEncrypted = dataElement.IsEncrypted;
                        localCacheDataElement.IsHidden = dataElement.IsHidden;
                        localCacheDataElement.IsRequired = dataElement.IsRequired;
                        localCacheDataElement.Name = dataElement.Name;
                    }
                    else
                    {
                        localCache.DataElements.Add(new Host.PersistentData.DataElement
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

                // Update or create data sets in the local cache.
                foreach (var dataSet in response.Payload.DataSets)
                {
                    // Data sets stored here are the ones later used, through
                    // DataSets.FirstOrDefault, to give a DataSetId to stub instances and stub
                    // parent templates.
                    var localCacheDataSet = localCache.DataSets.FirstOrDefault(o => o.DataSetId == dataSet.DataSetId);
                    if (localCacheDataSet != null)
                    {
                        localCacheDataSet.DataSetTypeId = dataSet.DataSetTypeId;
                        localCacheDataSet.Description = dataSet.Description;
                        localCacheDataSet.Name = dataSet.Name;
                    }
                    else
                    {
                        localCache.DataSets.Add(new Host.PersistentData.DataSet
                        {
                            DataSetId = dataSet.DataSetId,
                            DataSetTypeId = dataSet.DataSetTypeId,
                            Description = dataSet.Description,
                            Name = dataSet.Name
                        });
                    }
                }

                // Update or create party setting types in the local cache.
                foreach (var partySettingType in response.Payload.PartySettingTypes)
                {
                    var localCachePartyPartySettingType = localCache.PartySettingTypes.FirstOrDefault(o => o.PartySettingTypeId == partySettingType.PartySettingTypeId);
                    if (localCachePartyPartySettingType != null)
                    {
                        localCachePartyPartySettingType.Code = partySettingType.Code;
                        localCachePartyPartySettingType.DefaultValueInt = partySettingType.DefaultValueInt;
                        localCachePartyPartySettingType.DefaultValueText = partySettingType.DefaultValueText;
                        localCachePartyPartySettingType.Description = partySettingType.Description;
                        localCachePartyPartySettingType.Name = partySettingType.Name;
                    }
                    else
                    {
                        localCache.PartySettingTypes.Add(new Host.PersistentData.PartySettingType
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

                // Update or create setting type areas in the local cache.
                foreach (var settingTypeArea in response.Payload.SettingTypeAreas)
                {
                    var localCacheSettingTypeArea = localCache.SettingTypeAreas.FirstOrDefault(o => o.SettingTypeAreaId == settingTypeArea.SettingTypeAreaId);
                    if (localCacheSettingTypeArea != null)
                    {
                        localCacheSettingTypeArea.Code = settingTypeArea.Code;
                        localCacheSettingTypeArea.Description = settingTypeArea.Description;
                        localCacheSettingTypeArea.Name = settingTypeArea.Name;
                    }
                    else
                    {
                        localCache.SettingTypeAreas.Add(new Host.PersistentData.SettingTypeArea
                        {
                            Code = settingTypeArea.Code,
                            Description = settingTypeArea.Description,
                            Name = settingTypeArea.Name,
                            SettingTypeAreaId = settingTypeArea.SettingTypeAreaId
                        });
                    }
                }
                // Without this single save, none of the five collections' changes from this
                // response would reach the database.
                localCache.SaveChanges();

                return true;
            }
            _logger.Warn(PrettyPrint("Unable to fetch seeding data.", response.Result));
            return false;
        }

        #endregion

        #region SystemUser

        /// <summary>
        /// Pages through system users changed since SystemUsersUpdate, less five minutes. On each
        /// page it deletes, adds stub parties for referenced ids, then upserts users. It adds up
        /// counts across pages and moves the marker only after the last page of a pass that was not
        /// interrupted.
        /// </summary>
        private bool FetchSystemUsers(IApiClient2 apiClient2, Host.PersistentData.LocalCache localCache, DateTime now, out uint changed, out uint deleted)
        {
            _logger.Trace($@"Fetching system users.");
            changed = 0;
            deleted = 0;

            // Ask the back-end to fetch recent system user records.
            var request = new DeviceRequestParametersV3<SinceRequestModel>
            {
                AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier,
                Payload = new SinceRequestModel(SomeTimeBefore(localCache.SystemUsersUpdate), 0, PaginationTake)
            };
            ApiBaseResponse<SystemUsersSinceResponseModel> response;
            while (request.Payload != null)
            {
                response = apiClient2.FetchAsync<DeviceRequestParametersV3<SinceRequestModel>, ApiBaseResponse<SystemUsersSinceResponseModel>>(@"/api/v3/SystemUser/FetchSystemUsersSince", request).Result;

                if (response.Successful)
                {
                    // SystemUser can be deleted in any change event.
                    if (response.Payload.Deleted.Any())
                    {
                        // Unlike the other responses, Deleted here holds objects, not bare ids.
                        // Their SystemUserId values are taken out before being matched against the
                        // cache.
                        var systemUserIds = response.Payload.Deleted.Select(o => o.SystemUserId);
                        localCache.SystemUsers.RemoveRange(localCache.SystemUsers.Where(o => systemUserIds.Contains(o.SystemUserId)));
                        localCache.SaveChanges();
                    }

                    // Ensure Host.PersistentData.Parties exist, e.g. where a SystemUser is attached to a new
                    // Party and old enough to be moved forward almost as a never-was.
                    var useIds = response.Payload.Changed.Select(o => o.PartyId).Distinct();
                    // Each changed user's PartyId that is not cached becomes an id-only party.
                    // FetchParties, which runs earlier in the chain, fills in such a row if that
                    // party later changes.
                    var ids = localCache.Parties.Where(o => useIds.Contains(o.PartyId)).Select(o => o.PartyId);
                    var missingIds = useIds.Except(ids);
                    if (missingIds.Any())
                    {
                        foreach (var missingId in missingIds)
                        {
                            localCache.Parties.Add(new Host.PersistentData.Party
                            {
                                PartyId = missingId
                            });
                        }
                        localCache.SaveChanges();
                    }

                    // Update or create system users in the local cache.
                    foreach (var changedSystemUser in response.Payload.Changed)
                    {
                        // Matched by SystemUserId. An existing row has its identifier, party and
                        // username overwritten; otherwise a new row is added.
                        var localCacheSystemUser = localCache.SystemUsers.FirstOrDefault(o => o.SystemUserId == changedSystemUser.SystemUserId);
                        if (localCacheSystemUser != null)
                        {
                            localCacheSystemUser.Identifier = changedSystemUser.Identifier;
                            localCacheSystemUser.PartyId = changedSystemUser.PartyId;
                            localCacheSystemUser.Username = changedSystemUser.Username;
                        }
                        else
                        {
                            localCache.SystemUsers.Add(new Host.PersistentData.SystemUser
                            {
                                Identifier = changedSystemUser.Identifier,
                                PartyId = changedSystemUser.PartyId,
                                SystemUserId = changedSystemUser.SystemUserId,
                                Username = changedSystemUser.Username
                            });
                        }
                    }
                    localCache.SaveChanges();

                    // Update a count of changes.
                    changed += (uint)response.Payload.Changed.Count;
                    // Deletions are counted by the number of deleted objects in each page, added
                    // across pages.
                    deleted += (uint)response.Payload.Deleted.Count;

                    // Advance the loop.
                    request = new DeviceRequestParametersV3<SinceRequestModel>
                    {
                        AccountApiKey = ServiceContext.Current.AdcSettings.ApiKey,
                        AccountIdentifier = ServiceContext.Current.AdcSettings.AccountIdentifier
                    };
                    if (_canContinue)
                    {
                        request.Payload = response.Payload.GetNextRequest();

                        // Record the highest point of update.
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

        #endregion

        #region IInterruptableJob

        /// <summary>
        /// Starts true and is only ever set to false, by Interrupt. volatile makes a write from the
        /// cancellation callback thread visible to the thread running the fetch loops.
        /// </summary>
        private volatile bool _canContinue = true;

        /// <summary>
        /// Interrupt a task that may be already Execute'ing.
        /// </summary>
        public void Interrupt()
        {
            // The flag is not checked in the middle of a page. The current page is fully applied
            // and saved, and paging and the chain stop at their next check.
            _canContinue = false;
        }

        #endregion

        #region ILogger

        /// <summary>
        /// One logger shared by all instances of the job, because the field is static.
        /// </summary>
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        #endregion
    }
}
