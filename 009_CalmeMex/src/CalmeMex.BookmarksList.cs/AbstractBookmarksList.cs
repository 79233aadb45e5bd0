/*
 * Prepares the bookmark list by getting the person key and then unlocking the data that depends on
 * it. Initialise chooses one of three routes. On first use it creates a person key and keypairs,
 * notifies the server and returns. If a passphrase's private key is missing or unreadable, it
 * recreates that keypair, notifies the server and returns. Otherwise it recovers the person key
 * according to EncryptionVersion. With a key loaded, it decrypts the party RSA key, the workgroup
 * and organisation unit keys, and the party groups, then merges decrypted data set instances into
 * Items.
 */
using Microsoft.AspNetCore.SignalR.Client;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Exceptions;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Workgroup;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V3Api;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace CalmeMex.BookmarksList
{
    public abstract partial class AbstractBookmarksList<DesktopBookmark, WebBookmark> : INotifyPropertyChanged, INotifyCollectionChanged
    where DesktopBookmark : class, IDesktopBookmarkModel, new()
    where WebBookmark : class, IWebBookmarkModel, new()
    {
        /// <summary>
        /// Handler signature for events that carry an ItemsUnlockedEventArgs payload.
        /// </summary>
        public delegate void ItemsUnlockedEventHandler(object sender, Events.ItemsUnlockedEventArgs e);

        /// <summary>
        /// Cause recorded in ReadinessReason when Initialise returns false. Initialise sets Timeout
        /// when a 15-second key-creation wait expires and Decrypting for its other key failures; it
        /// does not set Connectivity, Unauthorised or Server.
        /// </summary>
        public enum Reason
        {
            Connectivity,
            Timeout,
            Unauthorised,
            Decrypting,
            Server
        }

        /// <summary>
        /// Returns true when the list is ready. The first two branches return before the shared
        /// steps below. Only the third branch, or an already loaded PersonKey with no passphrase
        /// key to repair, continues to the decryption and merge steps.
        /// </summary>
        private async Task<bool> Initialise()
        {
            try
            {
                // Creation route: no key is in memory and no person-key instances were fetched, so
                // new keys are made rather than recovered.
                if (PersonKey == null && !_groupedDataSetInstances.ContainsKey(DataSetId.PersonKey))
                {
                    Logger.Debug("A person key is being created.");
                    Task<bool> createPersonKeyDataSetInstance;
                    Task<bool> createUserSecureAuthenticationRsaKeypair;
                    try
                    {
                        // Both tasks start before either is awaited, so they run side by side
                        // under one shared 15-second limit.
                        createPersonKeyDataSetInstance = CreatePersonKeyDataSetInstance();

                        if (string.IsNullOrEmpty(_passphrase))
                        {
                            // Without a passphrase there is no passphrase-protected keypair to
                            // create. A completed true task lets the combined check below depend
                            // on the person key result alone.
                            createUserSecureAuthenticationRsaKeypair = Task.FromResult(true);
                        }
                        else
                        {
                            createUserSecureAuthenticationRsaKeypair = _partyIdentity.CreateUserSecureAuthenticationRsaKeypair(_passphrase, _encryptionMethods);
                        }

                        // A timeout is handled by the TimeoutException catch below. Any other
                        // exception from either task goes to the general catch and is reported as
                        // Decrypting.
                        await Task.WhenAll(createPersonKeyDataSetInstance, createUserSecureAuthenticationRsaKeypair).TimeoutAfter(TimeSpan.FromSeconds(15));
                    }
                    catch (TimeoutException)
                    {
                        Logger.Info("Timed out while creating a person key.");

                        ReadinessReason = Reason.Timeout;

                        return false;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);

                        ReadinessReason = Reason.Decrypting;

                        return false;
                    }

                    // Both tasks have finished once WhenAll completes, so reading Result does not
                    // block.
                    if (createPersonKeyDataSetInstance.Result && createUserSecureAuthenticationRsaKeypair.Result)
                    {
                        // New keys are marked as encryption version 3, the version whose keys the
                        // recovery route reads back from data set instances.
                        EncryptionVersion = 3;

                        // Ready and LiveUpdates are set only if the party RSA keypair is also
                        // created. This route returns without running the decryption and merge
                        // steps further down.
                        if (await _partyIdentity.CreatePartyRsaKeypair(PersonKey, _encryptionMethods))
                        {
                            Ready = true;

                            LiveUpdates = true;

                            // Tells the server the RSA keys exist, passing the session, system
                            // user and user session identifiers from the identification bundle.
                            // The response is not inspected.
                            await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse>("/api/v3/DataSharing/NotifyRSAReady", new RequestMessageBaseParametersV3 { SessionIdentifier = _identificationBundle.SessionIdentifier, SystemUserIdentifier = _identificationBundle.SystemUserIdentifier, UserSessionId = _identificationBundle.UserSessionId });

                            return true;
                        }
                    }

                    // Reached when either creation task or the party keypair creation reports
                    // false without throwing.
                    ReadinessReason = Reason.Decrypting;

                    return false;
                }
                else if (!string.IsNullOrEmpty(_passphrase) && (string.IsNullOrWhiteSpace(_partyIdentity.MainUserSecureAuthentication.PrivateRsaKey) || !_partyIdentity.AttemptDecryptUserSecureAuthenticationRsaPrivate(_passphrase, _encryptionMethods)))
                {
                    // We have a passphrase but no usable private RSA key for the user secure authentication.
                    Logger.Debug("Creating a user secure authentication RSA keypair.");
                    // Stays false on timeout or error, so the method returns false with the reason
                    // set by the matching catch.
                    bool createdPassphraseUserSecureAuthenticationRsaKeypair = false;
                    try
                    {
                        createdPassphraseUserSecureAuthenticationRsaKeypair = await _partyIdentity.CreateUserSecureAuthenticationRsaKeypair(_passphrase,
                            _encryptionMethods).TimeoutAfter(TimeSpan.FromSeconds(15));
                    }
                    catch (TimeoutException)
                    {
                        Logger.Info("Timed out while creating a user secure authentication RSA keypair.");

                        ReadinessReason = Reason.Timeout;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e);

                        ReadinessReason = Reason.Decrypting;
                    }

                    // No party keypair is created here. On success the list is marked ready, the
                    // server is notified, and the method returns before the shared steps below.
                    if (createdPassphraseUserSecureAuthenticationRsaKeypair)
                    {
                        Ready = true;

                        LiveUpdates = true;

                        await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse>("/api/v3/DataSharing/NotifyRSAReady", new RequestMessageBaseParametersV3 { SessionIdentifier = _identificationBundle.SessionIdentifier, SystemUserIdentifier = _identificationBundle.SystemUserIdentifier, UserSessionId = _identificationBundle.UserSessionId });

                        return true;
                    }
                    else
                    {
                        // If creation returned false without throwing, ReadinessReason keeps
                        // whatever value it already had.
                        return false;
                    }
                }
                else if (PersonKey == null)
                {
                    if (EncryptionVersion == 3)
                    {
                        Logger.Debug("Retrieving a person key using encryption version 3.");

                        if (_groupedDataSetInstances.TryGetValue(DataSetId.PersonKey, out List<DataSetInstance3Model> personKeyDataSetInstances))
                        {
                            // The instance must be encrypted by this party and linked to the main
                            // user secure authentication. Find returns the first match, or null if
                            // there is none.
                            DataSetInstance3Model personKeyDataSetInstance = personKeyDataSetInstances.Find(o => o.EncryptingPartyId == _partyIdentity.SystemUserIdentity.PartyId && o.DataSetInstanceRole.UserSecureAuthenticationId == _partyIdentity.MainUserSecureAuthentication.UserSecureAuthenticationId);

                            if (personKeyDataSetInstance == null)
                            {
                                Logger.Error($"Unable to find a person key data set instance specific to user secure authentication ID {_partyIdentity.MainUserSecureAuthentication.UserSecureAuthenticationId}.");

                                ReadinessReason = Reason.Decrypting;

                                return false;
                            }

                            byte[] personKeyKey = null;

                            // A cached _personKeyKey skips decrypting the role's encryption key.
                            if (_personKeyKey != null)
                            {
                                personKeyKey = _personKeyKey;
                            }
                            else
                            {
                                try
                                {
                                    // Status 103: the role's encryption key is decrypted with the
                                    // passphrase and party salt. The resulting text is Base64 for
                                    // the key bytes.
                                    if (personKeyDataSetInstance.DataSetInstanceRole.KeyStatusId == 103)
                                    {
                                        string passphrase = _encryptionMethods.Decrypt(Convert.FromBase64String(personKeyDataSetInstance.DataSetInstanceRole.EncryptionKey), _passphrase, Convert.FromBase64String(_partyIdentity.SystemUserIdentity.PartySalt));

                                        personKeyKey = Convert.FromBase64String(passphrase);
                                    }
                                    else if (personKeyDataSetInstance.DataSetInstanceRole.KeyStatusId == 102)
                                    {
                                        // Status 102: the role's encryption key is decrypted with
                                        // the user's private RSA key. It is then re-encrypted with
                                        // the passphrase and party salt and sent to FinaliseShare
                                        // along with the role id.
                                        byte[] password = _encryptionMethods.Decrypt(Convert.FromBase64String(personKeyDataSetInstance.DataSetInstanceRole.EncryptionKey), _partyIdentity.MainUserSecureAuthentication.PrivateRsaKey);

                                        string passwordString = Encoding.UTF8.GetString(password, 0, password.Length);

                                        personKeyKey = Convert.FromBase64String(passwordString);

                                        string passphraseEncrypted = Convert.ToBase64String(_encryptionMethods.Encrypt(passwordString, _passphrase, Convert.FromBase64String(_partyIdentity.SystemUserIdentity.PartySalt)));

                                        await _apiClient2.PutAsync<RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>, ApiBaseResponse>("/api/v3/DataSharing/FinaliseShare", new RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata> { Payload = new DataSetInstanceSharingUpdateMetadata { KeyValue = passphraseEncrypted, DataSetInstanceRoleId = personKeyDataSetInstance.DataSetInstanceRole.DataSetInstanceRoleId }, SessionIdentifier = _identificationBundle.SessionIdentifier, SystemUserIdentifier = _identificationBundle.SystemUserIdentifier, UserSessionId = _identificationBundle.UserSessionId });
                                    }
                                    else if (personKeyDataSetInstance.DataSetInstanceRole.KeyStatusId == 101)
                                    {
                                        // Status 101, like any status other than 102 or 103,
                                        // leaves personKeyKey null.
                                        Logger.Error("Unable to decrypt or decode the person key data set instance encryption key because it is in AwaitingRsaGeneration status.");
                                    }
                                }
                                catch
                                {
                                    // Bad Base64 or a failed decryption is logged without the
                                    // exception object and leaves personKeyKey null.
                                    Logger.Error("Unable to decrypt or decode the person key data set instance encryption key.");
                                }
                            }

                            try
                            {
                                // The first data element instance holds the encrypted person key.
                                // Its decrypted text is Base64-decoded to produce PersonKey. On
                                // failure PersonKey stays null, and the check further down reports
                                // Decrypting.
                                string personKeyString = _encryptionMethods.Decrypt(Convert.FromBase64String(personKeyDataSetInstance.DataElementInstances[0].Value), personKeyKey);

                                PersonKey = Convert.FromBase64String(personKeyString);
                            }
                            catch
                            {
                                Logger.Error("Unable to decrypt or decode the person key data element instance value.");
                            }

                            // References to the instance and the key material are dropped once
                            // PersonKey has been derived or has failed.
                            personKeyDataSetInstance = null;

                            personKeyKey = null;
                        }
                        else
                        {
                            Logger.Debug("Unable to find a group of data set instances for AES person keys.");
                        }
                    }
                    else if (EncryptionVersion == 2)
                    {
                        Logger.Debug("Generating a person key using encryption version 2.");

                        try
                        {
                            // Version 2 stores no person key. It is regenerated from the
                            // passphrase and party salt each time.
                            PersonKey = _encryptionMethods.GenerateKey(_passphrase, Convert.FromBase64String(_partyIdentity.SystemUserIdentity.PartySalt));
                        }
                        catch
                        {
                            Logger.Error("Unable to generate a person key from passphrase and salt.");
                        }
                    }
                    else
                    {
                        Logger.Error($"Unknown encryption version {EncryptionVersion}, so cannot determine a person key.");
                    }
                }

                // Every route that arrives here without a non-empty PersonKey ends as Decrypting.
                // This includes an unknown encryption version, a missing instance and a failed
                // decryption.
                if (PersonKey == null
                    || PersonKey.Length == 0)
                {
                    ReadinessReason = Reason.Decrypting;

                    return false;
                }

                // The party RSA private key is unlocked with PersonKey before any data set
                // instance or group is decrypted below.
                if (!_partyIdentity.AttemptDecryptPartyRsa(PersonKey, _encryptionMethods))
                {
                    Logger.Error("Unable to decrypt or decode the encrypted RSA private key.");

                    ReadinessReason = Reason.Decrypting;

                    return false;
                }

                // A copy of DataSetIds is extended with the workgroup and organisation unit key
                // sets, leaving DataSetIds unchanged. The group keys are therefore decrypted
                // before the party groups and the bookmark instances.
                foreach (int dataSet in new List<int>(DataSetIds) { DataSetId.WorkgroupKey, DataSetId.OrganisationUnitKey })
                {
                    if (_groupedDataSetInstances.TryGetValue(dataSet, out List<DataSetInstance3Model> dataSetInstances))
                    {
                        foreach (DataSetInstance3Model dataSetInstance in dataSetInstances)
                        {
                            Decrypt(dataSetInstance);
                        }
                    }
                }

                // Party groups are decrypted after the key instances above and before their
                // grouped instances are merged below.
                foreach (GroupModel partyGroup in _partyGroups)
                {
                    Decrypt(partyGroup);
                }

                // Only the bookmark data sets in DataSetIds are merged into Items. The key data
                // sets were used only for decryption.
                foreach (int dataSet in DataSetIds)
                {
                    if (_groupedDataSetInstances.TryGetValue(dataSet, out List<DataSetInstance3Model> dataSetInstances))
                    {
                        foreach (DataSetInstance3Model dataSetInstance in dataSetInstances)
                        {
                            // Items is locked for each instance, so each lookup and update pair is
                            // atomic with respect to other code that locks Items.
                            lock (Items)
                            {
                                // Instances that did not decrypt are skipped and never reach
                                // Items.
                                if (dataSetInstance.IsDecrypted)
                                {
                                    IBookmarkModel existing = FindItemLike(dataSetInstance);

                                    IBookmarkModel updated = GetItem(dataSetInstance);

                                    if (existing == null)
                                    {
                                        Items.Add(updated);
                                    }
                                    else
                                    {
                                        // A matching item is replaced only when the new LockedBy
                                        // is lower. For example, existing 2 and updated 1 swaps in
                                        // the update, while equal values keep the existing item.
                                        if (updated.LockedBy < existing.LockedBy)
                                        {
                                            int index = Items.IndexOf(existing);

                                            Items[index] = updated;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The same merge is applied to instances held inside each party group, skipping
                // groups with no grouped instances. This runs after the list's own instances, so a
                // group copy replaces an own copy only when its LockedBy is lower.
                foreach (GroupModel partyGroup in _partyGroups)
                {
                    if (partyGroup.GroupedDataSetInstances != null)
                    { 
                        foreach (int dataSet in DataSetIds)
                        {
                            if (partyGroup.GroupedDataSetInstances.TryGetValue(dataSet, out List<DataSetInstance3Model> dataSetInstances))
                            {
                                foreach (DataSetInstance3Model dataSetInstance in dataSetInstances)
                                {
                                    lock (Items)
                                    {
                                        // Undecrypted group instances are skipped here as well.
                                        if (dataSetInstance.IsDecrypted)
                                        {
                                            IBookmarkModel existing = FindItemLike(dataSetInstance);

                                            IBookmarkModel updated = GetItem(dataSetInstance);

                                            if (existing == null)
                                            {
                                                Items.Add(updated);
                                            }
                                            else
                                            {
                                                if (updated.LockedBy < existing.LockedBy)
                                                {
                                                    int index = Items.IndexOf(existing);

                                                    Items[index] = updated;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The domain matching rule index is rebuilt after every merge into Items and
                // before permissions are applied.
                RefreshDomainMatchingRuleIndexedBookmarks();

                IEnumerable<IBookmarkModel> bookmarks = DomainMatchingRuleIndexedBookmarks.Values.SelectMany(o => o);

                Logger.Debug("Setting permissions on all items.");

                // Permissions are applied once, after Items holds all merged bookmarks.
                SetPermissions();

                return true;
            }
            catch (Exception e)
            {
                // Exceptions not handled inside the branches, such as failures from the server
                // calls, propagate to the caller.
                throw;
            }
        }
    }
}
