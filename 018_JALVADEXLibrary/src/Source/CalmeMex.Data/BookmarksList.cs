/*
 * Keeps the bookmark list in step with live change notifications: a bookmark changed, a workgroup
 * removed, role permissions changed, a user SAML app added or removed, and a template added or
 * changed. Each handler returns at once unless Ready is set, and all but the template handler also
 * need LiveUpdates. The handlers edit two shared caches, _groupedDataSetInstances (lists keyed by
 * data set id) and _partyGroups (one GroupModel per workgroup with its own grouped lists),
 * refetching from _apiClient2 where the server holds newer data. They then add, remove or replace
 * entries in Items, replacing an existing entry by assigning to its index.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;

using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.DataSetInstance;
using CalmeMex.Model.Common.Models.SAML;
using CalmeMex.Model.Common.Models.Workgroup;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;

namespace CalmeMex.BookmarksList
{
    public abstract partial class AbstractBookmarksList<DesktopBookmark, WebBookmark> :
        INotifyPropertyChanged, INotifyCollectionChanged
        where DesktopBookmark : class, IDesktopBookmarkModel, new()
        where WebBookmark : class, IWebBookmarkModel, new()
    {
        /// <summary>
        /// Refreshes every cached model with the changed id: those in the personal lists and the
        /// non-key ones in each workgroup's lists. Each model is refetched for its own encrypting
        /// party, and a workgroup key's policy change is passed on to that workgroup. One decrypted
        /// model is then chosen to show in Items, or the item is removed if none is decrypted.
        /// </summary>
        private async Task BookmarkUpdated(int bookmarkId)
        {
            if (!Ready || !LiveUpdates) { return; }

            // Can end up holding more than one model for the same id, at most one per grouped list
            // searched, because a bookmark can appear both in the personal lists and in a
            // workgroup's lists.
            var dataSetInstancesToUpdate = new List<DataSetInstance3Model>();

            foreach (var dataSetInstances in _groupedDataSetInstances.Values)
            {
                var dataSetInstanceToUpdate =
                    dataSetInstances.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId);

                if (dataSetInstanceToUpdate != null)
                {
                    dataSetInstancesToUpdate.Add(dataSetInstanceToUpdate);
                }
            }

            foreach (var partyGroup in _partyGroups)
            {
                if (partyGroup.GroupedDataSetInstances != null)
                {
                    foreach (var dataSetInstances in partyGroup.GroupedDataSetInstances.Values)
                    {
                        var dataSetInstanceToUpdate =
                            dataSetInstances.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId && o.DataSetId != DataSetId.WorkgroupKey);

                        if (dataSetInstanceToUpdate != null)
                        {
                            dataSetInstancesToUpdate.Add(dataSetInstanceToUpdate);
                        }
                    }
                }
            }

            foreach (var dataSetInstanceToUpdate in dataSetInstancesToUpdate)
            {
                // The request carries the cached model's own EncryptingPartyId, so each model is
                // refetched for the party it was cached under.
                var payload = new EncryptingPartyDataSetInstanceRequestModel
                {
                    DataSetInstanceId = dataSetInstanceToUpdate.DataSetInstanceId,
                    EncryptingPartyId = dataSetInstanceToUpdate.EncryptingPartyId
                };

                var parameters = new RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel>
                {
                    Payload = payload,
                    SessionIdentifier = _identificationBundle.SessionIdentifier,
                    SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                    UserSessionId = _identificationBundle.UserSessionId
                };

                // ConfigureAwait(false) lets the code after each await run off the caller's
                // context, and the Items edits below take lock (Items).
                var response = await _apiClient2
                    .PostAsync<RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel>, ApiBaseResponse<DataSetInstance3Model>>(
                        "api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", parameters).ConfigureAwait(false);

                var encryptedDataSetInstance = response.Payload;

                // A failed call or a null payload leaves that cached model as it was, and it still
                // counts in the choice of what to show at the end.
                if (response.Successful && encryptedDataSetInstance != null)
                {
                    // decryptedDataSetInstance is what Decrypt is tried on;
                    // encryptedDataSetInstance is what the cached model gets when decryption is
                    // skipped or fails.
                    var decryptedDataSetInstance = new DataSetInstance3Model(encryptedDataSetInstance);

                    // A workgroup key carries its workgroup's account app access policy, so a
                    // change in EnforcedAccountAppAccessPolicyId between the cached and fetched
                    // key locks or unlocks the key and every non-key instance of the owning
                    // workgroup.
                    if (decryptedDataSetInstance.DataSetId == DataSetId.WorkgroupKey)
                    {
                        var wgDsisToUpdate = new List<DataSetInstance3Model>();
                        DataSetInstance3Model workgroupKeyDsi = null;

                        // The workgroup is matched by PartyId against the key's OwningPartyId; if
                        // none matches, wgDsisToUpdate stays empty and workgroupKeyDsi stays null,
                        // so only the key model itself is updated further down.
                        var workgroup =
                            _partyGroups.FirstOrDefault(o => o.PartyId == decryptedDataSetInstance.OwningPartyId);

                        if (workgroup != null)
                        {
                            workgroupKeyDsi = workgroup.PartyKey;

                            if (workgroup.GroupedDataSetInstances != null)
                            {
                                foreach (var dataSetInstances in workgroup.GroupedDataSetInstances.Values)
                                {
                                    wgDsisToUpdate.AddRange(dataSetInstances.Where(o => o.DataSetId != DataSetId.WorkgroupKey));
                                }
                            }
                        }

                        // Policy newly applied, with no id cached and an id fetched: each member
                        // gets the policy id and an access policy lock, and its item is rebuilt
                        // and put at the old item's index. A member with no item in Items is not
                        // added.
                        if (!dataSetInstanceToUpdate.EnforcedAccountAppAccessPolicyId.HasValue &&
                            decryptedDataSetInstance.EnforcedAccountAppAccessPolicyId.HasValue)
                        {
                            foreach (var wgDsiToUpdate in wgDsisToUpdate)
                            {
                                wgDsiToUpdate.EnforcedAccountAppAccessPolicyId = decryptedDataSetInstance.EnforcedAccountAppAccessPolicyId;
                                Lock(wgDsiToUpdate, BookmarkLockMethod.AccessPolicy);

                                lock (Items)
                                {
                                    var oldItem = Items.FirstOrDefault(o => o.DataSetInstanceId == wgDsiToUpdate.DataSetInstanceId);
                                    var newItem = GetItem(wgDsiToUpdate);

                                    if (oldItem != null && newItem != null)
                                    {
                                        SetPermissions(newItem);

                                        var i = Items.IndexOf(oldItem);
                                        Items[i] = newItem;
                                    }
                                }
                            }

                            // The workgroup's own PartyKey is locked after its members, with the
                            // same policy id.
                            if (workgroupKeyDsi != null)
                            {
                                workgroupKeyDsi.EnforcedAccountAppAccessPolicyId = decryptedDataSetInstance.EnforcedAccountAppAccessPolicyId;
                                Lock(workgroupKeyDsi, BookmarkLockMethod.AccessPolicy);
                            }
                        }
                        else if (dataSetInstanceToUpdate.EnforcedAccountAppAccessPolicyId.HasValue &&
                                 !decryptedDataSetInstance.EnforcedAccountAppAccessPolicyId.HasValue)
                        {
                            // Policy removed, with an id cached and none fetched: the key is
                            // unlocked first, then each member, and every Unlock is awaited before
                            // that model's policy id is cleared. When both sides have an id, or
                            // neither does, no lock changes here.
                            if (workgroupKeyDsi != null)
                            {
                                await Unlock(workgroupKeyDsi, BookmarkLockMethod.AccessPolicy);
                                workgroupKeyDsi.EnforcedAccountAppAccessPolicyId = null;
                            }

                            foreach (var wgDsiToUpdate in wgDsisToUpdate)
                            {
                                await Unlock(wgDsiToUpdate, BookmarkLockMethod.AccessPolicy);
                                wgDsiToUpdate.EnforcedAccountAppAccessPolicyId = null;

                                lock (Items)
                                {
                                    var oldItem = Items.FirstOrDefault(o => o.DataSetInstanceId == wgDsiToUpdate.DataSetInstanceId);
                                    var newItem = GetItem(wgDsiToUpdate);

                                    if (oldItem != null && newItem != null)
                                    {
                                        SetPermissions(newItem);

                                        var i = Items.IndexOf(oldItem);
                                        Items[i] = newItem;
                                    }
                                }
                            }
                        }
                    }

                    // The cached model takes the decrypted form only if it was already decrypted
                    // and Decrypt succeeds; otherwise it is marked not decrypted and takes the
                    // fetched form. Because of short-circuiting, Decrypt is not called for a model
                    // that was not decrypted, so it stays undecrypted.
                    if (dataSetInstanceToUpdate.IsDecrypted && Decrypt(decryptedDataSetInstance))
                    {
                        UpdateDataSetInstance(dataSetInstanceToUpdate, decryptedDataSetInstance);
                    }
                    else
                    {
                        dataSetInstanceToUpdate.IsDecrypted = false;
                        UpdateDataSetInstance(dataSetInstanceToUpdate, encryptedDataSetInstance);
                    }
                }
            }

            // Look to add/modify binding in user interface
            DataSetInstance3Model usableDataSetInstance = null;
            // A decrypted model not locked by an account app access policy is preferred, then any
            // decrypted one; for example [decrypted and locked, decrypted and unlocked] picks the
            // second, and [not decrypted, decrypted and locked] picks the locked one.
            var dataSetInstancesToCheck = dataSetInstancesToUpdate.Where(o => o.IsDecrypted);

            usableDataSetInstance = dataSetInstancesToCheck.FirstOrDefault(o => !o.LockedByAccountAppAccessPolicy);

            if (usableDataSetInstance == null)
            {
                usableDataSetInstance = dataSetInstancesToCheck.FirstOrDefault();
            }

            // Only an item already in Items is replaced; a chosen model with no item is not added.
            if (usableDataSetInstance != null)
            {
                lock (Items)
                {
                    var oldItem = Items.FirstOrDefault(o => o.DataSetInstanceId == usableDataSetInstance.DataSetInstanceId);
                    var newItem = GetItem(usableDataSetInstance);

                    if (oldItem != null && newItem != null)
                    {
                        SetPermissions(newItem);

                        var i = Items.IndexOf(oldItem);
                        Items[i] = newItem;
                    }
                }
            }
            else
            {
                // With no decrypted model, the item with this id is removed; when no item matches,
                // FirstOrDefault gives null, Remove returns false and nothing is logged.
                if (Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId)))
                {
                    Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
                }
            }
        }

        /// <summary>
        /// Drops the removed workgroup's key from the personal workgroup key list and its
        /// GroupModel from _partyGroups, then re-checks every instance the workgroup held in the
        /// tracked data sets.
        /// </summary>
        private void WorkgroupRemoved(int workgroupId)
        {
            if (!Ready || !LiveUpdates) { return; }

            if (_groupedDataSetInstances.TryGetValue(DataSetId.WorkgroupKey, out var dataSetInstances))
            {
                dataSetInstances.RemoveAll(o => o.OwningPartyId == workgroupId);
            }

            // The matching groups are copied into a new list before RemoveAll so they can still be
            // walked after leaving _partyGroups.
            var partyGroups = new List<GroupModel>(_partyGroups.Where(o => o.PartyId == workgroupId));
            _partyGroups.RemoveAll(o => o.PartyId == workgroupId);

            foreach (var partyGroup in partyGroups)
            {
                if (partyGroup.GroupedDataSetInstances != null)
                {
                    // Only ids in DataSetIds are visited, so the workgroup's lists under other
                    // data set ids are not touched.
                    foreach (var id in DataSetIds)
                    {
                        if (partyGroup.GroupedDataSetInstances.TryGetValue(id, out dataSetInstances))
                        {
                            foreach (var dataSetInstance in dataSetInstances)
                            {
                                // Might not be tracked, e.g. if now forbidden by policy or temporal availability
                                if (DataSetInstanceIsDecrypted(dataSetInstance.DataSetInstanceId))
                                {
                                    // If the id is still reported as decrypted, its item stays and
                                    // only its permissions are recomputed; otherwise the item is
                                    // removed.
                                    SetPermissions(Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId));
                                }
                                else
                                {
                                    Items.Remove(Items.FirstOrDefault(o =>
                                        o.DataSetInstanceId == dataSetInstance.DataSetInstanceId));

                                    // Logged for each instance on this branch, even when no item
                                    // matched and Count did not change.
                                    Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the new permissions value into the role whose id matches roleId on the instance
        /// with dataSetInstanceId, in every workgroup list and every personal list, then recomputes
        /// the shown item's permissions from that data.
        /// </summary>
        private void PermissionsChanged(int roleId, int dataSetInstanceId, int permissions)
        {
            if (!Ready || !LiveUpdates) { return; }

            foreach (var group in _partyGroups)
            {
                if (group.GroupedDataSetInstances != null)
                {
                    foreach (var dataSetInstances in group.GroupedDataSetInstances.Values)
                    {
                        // Only the first match in each list is updated, and a list with no match
                        // is left unchanged.
                        var affectedDataSetInstance =
                            dataSetInstances.FirstOrDefault(o =>
                                o.DataSetInstanceId == dataSetInstanceId && o.DataSetInstanceRole.DataSetInstanceRoleId == roleId);

                        if (affectedDataSetInstance != null)
                        {
                            affectedDataSetInstance.DataSetInstanceRole.Permissions = permissions;
                        }
                    }
                }
            }

            foreach (var dataSetInstances in _groupedDataSetInstances.Values)
            {
                var affectedDataSetInstance =
                    dataSetInstances.FirstOrDefault(o =>
                        o.DataSetInstanceId == dataSetInstanceId && o.DataSetInstanceRole.DataSetInstanceRoleId == roleId);

                if (affectedDataSetInstance != null)
                {
                    affectedDataSetInstance.DataSetInstanceRole.Permissions = permissions;
                }
            }

            // Look to add/modify binding in user interface
            var affectedItem = Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId);

            if (affectedItem != null)
            {
                // SetPermissions changes the item in place, so the value before the call is kept
                // to tell whether anything changed.
                var oldPermissions = affectedItem.Permissions;

                SetPermissions(affectedItem);

                if (affectedItem.Permissions != oldPermissions) // But only trigger update event if permissions have changed
                {
                    lock (Items)
                    {
                        // The same item object is written back to its own index; no new item is
                        // built here, unlike in BookmarkUpdated.
                        var i = Items.IndexOf(affectedItem);
                        Items[i] = affectedItem;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the user's app for the given service provider from the v2 SAML endpoint, turns
        /// it into a DataSetInstance3Model, adds it to the UserSamlApp list and adds its item to
        /// Items.
        /// </summary>
        private async Task SamlAppAdded(int serviceProviderId)
        {
            if (!Ready || !LiveUpdates) { return; }

            var payload = new SamlAppUserModel
            {
                PartyId = _identificationBundle.PartyId,
                SamlAccountServiceProviderId = serviceProviderId
            };

            var parameters = new RequestMessageBaseParameters<SamlAppUserModel>
            {
                Payload = payload,
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                UserSessionId = _identificationBundle.UserSessionId
            };

            var response =
                await _apiClient2
                    .FetchAsync<RequestMessageBaseParameters<SamlAppUserModel>,
                        ApiBaseResponse<DataSetInstanceModel>>(
                        "/api/v2/SAML/GetUserApp",
                        parameters).ConfigureAwait(false);

            // A null payload ends the handler with nothing cached or added.
            if (response.Payload != null)
            {
                // Only these fields are taken from the response, and OwningPartyName is filled
                // from the response's OwningPartyUsername.
                var dataSetInstance = new DataSetInstance3Model
                {
                    DataElementInstances = response.Payload.DataSetInstanceElements,
                    DataSetId = response.Payload.DataSetId,
                    DataSetInstanceId = response.Payload.DataSetInstanceId,
                    DataSetInstanceStatusId = response.Payload.DataSetInstanceStatusId,
                    Disabled = response.Payload.Disabled,
                    LockedByTemporalAvailabilities = response.Payload.LockedByTemporalAvailabilities,
                    OwningPartyId = response.Payload.OwningPartyId,
                    OwningPartyName = response.Payload.OwningPartyUsername
                };

                List<DataSetInstance3Model> userApps;

                // The find-or-create of the UserSamlApp list runs under the dictionary's lock, so
                // callers taking the same lock share one list; the Add to that list runs after the
                // lock is released.
                lock (_groupedDataSetInstances)
                {
                    if (!_groupedDataSetInstances.TryGetValue(DataSetId.UserSamlApp, out userApps))
                    {
                        userApps = new List<DataSetInstance3Model>();
                        _groupedDataSetInstances.Add(DataSetId.UserSamlApp, userApps);
                    }
                }

                userApps.Add(dataSetInstance);

                // If GetItem returns null, the app stays cached but nothing is shown for it.
                var item = GetItem(dataSetInstance);

                if (item != null)
                {
                    Items.Add(item);

                    Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
                }
            }
        }
        
        /// <summary>
        /// Removes every cached user SAML app for the provider, and the first item that is SAML and
        /// whose Password text equals the provider id; for example, provider 42 matches an item
        /// whose Password is "42". The debug line is logged even when nothing was removed.
        /// </summary>
        private void SamlAppRemoved(int serviceProviderId)
        {
            if (!Ready || !LiveUpdates) { return; }

            if (_groupedDataSetInstances.TryGetValue(DataSetId.UserSamlApp, out var dataSetInstances))
            {
                dataSetInstances.RemoveAll(o => o.IsSamlAndForServiceProvider(serviceProviderId));
            }

            Items.Remove(Items.FirstOrDefault(o => o.IsSaml && o.Password == serviceProviderId.ToString()));

            Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
        }
        /// <summary>
        /// Runs whenever Ready is set, even with LiveUpdates off. Refetches the template by id and
        /// ignores it if its DataSetId is not in DataSetIds; otherwise it replaces the cached
        /// template with the same id or appends it, then points every item that uses that template
        /// at the new one.
        /// </summary>
        private async Task TemplateAddedOrChanged(int templateId)
        {
            if (!Ready) { return; }

            var parameters = new RequestMessageBaseParametersV3T<int>
            {
                Payload = templateId,
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                UserSessionId = _identificationBundle.UserSessionId
            };

            var response = await _apiClient2
                .FetchAsync<RequestMessageBaseParametersV3T<int>, ApiBaseResponse<DataSetInstanceTemplateModel>>(
                    "/api/v3/DataSetInstanceTemplate/GetDataSetInstanceTemplate", parameters).ConfigureAwait(false);

            var replacementDataSetInstanceTemplate = response.Payload;

            if (replacementDataSetInstanceTemplate != null &&
                DataSetIds.Contains(replacementDataSetInstanceTemplate.DataSetId))
            {
                lock (DataSetInstanceTemplates)
                {
                    var oldTemplate =
                        DataSetInstanceTemplates.FirstOrDefault(
                            o => o.DataSetInstanceTemplateId ==
                                 replacementDataSetInstanceTemplate.DataSetInstanceTemplateId);

                    // An unknown template id is appended, so a template added on the server
                    // appears here on its first notification.
                    if (oldTemplate != null)
                    {
                        var i = DataSetInstanceTemplates.IndexOf(oldTemplate);
                        DataSetInstanceTemplates[i] = replacementDataSetInstanceTemplate;
                    }
                    else
                    {
                        DataSetInstanceTemplates.Add(replacementDataSetInstanceTemplate);
                    }
                }

                lock (Items)
                {
                    // Matching indexes are collected in a first pass, and each item is then
                    // updated and written back at its own index in a second pass.
                    var indexesOfItemsWithTemplatesToUpdate = new List<int>();

                    for (var i = 0; i < Items.Count; i++)
                    {
                        if (Items[i].DataSetInstanceTemplateId ==
                            replacementDataSetInstanceTemplate.DataSetInstanceTemplateId)
                        {
                            indexesOfItemsWithTemplatesToUpdate.Add(i);
                        }
                    }

                    foreach (var i in indexesOfItemsWithTemplatesToUpdate)
                    {
                        var oldItem = Items[i];

                        // The existing item object is changed and written back, so its other state
                        // stays; for example, items at indexes 2 and 5 with this template id both
                        // get the new AccountTemplateGroupCredentialId and Template.
                        oldItem.AccountTemplateGroupCredentialId =
                            replacementDataSetInstanceTemplate.AccountTemplateGroupCredentialId;

                        oldItem.Template = replacementDataSetInstanceTemplate;

                        Items[i] = oldItem;
                    }
                }
            }
        }
    }

}
