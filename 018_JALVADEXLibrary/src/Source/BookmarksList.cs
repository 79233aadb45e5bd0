/*
 * Keeps an observable list of bookmarks in step with encrypted data set instances. These instances
 * are held per party group and in the user's own store, grouped by data set id. The methods handle
 * four events: removal of a template, arrival of an instance that can now be read through its
 * encrypting party, satisfaction of an access policy, and local adds or replacements. When
 * LiveUpdates is on, adds and replacements are also submitted to the server. State is shared
 * through _partyGroups, _groupedDataSetInstances and Items, and changes to Items are made under a
 * lock on Items. Most entry points do nothing until Ready is true.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.Crypto;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.Workgroup;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.Models.DataSetInstance;

namespace CalmeMex.BookmarksList
{
    public abstract partial class AbstractBookmarksList<DesktopBookmark, WebBookmark> : INotifyPropertyChanged, INotifyCollectionChanged
        where DesktopBookmark : class, IDesktopBookmarkModel, new()
        where WebBookmark : class, IWebBookmarkModel, new()
    {
        /// <summary>
        /// Purges every instance built from the template: first from each group's grouped lists,
        /// then from the user's own grouped lists, then the matching bookmarks from Items. Only
        /// after all of that is the template itself dropped from DataSetInstanceTemplates.
        /// </summary>
        private void TemplateRemoved(int templateId)
        {
            if (!Ready)
            {
                return;
            }

            // Groups whose GroupedDataSetInstances is null hold no instances and are skipped.
            foreach (GroupModel group in _partyGroups)
            {
                if (group.GroupedDataSetInstances != null)
                {
                    foreach (List<DataSetInstance3Model> dataSetInstances in group.GroupedDataSetInstances.Values)
                    {
                        dataSetInstances.RemoveAll(o => o.DataSetInstanceTemplateId == templateId);
                    }
                }
            }

            foreach (List<DataSetInstance3Model> dataSetInstances in _groupedDataSetInstances.Values)
            {
                dataSetInstances.RemoveAll(o => o.DataSetInstanceTemplateId == templateId);
            }

            lock (Items)
            {
                // The matches are copied into a new list first, because removing from Items while
                // a Where query is still enumerating it would invalidate that enumerator.
                foreach (IBookmarkModel bookmark in new List<IBookmarkModel>(Items.Where(o => o.DataSetInstanceTemplateId == templateId)))
                {
                    Items.Remove(bookmark);
                }
            }

            // The plural suffix is empty only when Count is 1: a count of 1 logs "1 item", and 3
            // logs "3 items".
            Logger.Debug(string.Format("Now containing {0} item{1}.", Count, Count == 1 ? string.Empty : "s"));

            DataSetInstanceTemplates.Remove(DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == templateId));
        }

        /// <summary>
        /// Replaces a decrypted instance with the version fetched for its encrypting party, then
        /// acts on it according to its data set. A person key triggers full decryption, a workgroup
        /// key decrypts its group, and any other tracked data set becomes or refreshes a bookmark.
        /// Nothing happens if either id is zero. The role id is only checked for being non-zero.
        /// </summary>
        private async Task BookmarkAwaitingRsaDecryption(int dataSetInstanceId, int dataSetInstanceRoleId)
        {
            if ((dataSetInstanceId != 0) && (dataSetInstanceRoleId != 0))
            {
                DataSetInstance3Model existingDataSetInstance = null;
                // The search stops at the first list holding a decrypted instance with this id. If
                // no list has one, no request is made.
                lock (_groupedDataSetInstances)
                {
                    foreach (List<DataSetInstance3Model> dataSetInstances in _groupedDataSetInstances.Values)
                    {
                        existingDataSetInstance = dataSetInstances.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId && o.IsDecrypted);
                        if (existingDataSetInstance != null)
                        {
                            break;
                        }
                    }
                }

                if (existingDataSetInstance != null)
                {
                    // The request carries the encrypting party of the local instance plus the
                    // session identifiers from _identificationBundle.
                    RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel> parameters = new RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel>
                    {
                        Payload = new EncryptingPartyDataSetInstanceRequestModel
                        {
                            DataSetInstanceId = dataSetInstanceId,
                            EncryptingPartyId = existingDataSetInstance.EncryptingPartyId
                        },
                        SessionIdentifier = _identificationBundle.SessionIdentifier,
                        SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                        UserSessionId = _identificationBundle.UserSessionId
                    };

                    ApiBaseResponse<DataSetInstance3Model> response = await _apiClient2.PostAsync<RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel>, ApiBaseResponse<DataSetInstance3Model>>("api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", parameters).ConfigureAwait(false);
                    DataSetInstance3Model unknownDataSetInstance = response.Payload;
                    // The fetched instance is stored only when the call succeeded, a payload came
                    // back, and a list already exists for its data set id. A new data set id is
                    // never added here.
                    if (response.Successful && (unknownDataSetInstance != null) && _groupedDataSetInstances.TryGetValue(unknownDataSetInstance.DataSetId, out List<DataSetInstance3Model> dataSetInstances))
                    {
                        lock (dataSetInstances)
                        {
                            // The local instance was selected because it was decrypted, so it is
                            // removed only if its flag has changed since. Otherwise the fetched
                            // instance is added alongside it.
                            if (!existingDataSetInstance.IsDecrypted)
                            {
                                dataSetInstances.Remove(existingDataSetInstance);
                            }
                            dataSetInstances.Add(unknownDataSetInstance);
                        }

                        if (unknownDataSetInstance.DataSetId == DataSetId.PersonKey)
                        {
                            await DecryptData();
                        }
                        else if (unknownDataSetInstance.DataSetId == DataSetId.WorkgroupKey)
                        {
                            // The workgroup key is matched to its group by owning party. If no
                            // group has that party id, the key stays only in the grouped list.
                            GroupModel group = _partyGroups.FirstOrDefault(o => o.PartyId == unknownDataSetInstance.OwningPartyId);
                            if (group != null)
                            {
                                group.PartyKey = unknownDataSetInstance;
                                // Bookmarks from the group are added only when decrypting the
                                // group with its new key succeeds.
                                if (Decrypt(group))
                                {
                                    AddNewBookmarksFromGroup(group);
                                    Logger.Debug(string.Format("Now containing {0} item{1}.", Count, Count == 1 ? string.Empty : "s"));
                                }
                            }
                        }
                        else if (DataSetIds.Contains(unknownDataSetInstance.DataSetId) && Decrypt(unknownDataSetInstance))
                        {
                            lock (Items)
                            {
                                IBookmarkModel bookmark = Items.FirstOrDefault(o => o.DataSetInstanceId == unknownDataSetInstance.DataSetInstanceId);
                                // An existing bookmark with this instance id is kept, not rebuilt.
                                // A new one is added only if GetItem can build it. Either way,
                                // permissions are reapplied.
                                if (bookmark == null)
                                {
                                    bookmark = GetItem(unknownDataSetInstance);
                                    if (bookmark != null)
                                    {
                                        Items.Add(bookmark);
                                        Logger.Debug(string.Format("Now containing {0} item{1}.", Count, Count == 1 ? string.Empty : "s"));
                                    }
                                }

                                if (bookmark != null)
                                {
                                    SetPermissions(bookmark);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the access policy with this id is satisfied. It unlocks every instance
        /// enforcing that policy, in groups and in the user's own store. Bookmarks that already
        /// exist are then replaced with ones rebuilt from the unlocked instances, and ItemsUnlocked
        /// is raised. It needs both Ready and LiveUpdates.
        /// </summary>
        private async Task UnlockBookmarkOrWorkgroup(int accountAppAccessPolicyId)
        {
            if (!Ready || !LiveUpdates)
            {
                return;
            }

            List<DataSetInstance3Model> unlockedDataSetInstances = new List<DataSetInstance3Model>();
            foreach (GroupModel group in _partyGroups)
            {
                // A group without a key takes the first workgroup key from the user's own store
                // whose owning party matches the group.
                if ((group.PartyKey == null) && _groupedDataSetInstances.TryGetValue(DataSetId.WorkgroupKey, out List<DataSetInstance3Model> workgroupDataSetInstances))
                {
                    group.PartyKey = workgroupDataSetInstances.FirstOrDefault(o => o.OwningPartyId == group.PartyId);
                }

                // The short-circuit order matters. Unlock is awaited only for a group whose key
                // enforces this policy and that has grouped instances.
                if ((group.PartyKey != null) && (group.PartyKey.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId) && (group.GroupedDataSetInstances != null) && await Unlock(group.PartyKey, BookmarkLockMethod.AccessPolicy))
                {
                    string decryptedRsaKey = null;
                    try
                    {
                        // First throws if the key has no data element with id 98. The catch then
                        // treats that the same as a failed decryption.
                        DataElementInstanceModel dataElementInstance = group.PartyKey.DataElementInstances.First(o => o.DataElementId == 98);
                        // Both the stored PrivateRsaKey and the element value are Base64-decoded
                        // before decryption. The decrypted result is itself Base64 text, which is
                        // decoded again into UTF-8 bytes.
                        byte[] decryptedBytes = Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(group.PrivateRsaKey), Convert.FromBase64String(dataElementInstance.Value)));
                        decryptedRsaKey = Encoding.UTF8.GetString(decryptedBytes, 0, decryptedBytes.Length);
                    }
                    catch
                    {
                        Logger.Warn(string.Format("Unable to decrypt the private RSA key of group {0}.", group.PartyId));
                    }
                    // On failure, PrivateRsaKey and IsDecrypted are left unchanged, but the
                    // group's instances below are still processed.
                    if (decryptedRsaKey != null)
                    {
                        group.PrivateRsaKey = decryptedRsaKey;
                        group.IsDecrypted = true;
                    }

                    foreach (int dataSetId in DataSetIds)
                    {
                        if (group.GroupedDataSetInstances.TryGetValue(dataSetId, out List<DataSetInstance3Model> dataSetInstances))
                        {
                            foreach (DataSetInstance3Model dataSetInstance in dataSetInstances)
                            {
                                if ((dataSetInstance.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId) && await Unlock(dataSetInstance, BookmarkLockMethod.AccessPolicy))
                                {
                                    unlockedDataSetInstances.Add(dataSetInstance);
                                }

                                // Every instance in the group's tracked lists, unlocked or not,
                                // takes its temporal lock state from the initial flag. That flag
                                // is then cleared, so the copy happens once per instance.
                                dataSetInstance.LockedByTemporalAvailabilities = dataSetInstance.InitiallyLockedByTemporalAvailabilities;
                                dataSetInstance.InitiallyLockedByTemporalAvailabilities = false;
                            }
                        }
                    }
                }
                else
                {
                    if (group.PartyKey != null)
                    {
                        // When the group key was not unlocked by this policy, its instances are
                        // unlocked one by one. This happens only if the key itself has no access
                        // policy of its own.
                        if (group.PartyKey.AccountAppAccessPolicyId == null)
                        {
                            if (group.GroupedDataSetInstances != null)
                            {
                                foreach (int dataSetId in DataSetIds)
                                {
                                    if (group.GroupedDataSetInstances.TryGetValue(dataSetId, out List<DataSetInstance3Model> dataSetInstances))
                                    {
                                        foreach (DataSetInstance3Model dataSetInstance in dataSetInstances.Where(o => o.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId))
                                        {
                                            if (await Unlock(dataSetInstance, BookmarkLockMethod.AccessPolicy))
                                            {
                                                unlockedDataSetInstances.Add(dataSetInstance);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The user's own instances are processed the same way, whatever happened in the
            // groups.
            foreach (int dataSetId in DataSetIds)
            {
                if (_groupedDataSetInstances.TryGetValue(dataSetId, out List<DataSetInstance3Model> dataSetInstances))
                {
                    foreach (DataSetInstance3Model dataSetInstance in dataSetInstances.Where(o => o.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId))
                    {
                        if (await Unlock(dataSetInstance, BookmarkLockMethod.AccessPolicy))
                        {
                            unlockedDataSetInstances.Add(dataSetInstance);
                        }
                    }
                }
            }

            ItemsUnlockedEventArgs args = new ItemsUnlockedEventArgs(accountAppAccessPolicyId);
            lock (Items)
            {
                foreach (DataSetInstance3Model dataSetInstance in unlockedDataSetInstances)
                {
                    // Only instances that already have a bookmark are swapped. An unlocked
                    // instance without one, or one GetItem cannot build, adds nothing and is not
                    // reported.
                    IBookmarkModel existing = Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId);
                    IBookmarkModel replacement = GetItem(dataSetInstance);
                    if ((existing != null) && (replacement != null))
                    {
                        SetPermissions(replacement);
                        // Assigning by index keeps the bookmark's position and raises a replace
                        // notification rather than a remove and an add.
                        int i = Items.IndexOf(existing);
                        Items[i] = replacement;
                        args.UnlockedItems.Add(replacement);
                    }
                }
            }

            // The event is raised only when at least one bookmark was replaced.
            if (args.UnlockedItems.Count > 0)
            {
                ItemsUnlocked?.Invoke(this, args);
            }
        }

        /// <summary>
        /// Holds the bookmarks themselves. Writers lock this collection.
        /// </summary>
        protected ObservableCollection<IBookmarkModel> Items { get; private set; }

        /// <summary>
        /// Adds a bookmark by first creating its data set instance on the server. The result is
        /// true only if creation succeeded, the response could be decrypted, and every linked
        /// credential update succeeded. With LiveUpdates off the result stays false and the item is
        /// never added, so a false result means Items is unchanged.
        /// </summary>
        protected async Task<bool> GenericAdd(IBookmarkModel item)
        {
            bool result = false;

            if (!Ready)
            {
                return result;
            }

            IEnumerable<IBookmarkModel> itemsToUpdate = Enumerable.Empty<IBookmarkModel>();
            if (LiveUpdates)
            {
                DataSetInstance3Model dataSetInstance = CreateDataSetInstance(item.DataSetId);
                if (dataSetInstance != null)
                {
                    // The instance is filled from the item and encrypted before it is submitted.
                    UpdateDataSetInstance(dataSetInstance, item);
                    Encrypt(dataSetInstance);

                    DataSetInstance3Model createDataSetInstanceResponse = await SubmitCreateDataSetInstance(dataSetInstance);
                    if ((createDataSetInstanceResponse != null) && Decrypt(createDataSetInstanceResponse))
                    {
                        // The server response supplies all ids, ownership and permissions, so the
                        // item matches the stored instance.
                        item.AccountTemplateGroupCredentialId = createDataSetInstanceResponse.AccountTemplateGroupCredentialId;
                        item.DataSetInstanceId = createDataSetInstanceResponse.DataSetInstanceId;
                        item.DataSetInstanceRoleId = createDataSetInstanceResponse.DataSetInstanceRole.DataSetInstanceRoleId;
                        item.DataSetInstanceTemplateId = createDataSetInstanceResponse.DataSetInstanceTemplateId;
                        item.KeyStatusId = createDataSetInstanceResponse.DataSetInstanceRole.KeyStatusId;
                        item.OwnedByUser = true;
                        item.OwningPartyId = createDataSetInstanceResponse.OwningPartyId;
                        item.OwningPartyName = createDataSetInstanceResponse.OwningPartyName;
                        item.Permissions = createDataSetInstanceResponse.DataSetInstanceRole.Permissions;

                        result = true;

                        if (item.AccountTemplateGroupCredentialId != null)
                        {
                            // The query is deferred. It matches bookmarks sharing this credential
                            // group and username, and it is evaluated again in the loop that
                            // copies the password. The new item is not yet in Items, so it never
                            // matches itself.
                            itemsToUpdate = Items.Where(o => o.AccountTemplateGroupCredentialId == item.AccountTemplateGroupCredentialId && o.Username == item.Username);
                            List<Task<bool>> tasks = new List<Task<bool>>();
                            foreach (IBookmarkModel existingItem in itemsToUpdate)
                            {
                                tasks.Add(ReplaceOrUpdateCredentials(item, existingItem, item));
                            }
                            bool[] results = await Task.WhenAll(tasks);
                            // All over an empty result array is true, so with no linked bookmarks
                            // the add still succeeds. With two linked bookmarks and one failed
                            // update, the result is false and nothing is added.
                            result = results.All(o => o);
                        }
                    }
                }
            }

            if (result)
            {
                foreach (IBookmarkModel otherItem in itemsToUpdate)
                {
                    otherItem.Password = item.Password;
                }
                lock (Items)
                {
                    // A bookmark with the same instance id that is already present, for example
                    // one added meanwhile by another update, prevents a duplicate.
                    if (!Items.Any(o => o.DataSetInstanceId == item.DataSetInstanceId))
                    {
                        Items.Add(item);
                        Logger.Debug(string.Format("Now containing {0} item{1}.", Count, Count == 1 ? string.Empty : "s"));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces a bookmark locally right away, then, if allowed, pushes the change to the
        /// server. The returned flag reports only the server step. It is false when LiveUpdates is
        /// off, when the old bookmark has no instance id, or when it lacks the update permission,
        /// even though Items has already changed.
        /// </summary>
        protected async Task<bool> GenericReplace(int index, IBookmarkModel item)
        {
            bool result = false;

            if (!Ready)
            {
                return result;
            }

            IBookmarkModel itemToReplace;
            IEnumerable<IBookmarkModel> itemsToUpdate;

            lock (Items)
            {
                itemToReplace = Items[index];

                // When the new item carries its own instance id, that id decides which bookmark is
                // replaced, not the index. For example, index 2 with an item whose id belongs to
                // position 5 replaces position 5.
                if ((item.DataSetInstanceId != 0) && (item.DataSetInstanceId != itemToReplace.DataSetInstanceId))
                {
                    itemToReplace = Items.FirstOrDefault(o => o.DataSetInstanceId == item.DataSetInstanceId);
                    index = Items.IndexOf(itemToReplace);
                }

                if (itemToReplace.AccountTemplateGroupCredentialId != null)
				{
                    // ToList captures the linked bookmarks inside the lock, so later changes to
                    // Items do not alter the set updated below.
                    itemsToUpdate = Items.Where(o => o.AccountTemplateGroupCredentialId == itemToReplace.AccountTemplateGroupCredentialId && o.Username == item.Username).ToList();
                }
                else
				{
                    itemsToUpdate = Enumerable.Empty<IBookmarkModel>();
                }

                // Linked bookmarks receive the new password and ExtraEncrypted1 before the
                // replacement is stored.
                foreach (IBookmarkModel otherItem in itemsToUpdate)
                {
                    otherItem.Password = item.Password;
                    otherItem.ExtraEncrypted1 = item.ExtraEncrypted1;
				}

                Items[index] = item;
            }

            // Union drops duplicates. If the replaced bookmark also matches the credential query,
            // it is submitted only once.
            IEnumerable<IBookmarkModel> replacedItems = itemsToUpdate.Union(new IBookmarkModel[] { itemToReplace });

            if (LiveUpdates && (itemToReplace.DataSetInstanceId != 0) && ((DataSetInstanceRolePermissions)itemToReplace.Permissions).HasFlag(DataSetInstanceRolePermissions.UpdateDataSetInstance))
            {
                List<Task<bool>> tasks = new List<Task<bool>>();
                foreach (IBookmarkModel existingItem in replacedItems)
                {
                    // Each submission receives the replaced bookmark, the bookmark being updated
                    // and the new item. All run concurrently, and the result is true only if every
                    // one succeeds.
                    tasks.Add(ReplaceOrUpdateCredentials(itemToReplace, existingItem, item));
                }
                bool[] results = await Task.WhenAll(tasks);
                result = results.All(o => o);
            }

            return result;
        }
    }
}
