using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using CalmeMex.BookmarksList.Events;
using CalmeMex.Logging;
using CalmeMex.Model.Common;
using CalmeMex.Model.Common.Bookmarks;
using CalmeMex.Model.Common.Extensions;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.Models.DataSetInstance;
using CalmeMex.Model.Common.Models.Workgroup;
using CalmeMex.Model.Common.V2Api;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using CalmeMex.Model.Common.V3Api;
using CalmeMex.Model.Common.V3Api.DataSet;

namespace CalmeMex.BookmarksList
{
    /// <summary>
    /// The members of the list that its callers (002 GlobalState, 016 App, 024 BhoBackground) and its private Initialise and 018's fragments use:
    /// the bulk fetch from the routes the ADC hosts serve (014/022), decryption with the person key, locks, and the live updates of 009's IUpdateEvents.
    /// </summary>
    public abstract partial class AbstractBookmarksList<DesktopBookmark, WebBookmark>
    {
        private const int TimeoutSeconds = 15;

        // Encrypted data elements where the account's data sets don't say (those 007's list and 005's local cache decrypt)
        private static readonly HashSet<int> EncryptedDataElementIds = new HashSet<int> { 98, 102, 103, 104, 112, 113, 114, 122, 123, 129 };

        // What a locked bookmark doesn't show: passwords, notes, extra fields
        private static readonly HashSet<int> SecretDataElementIds = new HashSet<int> { 103, 104, 113, 114, 122, 123, 129 };

        private readonly IApiClient2 _apiClient2;
        private readonly IEncryptionMethods _encryptionMethods;
        private readonly Dictionary<int, List<DataSetInstance3Model>> _groupedDataSetInstances = new Dictionary<int, List<DataSetInstance3Model>>();
        private readonly List<GroupModel> _partyGroups = new List<GroupModel>();
        private List<DataSetModel> _dataSets = new List<DataSetModel>();
        private IdentificationBundle _identificationBundle;
        private PartyIdentity _partyIdentity;
        private string _passphrase;
        private byte[] _personKeyKey;
        private bool _ready;

        protected AbstractBookmarksList(IApiClient2 apiClient2, IEncryptionMethods encryptionMethods, IUpdateEvents updateEvents, ILogger logger)
        {
            _apiClient2 = apiClient2;
            _encryptionMethods = encryptionMethods;
            Logger = logger;
            DomainMatchingRuleIndexedBookmarks = new Dictionary<string, List<WebBookmark>>();
            Items = new ObservableCollection<IBookmarkModel>();
            Items.CollectionChanged += (s, e) =>
            {
                RefreshDomainMatchingRuleIndexedBookmarks();
                CollectionChanged?.Invoke(this, e);
            };

            updateEvents.DataSetInstanceUpdatedOrRoleAdded += (s, e) => Handle(() => DataSetInstanceUpdatedOrRoleAdded(e.DataSetInstanceId, e.EncryptingPartyId));
            // the parameters' values are numbers as the hub client read them (a long from Newtonsoft, a JsonElement from System.Text.Json)
            updateEvents.ObjDataSetInstanceUpdatedOrRoleAdded += (s, e) => Handle(() => DataSetInstanceUpdatedOrRoleAdded(
                Convert.ToInt32(e.NotifyParams.Parameters["DataSetInstanceId"].ToString()),
                e.NotifyParams.Parameters.TryGetValue("EncryptingPartyId", out object encryptingPartyId) ? Convert.ToInt32(encryptingPartyId.ToString()) : (int?)null));
            updateEvents.DataSetInstanceDeleted += (s, e) => Handle(() => DataSetInstanceDeleted(e.DataSetInstanceId));
            updateEvents.DataSetInstanceRoleAwaitingRsaDecryption += (s, e) => Handle(() => BookmarkAwaitingRsaDecryption(e.DataSetInstanceId, e.EncryptingPartyId ?? 0));
            updateEvents.DataSetInstanceRoleUpdated += (s, e) => Handle(() => PermissionsChanged(e.Parameters.DataSetInstanceRole.DataSetInstanceRoleId, e.Parameters.DataSetInstanceRole.DataSetInstanceId, e.Parameters.DataSetInstanceRole.Permissions));
            updateEvents.DataSetInstanceRoleRemoved += (s, e) => Handle(() => DataSetInstanceRoleRemoved(e.DataSetInstanceRoleId));
            updateEvents.DataSetInstanceTemplateAdded += (s, e) => Handle(() => TemplateAddedOrChanged(e.DataSetInstanceTemplateId));
            updateEvents.DataSetInstanceTemplateDeleted += (s, e) => Handle(() => TemplateRemoved(e.DataSetInstanceTemplateId));
            updateEvents.AccountAppAccessPolicyUnlocked += (s, e) => Handle(() => UnlockBookmarkOrWorkgroup(e.AccountAppAccessPolicyId));
            updateEvents.SamlApplicationAdded += (s, e) => Handle(() => SamlAppAdded(e.SamlAccountServiceProviderId));
            updateEvents.ObjSamlApplicationAdded += (s, e) => Handle(() => SamlAppAdded(Convert.ToInt32(e.NotifyParams.Parameters["SamlAccountServiceProviderId"].ToString())));
            updateEvents.SamlApplicationRemoved += (s, e) => Handle(() => SamlAppRemoved(e.SamlAccountServiceProviderId));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event ItemsUnlockedEventHandler ItemsUnlocked;

        public bool Ready
        {
            get { return _ready; }
            private set
            {
                if (_ready == value)
                    return;

                _ready = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Ready)));
            }
        }

        public Reason? ReadinessReason { get; private set; }

        public int Count
        {
            get { lock (Items) return Items.Count; }
        }

        public IBookmarkModel this[int index]
        {
            get { lock (Items) return Items[index]; }
        }

        protected abstract List<int> DataSetIds { get; }

        protected Dictionary<string, List<WebBookmark>> DomainMatchingRuleIndexedBookmarks { get; set; }

        protected List<DataSetInstanceTemplateModel> DataSetInstanceTemplates { get; } = new List<DataSetInstanceTemplateModel>();

        protected ILogger Logger { get; }

        protected byte[] PersonKey { get; private set; }

        protected int EncryptionVersion { get; set; }

        protected bool LiveUpdates { get; set; }

        /// <summary>
        /// Holds the bookmarks given, without a server (002 starts with an empty list)
        /// </summary>
        public bool Initialise(IBookmarkModel[] bookmarks)
        {
            Clear();

            lock (Items)
            {
                foreach (IBookmarkModel bookmark in bookmarks)
                    Items.Add(bookmark);
            }

            Ready = true;

            return Ready;
        }

        /// <summary>
        /// Fetches and decrypts the user's vault, the person key being decrypted with the key the login gave (its ClearPersonKeyKey)
        /// </summary>
        public Task<bool> Initialise(IdentificationBundle identificationBundle, byte[] personKeyKey)
        {
            return Initialise(identificationBundle, personKeyKey, null);
        }

        /// <summary>
        /// Fetches and decrypts the user's vault, the person key being decrypted with the user's passphrase
        /// </summary>
        public Task<bool> Initialise(IdentificationBundle identificationBundle, string passphrase)
        {
            return Initialise(identificationBundle, null, passphrase);
        }

        private async Task<bool> Initialise(IdentificationBundle identificationBundle, byte[] personKeyKey, string passphrase)
        {
            Logger.Debug("Initialising.");

            Clear();

            _identificationBundle = identificationBundle;
            _personKeyKey = personKeyKey;
            _passphrase = passphrase;
            EncryptionVersion = identificationBundle.EncryptionVersion;
            _partyIdentity = new PartyIdentity(_apiClient2, Logger, identificationBundle);

            try
            {
                if (!await _partyIdentity.Initialise().TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false))
                {
                    // The call 024's CheckSession makes to see whether the session is current
                    Logger.Info("Unable to fetch the identity of the logged-in user.");
                    ReadinessReason = Reason.Unauthorised;
                    return false;
                }

                if (!await FetchDataSetInstances().TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false))
                    return false;
            }
            catch (TimeoutException)
            {
                Logger.Info("Timed out while fetching the data set instances.");
                ReadinessReason = Reason.Timeout;
                return false;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to fetch the data set instances.");
                ReadinessReason = Reason.Connectivity;
                return false;
            }

            return await DecryptData().ConfigureAwait(false);
        }

        /// <summary>
        /// The party's data set instances, groups, data sets and templates, from the routes the ADC's local cache (014, 022) also serves
        /// </summary>
        private async Task<bool> FetchDataSetInstances()
        {
            ApiBaseResponse<DataSetInstanceListView3Model> instances = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<DataSetInstanceListView3Model>>(
                "/api/v3/DataSetInstance/GetPartyDataSetInstances3", NewParameters()).ConfigureAwait(false);

            if (!instances.Successful || instances.Payload?.GroupedDataSetInstances == null)
            {
                Logger.Error($"No data set instances for party {_identificationBundle.PartyId} to initialise from.");
                ReadinessReason = instances.HttpStatusCode == HttpStatusCode.Unauthorized ? Reason.Unauthorised
                    : instances.HttpStatusCode >= HttpStatusCode.InternalServerError ? Reason.Server
                    : Reason.Connectivity;
                return false;
            }

            lock (_groupedDataSetInstances)
            {
                foreach (KeyValuePair<int, List<DataSetInstance3Model>> dataSetInstances in instances.Payload.GroupedDataSetInstances)
                    _groupedDataSetInstances[dataSetInstances.Key] = dataSetInstances.Value;
            }

            ApiBaseResponse<List<GroupModel>> groups = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<List<GroupModel>>>(
                "/api/v3/Workgroup/GetPartyGroups", NewParameters()).ConfigureAwait(false);

            if (groups.Successful && groups.Payload != null)
                _partyGroups.AddRange(groups.Payload);
            else
                Logger.Warn($"Unable to fetch the groups of party {_identificationBundle.PartyId}.");

            ApiBaseResponse<AccountDataSetsAndTemplatesResponse> dataSetsAndTemplates = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<AccountDataSetsAndTemplatesResponse>>(
                "/api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates", NewParameters()).ConfigureAwait(false);

            if (dataSetsAndTemplates.Successful && dataSetsAndTemplates.Payload != null)
            {
                _dataSets = dataSetsAndTemplates.Payload.DataSets ?? new List<DataSetModel>();
                DataSetInstanceTemplates.AddRange(dataSetsAndTemplates.Payload.DataSetInstanceTemplates ?? new List<DataSetInstanceTemplateModel>());
            }
            else
            {
                Logger.Warn($"Unable to fetch the data sets and templates of account {_identificationBundle.AccountId}.");
            }

            return true;
        }

        /// <summary>
        /// Finds the person key and decrypts what was fetched (the private Initialise); the list is then ready, or not for a reason
        /// </summary>
        private async Task<bool> DecryptData()
        {
            bool ready = await Initialise().ConfigureAwait(false);

            ReadinessReason = ready ? (Reason?)null : ReadinessReason ?? Reason.Decrypting;
            LiveUpdates = ready;
            Ready = ready;

            Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");

            return ready;
        }

        public void Clear()
        {
            Ready = false;
            LiveUpdates = false;
            ReadinessReason = null;
            PersonKey = null;

            lock (_groupedDataSetInstances)
                _groupedDataSetInstances.Clear();

            _partyGroups.Clear();
            _dataSets = new List<DataSetModel>();
            DataSetInstanceTemplates.Clear();

            lock (Items)
                Items.Clear();

            Logger.Debug("Cleared.");
        }

        public int IndexOf(IBookmarkModel item)
        {
            lock (Items) return Items.IndexOf(item);
        }

        /// <summary>
        /// Locks again, in this list, what the access policy locks (after a bookmark unlocked for one use was used)
        /// </summary>
        public void LockBookmarkOrWorkgroup(int accountAppAccessPolicyId)
        {
            foreach (GroupModel group in _partyGroups.Where(o => o.PartyKey?.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId))
                Lock(group.PartyKey, BookmarkLockMethod.AccessPolicy);

            List<DataSetInstance3Model> lockedDataSetInstances = AllDataSetInstances(DataSetIds).Where(o => o.EnforcedAccountAppAccessPolicyId == accountAppAccessPolicyId).ToList();

            lock (Items)
            {
                foreach (DataSetInstance3Model dataSetInstance in lockedDataSetInstances)
                {
                    Lock(dataSetInstance, BookmarkLockMethod.AccessPolicy);

                    IBookmarkModel existing = FindItemLike(dataSetInstance);

                    if (existing != null)
                    {
                        IBookmarkModel locked = GetItem(dataSetInstance);
                        SetPermissions(locked);
                        Items[Items.IndexOf(existing)] = locked;
                    }
                }
            }
        }

        /// <summary>
        /// The bookmark after fetching and decrypting its data set instance again
        /// </summary>
        public async Task<IBookmarkModel> GetUpdatedBookmark(int dataSetInstanceId)
        {
            await BookmarkUpdated(dataSetInstanceId).ConfigureAwait(false);

            lock (Items) return Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId);
        }

        /// <summary>
        /// A bookmark the user holds only through an administrator's role on it, fetched, decrypted with that role and added to the list
        /// </summary>
        public async Task<IBookmarkModel> GetAdminPasswordChangeBookmark(int dataSetInstanceId)
        {
            if (!Ready)
                return null;

            DataSetInstance3Model dataSetInstance = await FetchDataSetInstance(dataSetInstanceId, _identificationBundle.PartyId).ConfigureAwait(false);

            if (dataSetInstance?.AdminDataSetInstanceRole == null)
                return null;

            dataSetInstance.DataSetInstanceRole = dataSetInstance.AdminDataSetInstanceRole;

            if (!Decrypt(dataSetInstance))
                return null;

            AddDataSetInstance(_groupedDataSetInstances, dataSetInstance);

            return AddOrReplaceItem(dataSetInstance);
        }

        /// <summary>
        /// The web bookmarks whose template's domain matching rule matches the URL
        /// </summary>
        public IEnumerable<WebBookmark> GetBookmarksFromDomainMatchingRules(string url)
        {
            lock (DomainMatchingRuleIndexedBookmarks)
            {
                return DomainMatchingRuleIndexedBookmarks
                    .Where(o => DomainMatchingRuleHandler.UrlMatchesDomainMatchingRule(url, o.Key))
                    .SelectMany(o => o.Value)
                    .Distinct()
                    .ToList();
            }
        }

        private void RefreshDomainMatchingRuleIndexedBookmarks()
        {
            lock (DomainMatchingRuleIndexedBookmarks)
            {
                DomainMatchingRuleIndexedBookmarks.Clear();

                foreach (WebBookmark bookmark in Items.OfType<WebBookmark>())
                {
                    foreach (string rule in DomainMatchingRuleHandler.TransformCalmeMexDomainMatchingRuleToRegexCollection(bookmark.DomainMatchingRule))
                    {
                        if (!DomainMatchingRuleIndexedBookmarks.TryGetValue(rule, out List<WebBookmark> bookmarks))
                            DomainMatchingRuleIndexedBookmarks.Add(rule, bookmarks = new List<WebBookmark>());

                        bookmarks.Add(bookmark);
                    }
                }
            }
        }

        private async void Handle(Func<Task> liveUpdate)
        {
            try
            {
                await liveUpdate().ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Unable to apply a live update.");
            }
        }

        private void Handle(Action liveUpdate)
        {
            Handle(() =>
            {
                liveUpdate();
                return Task.FromResult(true);
            });
        }

        private RequestMessageBaseParametersV3 NewParameters()
        {
            return new RequestMessageBaseParametersV3
            {
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                UserSessionId = _identificationBundle.UserSessionId
            };
        }

        private RequestMessageBaseParametersV3T<T> NewParameters<T>(T payload)
        {
            return new RequestMessageBaseParametersV3T<T>
            {
                Payload = payload,
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                UserSessionId = _identificationBundle.UserSessionId
            };
        }

        private async Task<DataSetInstance3Model> FetchDataSetInstance(int dataSetInstanceId, int encryptingPartyId)
        {
            ApiBaseResponse<DataSetInstance3Model> response = await _apiClient2.PostAsync<RequestMessageBaseParametersV3T<EncryptingPartyDataSetInstanceRequestModel>, ApiBaseResponse<DataSetInstance3Model>>(
                "api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance",
                NewParameters(new EncryptingPartyDataSetInstanceRequestModel { DataSetInstanceId = dataSetInstanceId, EncryptingPartyId = encryptingPartyId })).ConfigureAwait(false);

            if (response.Successful && response.Payload != null)
                return response.Payload;

            Logger.Info($"Unable to fetch data set instance {dataSetInstanceId} encrypted for party {encryptingPartyId}.");
            return null;
        }

        private bool IsOwn(DataSetInstance3Model dataSetInstance)
        {
            return dataSetInstance.EncryptingPartyId == 0 || dataSetInstance.EncryptingPartyId == _identificationBundle.PartyId;
        }

        private bool IsEncrypted(int dataSetId, int dataElementId)
        {
            DataElementModel dataElement = _dataSets.FirstOrDefault(o => o.DataSetId == dataSetId)?.DataElements?.FirstOrDefault(o => o.DataElementId == dataElementId);

            return dataElement?.IsEncrypted ?? EncryptedDataElementIds.Contains(dataElementId);
        }

        private static IEnumerable<DataSetInstance3Model> DataSetInstancesOf(Dictionary<int, List<DataSetInstance3Model>> groupedDataSetInstances, IEnumerable<int> dataSetIds)
        {
            if (groupedDataSetInstances == null)
                return Enumerable.Empty<DataSetInstance3Model>();

            lock (groupedDataSetInstances)
                return dataSetIds.Where(groupedDataSetInstances.ContainsKey).SelectMany(o => groupedDataSetInstances[o]).ToList();
        }

        /// <summary>
        /// The party's own instances and those of its groups, of the data sets given (all when none)
        /// </summary>
        private List<DataSetInstance3Model> AllDataSetInstances(IEnumerable<int> dataSetIds = null)
        {
            var all = new List<DataSetInstance3Model>(DataSetInstancesOf(_groupedDataSetInstances, dataSetIds ?? _groupedDataSetInstances.Keys.ToList()));

            foreach (GroupModel group in _partyGroups.ToList())
                all.AddRange(DataSetInstancesOf(group.GroupedDataSetInstances, dataSetIds ?? group.GroupedDataSetInstances?.Keys.ToList() ?? new List<int>()));

            return all;
        }

        private static void AddDataSetInstance(Dictionary<int, List<DataSetInstance3Model>> groupedDataSetInstances, DataSetInstance3Model dataSetInstance)
        {
            lock (groupedDataSetInstances)
            {
                if (!groupedDataSetInstances.TryGetValue(dataSetInstance.DataSetId, out List<DataSetInstance3Model> dataSetInstances))
                    groupedDataSetInstances.Add(dataSetInstance.DataSetId, dataSetInstances = new List<DataSetInstance3Model>());

                dataSetInstances.RemoveAll(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId && o.DataSetInstanceRole?.DataSetInstanceRoleId == dataSetInstance.DataSetInstanceRole?.DataSetInstanceRoleId);
                dataSetInstances.Add(dataSetInstance);
            }
        }

        private bool DataSetInstanceIsDecrypted(int dataSetInstanceId)
        {
            return AllDataSetInstances(DataSetIds).Any(o => o.DataSetInstanceId == dataSetInstanceId && o.IsDecrypted);
        }

        /// <summary>
        /// The decrypted key of a data set instance's role: with the person key or the party's RSA key for the party's own, with a group's key or RSA key for a group's
        /// (a key awaiting RSA decryption is encrypted again with the AES key and the share finalised, as 007's list did)
        /// </summary>
        private byte[] GetEncryptionKey(DataSetInstance3Model dataSetInstance)
        {
            DataSetInstanceRoleModel role = dataSetInstance.DataSetInstanceRole;

            if (role?.EncryptionKey == null)
                return null;

            byte[] aesKey;
            string privateRsaKey;

            if (IsOwn(dataSetInstance))
            {
                aesKey = PersonKey;
                privateRsaKey = _partyIdentity?.PartyRsaDecrypted == true ? _partyIdentity.SystemUserIdentity.PrivateRsaKey : null;
            }
            else
            {
                GroupModel group = _partyGroups.FirstOrDefault(o => o.PartyId == dataSetInstance.EncryptingPartyId);
                DataElementInstanceModel groupKey = group?.PartyKey?.DataElementInstances.FirstOrDefault(o => o.DataElementId == 98);

                if (group == null || !group.IsDecrypted || groupKey?.Value == null)
                    return null;

                aesKey = Convert.FromBase64String(groupKey.Value);
                privateRsaKey = group.PrivateRsaKey;
            }

            try
            {
                if (role.KeyStatusId == 103)
                    return Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(role.EncryptionKey), aesKey));

                if (role.KeyStatusId == 102 && privateRsaKey != null)
                {
                    byte[] decrypted = _encryptionMethods.Decrypt(Convert.FromBase64String(role.EncryptionKey), privateRsaKey);
                    string encryptionKey = Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);

                    role.EncryptionKey = Convert.ToBase64String(_encryptionMethods.Encrypt(encryptionKey, aesKey));
                    role.KeyStatusId = 103;

                    _apiClient2.PutAsync<RequestMessageBaseParametersV3T<DataSetInstanceSharingUpdateMetadata>, ApiBaseResponse>("/api/v3/DataSharing/FinaliseShare",
                        NewParameters(new DataSetInstanceSharingUpdateMetadata { DataSetInstanceRoleId = role.DataSetInstanceRoleId, KeyValue = role.EncryptionKey, Permissions = role.Permissions }))
                        .ContinueWith(t =>
                        {
                            if (t.IsFaulted || !t.Result.Successful)
                                Logger.Warn($"Unable to finalise the share of data set instance role {role.DataSetInstanceRoleId}.");
                        });

                    return Convert.FromBase64String(encryptionKey);
                }
            }
            catch (Exception)
            {
                Logger.Warn($"Unable to decrypt or decode the encryption key of data set instance {dataSetInstance.DataSetInstanceId}.");
            }

            return null;
        }

        /// <summary>
        /// Decrypts the encrypted data element instances in place
        /// </summary>
        protected bool Decrypt(DataSetInstance3Model dataSetInstance)
        {
            if (dataSetInstance.IsDecrypted)
                return true;

            byte[] encryptionKey = GetEncryptionKey(dataSetInstance);

            if (encryptionKey == null)
                return false;

            var decryptedValues = new Dictionary<DataElementInstanceModel, string>();

            try
            {
                foreach (DataElementInstanceModel element in dataSetInstance.DataElementInstances.Where(o => o.Value != null && IsEncrypted(dataSetInstance.DataSetId, o.DataElementId)))
                    decryptedValues[element] = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), encryptionKey);
            }
            catch (Exception)
            {
                Logger.Warn($"Unable to decrypt or decode data set instance {dataSetInstance.DataSetInstanceId}.");
                return false;
            }

            foreach (KeyValuePair<DataElementInstanceModel, string> decryptedValue in decryptedValues)
                decryptedValue.Key.Value = decryptedValue.Value;

            dataSetInstance.IsDecrypted = true;

            return true;
        }

        /// <summary>
        /// Decrypts a group's key (its party key instance, data element 98), then its RSA private key and its instances
        /// </summary>
        protected bool Decrypt(GroupModel group)
        {
            if (group.IsDecrypted)
                return true;

            if (group.PartyKey == null)
                group.PartyKey = DataSetInstancesOf(_groupedDataSetInstances, new[] { DataSetId.WorkgroupKey, DataSetId.OrganisationUnitKey }).FirstOrDefault(o => o.OwningPartyId == group.PartyId);

            if (group.PartyKey == null || !Decrypt(group.PartyKey))
                return false;

            string groupKey = group.PartyKey.DataElementInstances.FirstOrDefault(o => o.DataElementId == 98)?.Value;

            if (groupKey == null)
                return false;

            try
            {
                byte[] privateRsaKey = Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(group.PrivateRsaKey), Convert.FromBase64String(groupKey)));
                group.PrivateRsaKey = Encoding.UTF8.GetString(privateRsaKey, 0, privateRsaKey.Length);
            }
            catch (Exception)
            {
                Logger.Warn($"Unable to decrypt the private RSA key of group {group.PartyId}.");
                return false;
            }

            group.IsDecrypted = true;

            foreach (DataSetInstance3Model dataSetInstance in DataSetInstancesOf(group.GroupedDataSetInstances, DataSetIds))
                Decrypt(dataSetInstance);

            return true;
        }

        /// <summary>
        /// Encrypts the encrypted data element instances in place
        /// </summary>
        protected bool Encrypt(DataSetInstance3Model dataSetInstance)
        {
            if (!dataSetInstance.IsDecrypted)
                return true;

            byte[] encryptionKey = GetEncryptionKey(dataSetInstance);

            if (encryptionKey == null)
                return false;

            foreach (DataElementInstanceModel element in dataSetInstance.DataElementInstances.Where(o => o.Value != null && IsEncrypted(dataSetInstance.DataSetId, o.DataElementId)))
                element.Value = Convert.ToBase64String(_encryptionMethods.Encrypt(element.Value, encryptionKey));

            dataSetInstance.IsDecrypted = false;

            return true;
        }

        protected IBookmarkModel FindItemLike(DataSetInstance3Model dataSetInstance)
        {
            lock (Items) return Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId);
        }

        /// <summary>
        /// The bookmark of a decrypted data set instance (its data elements as 007's list unpicked them, and 005's local cache for desktop bookmarks)
        /// </summary>
        protected IBookmarkModel GetItem(DataSetInstance3Model dataSetInstance)
        {
            IBookmarkModel item = dataSetInstance.DataSetId == DataSetId.DesktopBookmark ? (IBookmarkModel)new DesktopBookmark() : new WebBookmark();
            IWebBookmarkModel webItem = item as IWebBookmarkModel;
            IDesktopBookmarkModel desktopItem = item as IDesktopBookmarkModel;
            DataSetInstanceRoleModel role = dataSetInstance.DataSetInstanceRole ?? new DataSetInstanceRoleModel();

            item.AccountTemplateGroupCredentialId = dataSetInstance.AccountTemplateGroupCredentialId;
            item.DataSetId = dataSetInstance.DataSetId;
            item.DataSetInstanceId = dataSetInstance.DataSetInstanceId;
            item.DataSetInstanceRoleId = role.DataSetInstanceRoleId;
            item.DataSetInstanceTemplateId = dataSetInstance.DataSetInstanceTemplateId;
            item.EnforcedAccountAppAccessPolicyId = dataSetInstance.EnforcedAccountAppAccessPolicyId;
            item.IsDecrypted = dataSetInstance.IsDecrypted;
            item.IsSaml = dataSetInstance.DataSetId == DataSetId.UserSamlApp;
            item.KeyStatusId = role.KeyStatusId;
            item.LockedBy = (dataSetInstance.LockedByAccountAppAccessPolicy ? BookmarkLockMethod.AccessPolicy : BookmarkLockMethod.None)
                | (dataSetInstance.LockedByTemporalAvailabilities ? BookmarkLockMethod.TemporalAvailability : BookmarkLockMethod.None);
            item.OwnedByUser = dataSetInstance.OwningPartyId == _identificationBundle.PartyId;
            item.OwningPartyId = dataSetInstance.OwningPartyId;
            item.OwningPartyName = dataSetInstance.OwningPartyName;
            item.OwningWorkgroupId = IsOwn(dataSetInstance) ? 0 : dataSetInstance.EncryptingPartyId;
            item.Permissions = role.Permissions;
            item.Template = DataSetInstanceTemplates.FirstOrDefault(o => o.DataSetInstanceTemplateId == dataSetInstance.DataSetInstanceTemplateId);
            item.DomainMatchingRule = item.Template?.DomainMatchingRule;

            foreach (DataElementInstanceModel element in dataSetInstance.DataElementInstances)
            {
                if (item.LockedBy != BookmarkLockMethod.None && SecretDataElementIds.Contains(element.DataElementId))
                    continue;

                string value = element.Value;

                switch (element.DataElementId)
                {
                    case 93: item.Password = value; break; // a SAML app's service provider
                    case 94: item.Username = value; break;
                    case 95: case 100: case 110: item.Title = value; break;
                    case 96: case 101: if (webItem != null) webItem.URL = value; break;
                    case 102: case 112: item.Username = value; break;
                    case 103: case 113: item.Password = value; break;
                    case 104: case 114: item.Notes = value; break;
                    case 105: if (webItem != null) webItem.Tags = value; break;
                    case 122: item.ExtraEncrypted1 = value; break;
                    case 123: item.ExtraEncrypted2 = value; break;
                    case 124: item.Script = value; break;
                    case 125: item.ScriptVersion = int.TryParse(value, out int scriptVersion) ? scriptVersion : (int?)null; break;
                    case 126: item.CredentialsRequired = int.TryParse(value, out int credentialsRequired) ? credentialsRequired != 0 : (bool?)null; break;
                    case 129: if (webItem != null) webItem.PreviousPassword = value; break;
                    case 130: item.PasswordLastChanged = value; break;
                    case 131: if (desktopItem != null) desktopItem.PathToApp = value; break;
                    case 132: if (desktopItem != null) desktopItem.CommandLineArguments = value; break;
                    case 133: if (desktopItem != null && bool.TryParse(value, out bool allowOsLaunch)) desktopItem.AllowOsLaunch = allowOsLaunch; break;
                }
            }

            return item;
        }

        private static void SetDataElement(DataSetInstance3Model dataSetInstance, int dataElementId, string value)
        {
            DataElementInstanceModel element = dataSetInstance.DataElementInstances.FirstOrDefault(o => o.DataElementId == dataElementId);

            if (element != null)
                element.Value = value;
            else if (value != null)
                dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { DataElementId = dataElementId, Value = value });
        }

        /// <summary>
        /// Writes a bookmark into the (decrypted) data element instances of its data set instance, as GetItem reads them
        /// </summary>
        private void UpdateDataSetInstance(DataSetInstance3Model dataSetInstance, IBookmarkModel item)
        {
            bool desktop = dataSetInstance.DataSetId == DataSetId.DesktopBookmark;

            SetDataElement(dataSetInstance, desktop ? 110 : 100, item.Title);
            SetDataElement(dataSetInstance, desktop ? 112 : 102, item.Username);
            SetDataElement(dataSetInstance, desktop ? 114 : 104, item.Notes ?? string.Empty);
            SetDataElement(dataSetInstance, desktop ? 135 : 106, item.PasswordStrength.ToString());
            SetDataElement(dataSetInstance, 123, item.ExtraEncrypted2 ?? string.Empty);
            SetDataElement(dataSetInstance, 124, item.Script);
            SetDataElement(dataSetInstance, 125, item.ScriptVersion?.ToString());
            SetDataElement(dataSetInstance, 126, item.CredentialsRequired.HasValue ? (item.CredentialsRequired.Value ? "1" : "0") : null);
            SetDataElement(dataSetInstance, 130, item.PasswordLastChanged);
            UpdateCredentials(dataSetInstance, item);

            if (item is IWebBookmarkModel webItem)
            {
                SetDataElement(dataSetInstance, 101, webItem.URL);
                SetDataElement(dataSetInstance, 105, webItem.Tags);
                SetDataElement(dataSetInstance, 129, webItem.PreviousPassword);
            }

            if (item is IDesktopBookmarkModel desktopItem)
            {
                SetDataElement(dataSetInstance, 131, desktopItem.PathToApp);
                SetDataElement(dataSetInstance, 132, desktopItem.CommandLineArguments);
                SetDataElement(dataSetInstance, 133, desktopItem.AllowOsLaunch.ToString());
            }
        }

        /// <summary>
        /// The credentials that bookmarks of one template group credential share (those GenericReplace copies)
        /// </summary>
        private static void UpdateCredentials(DataSetInstance3Model dataSetInstance, IBookmarkModel item)
        {
            SetDataElement(dataSetInstance, dataSetInstance.DataSetId == DataSetId.DesktopBookmark ? 113 : 103, item.Password);
            SetDataElement(dataSetInstance, 122, item.ExtraEncrypted1 ?? string.Empty);
        }

        private static void UpdateDataSetInstance(DataSetInstance3Model dataSetInstance, DataSetInstance3Model from)
        {
            DataSetInstance3Model copy = new DataSetInstance3Model(from);

            dataSetInstance.DataSetId = copy.DataSetId;
            dataSetInstance.DataSetInstanceTemplateId = copy.DataSetInstanceTemplateId;
            dataSetInstance.DataSetInstanceStatusId = copy.DataSetInstanceStatusId;
            dataSetInstance.Disabled = copy.Disabled;
            dataSetInstance.DataElementInstances = copy.DataElementInstances;
            dataSetInstance.DataSetInstanceRole = copy.DataSetInstanceRole;
            dataSetInstance.AdminDataSetInstanceRole = copy.AdminDataSetInstanceRole;
            dataSetInstance.OwningPartyId = copy.OwningPartyId;
            dataSetInstance.OwningPartyName = copy.OwningPartyName;
            dataSetInstance.EncryptingPartyId = copy.EncryptingPartyId;
            dataSetInstance.EnforcedAccountAppAccessPolicyId = copy.EnforcedAccountAppAccessPolicyId;
            dataSetInstance.AccountAppAccessPolicyId = copy.AccountAppAccessPolicyId;
            dataSetInstance.AccountTemplateGroupCredentialId = copy.AccountTemplateGroupCredentialId;
            dataSetInstance.IsDecrypted = copy.IsDecrypted;
            dataSetInstance.LockedByTemporalAvailabilities = copy.LockedByTemporalAvailabilities;
            dataSetInstance.InitiallyLockedByTemporalAvailabilities = copy.InitiallyLockedByTemporalAvailabilities;
            dataSetInstance.LockedByAccountAppAccessPolicy = copy.LockedByAccountAppAccessPolicy;
        }

        /// <summary>
        /// The highest permissions of the party's roles on the bookmark's data set instance, a group's limited by the party's role on the group's key (as in 007's list)
        /// </summary>
        protected void SetPermissions(IBookmarkModel item)
        {
            if (item == null || item.IsSaml)
                return;

            int? permissions = null;

            foreach (DataSetInstance3Model dataSetInstance in DataSetInstancesOf(_groupedDataSetInstances, DataSetIds).Where(o => o.DataSetInstanceId == item.DataSetInstanceId && o.DataSetInstanceRole != null))
                permissions = (permissions ?? 0) | dataSetInstance.DataSetInstanceRole.Permissions;

            foreach (GroupModel group in _partyGroups.ToList())
            {
                int groupPermissions = group.PartyKey?.DataSetInstanceRole?.Permissions ?? (int)DataSetInstanceRolePermissions.All;

                foreach (DataSetInstance3Model dataSetInstance in DataSetInstancesOf(group.GroupedDataSetInstances, DataSetIds).Where(o => o.DataSetInstanceId == item.DataSetInstanceId && o.DataSetInstanceRole != null))
                    permissions = (permissions ?? 0) | (dataSetInstance.DataSetInstanceRole.Permissions & groupPermissions);
            }

            if (permissions.HasValue)
                item.Permissions = permissions.Value;
        }

        protected void SetPermissions()
        {
            lock (Items)
            {
                foreach (IBookmarkModel item in Items)
                    SetPermissions(item);
            }
        }

        private IBookmarkModel AddOrReplaceItem(DataSetInstance3Model dataSetInstance)
        {
            IBookmarkModel item = GetItem(dataSetInstance);

            lock (Items)
            {
                IBookmarkModel existing = FindItemLike(dataSetInstance);

                SetPermissions(item);

                if (existing == null)
                    Items.Add(item);
                else
                    Items[Items.IndexOf(existing)] = item;
            }

            return item;
        }

        private void AddNewBookmarksFromGroup(GroupModel group)
        {
            foreach (DataSetInstance3Model dataSetInstance in DataSetInstancesOf(group.GroupedDataSetInstances, DataSetIds).Where(o => o.IsDecrypted))
            {
                lock (Items)
                {
                    IBookmarkModel existing = FindItemLike(dataSetInstance);

                    if (existing == null)
                    {
                        IBookmarkModel item = GetItem(dataSetInstance);
                        SetPermissions(item);
                        Items.Add(item);
                    }
                    else
                    {
                        SetPermissions(existing);
                    }
                }
            }
        }

        private void Lock(DataSetInstance3Model dataSetInstance, BookmarkLockMethod lockMethod)
        {
            if (lockMethod.HasFlag(BookmarkLockMethod.AccessPolicy))
                dataSetInstance.LockedByAccountAppAccessPolicy = true;

            if (lockMethod.HasFlag(BookmarkLockMethod.TemporalAvailability))
                dataSetInstance.LockedByTemporalAvailabilities = true;
        }

        /// <summary>
        /// Fetches the data set instance again, now that the server unlocked it, and decrypts it
        /// </summary>
        private async Task<bool> Unlock(DataSetInstance3Model dataSetInstance, BookmarkLockMethod lockMethod)
        {
            DataSetInstance3Model unlocked = await FetchDataSetInstance(dataSetInstance.DataSetInstanceId, dataSetInstance.EncryptingPartyId).ConfigureAwait(false);

            if (unlocked == null || !Decrypt(unlocked))
                return false;

            UpdateDataSetInstance(dataSetInstance, unlocked);

            if (lockMethod.HasFlag(BookmarkLockMethod.AccessPolicy))
                dataSetInstance.LockedByAccountAppAccessPolicy = false;

            if (lockMethod.HasFlag(BookmarkLockMethod.TemporalAvailability))
                dataSetInstance.LockedByTemporalAvailabilities = false;

            return true;
        }

        private DataSetInstance3Model CreateDataSetInstance(int dataSetId)
        {
            if (PersonKey == null)
                return null;

            byte[] encryptionKey = _encryptionMethods.CreateAndFillByteArray(48); // AES key and vector, as in 007's list

            return new DataSetInstance3Model
            {
                DataSetId = dataSetId,
                DataSetInstanceStatusId = 100,
                EncryptingPartyId = _identificationBundle.PartyId,
                IsDecrypted = true,
                OwningPartyId = _identificationBundle.PartyId,
                OwningPartyName = _identificationBundle.PartyUsername,
                DataSetInstanceRole = new DataSetInstanceRoleModel
                {
                    DataSetId = dataSetId,
                    EncryptionKey = Convert.ToBase64String(_encryptionMethods.Encrypt(Convert.ToBase64String(encryptionKey), PersonKey)),
                    FromPartyId = _identificationBundle.PartyId,
                    KeyStatusId = 103,
                    Permissions = (int)DataSetInstanceRolePermissions.All,
                    ToPartyId = _identificationBundle.PartyId
                }
            };
        }

        /// <summary>
        /// Creates the (encrypted) data set instance on the server, keeps what the server returns and shares a bookmark with the organisation (as 007's list did)
        /// </summary>
        private async Task<DataSetInstance3Model> SubmitCreateDataSetInstance(DataSetInstance3Model dataSetInstance)
        {
            byte[] encryptionKey = GetEncryptionKey(dataSetInstance);

            ApiBaseResponse<DataSetInstance3Model> response = await _apiClient2.PostAsync<RequestMessageBaseParametersV3T<DataSetInstance3Model>, ApiBaseResponse<DataSetInstance3Model>>(
                "/api/v3/DataSetInstance/CreateDataSetInstance", NewParameters(dataSetInstance)).ConfigureAwait(false);

            if (!response.Successful || response.Payload == null)
            {
                Logger.Error($"Unable to create a data set instance of data set {dataSetInstance.DataSetId}.");
                return null;
            }

            DataSetInstance3Model created = response.Payload;

            AddDataSetInstance(_groupedDataSetInstances, created);

            if (DataSetIds.Contains(created.DataSetId) && !string.IsNullOrWhiteSpace(_identificationBundle.OrganisationRsaPublicKey) && encryptionKey != null)
            {
                var sharing = new DataInstanceSharingModel();
                sharing.DataInstancesToBeShared.Add(new DataSetInstanceSharingCreateMetadata
                {
                    DataSetInstanceId = created.DataSetInstanceId,
                    DataSetInstanceRoleTypeId = 101,
                    KeyValue = Convert.ToBase64String(_encryptionMethods.Encrypt(Encoding.UTF8.GetBytes(Convert.ToBase64String(encryptionKey)), _identificationBundle.OrganisationRsaPublicKey)),
                    Permissions = 255,
                    RecipientPartyId = _identificationBundle.OrganisationPartyId,
                    SharingPartyId = _identificationBundle.PartyId
                });

                ApiBaseResponse shared = await _apiClient2.PostAsync<RequestMessageBaseParametersV3T<DataInstanceSharingModel>, ApiBaseResponse>(
                    "/api/v3/DataSharing/ShareDataSetInstance", NewParameters(sharing)).ConfigureAwait(false);

                if (!shared.Successful)
                    Logger.Error($"Unable to share data set instance {created.DataSetInstanceId} with the organisation.");
            }

            return created;
        }

        /// <summary>
        /// Writes a bookmark (the one replaced) or the shared credentials (another of its template group credential) to its data set instance on the server
        /// </summary>
        private async Task<bool> ReplaceOrUpdateCredentials(IBookmarkModel itemToReplace, IBookmarkModel existingItem, IBookmarkModel item)
        {
            DataSetInstance3Model dataSetInstance = AllDataSetInstances(DataSetIds).FirstOrDefault(o => o.DataSetInstanceId == existingItem.DataSetInstanceId && o.IsDecrypted
                && ((DataSetInstanceRolePermissions)o.DataSetInstanceRole.Permissions & DataSetInstanceRolePermissions.UpdateDataSetInstance) != 0);

            if (dataSetInstance == null)
            {
                Logger.Debug($"No permission to update data set instance {existingItem.DataSetInstanceId}.");
                return false;
            }

            var updated = new DataSetInstance3Model(dataSetInstance);

            UpdateDataSetInstance(updated, existingItem == itemToReplace ? item : existingItem);
            UpdateCredentials(updated, item);

            var encrypted = new DataSetInstance3Model(updated);

            if (!Encrypt(encrypted))
                return false;

            ApiBaseResponse<DataSetInstance3Model> response = await _apiClient2.PutAsync<RequestMessageBaseParametersV3T<DataSetInstance3Model>, ApiBaseResponse<DataSetInstance3Model>>(
                "/api/v3/DataSetInstance/UpdateDataSetInstance", NewParameters(encrypted)).ConfigureAwait(false);

            if (!response.Successful)
            {
                Logger.Error($"Unable to update data set instance {existingItem.DataSetInstanceId}.");
                return false;
            }

            UpdateDataSetInstance(dataSetInstance, updated);

            return true;
        }

        /// <summary>
        /// A new person key, in a person key data set instance encrypted with the person key's key (itself encrypted with the passphrase), as the private Initialise reads it
        /// </summary>
        private async Task<bool> CreatePersonKeyDataSetInstance()
        {
            byte[] personKey = _encryptionMethods.CreateAndFillByteArray(48);
            byte[] personKeyKey = _personKeyKey ?? _encryptionMethods.CreateAndFillByteArray(48);

            var dataSetInstance = new DataSetInstance3Model
            {
                DataSetId = DataSetId.PersonKey,
                DataSetInstanceStatusId = 100,
                EncryptingPartyId = _identificationBundle.PartyId,
                OwningPartyId = _identificationBundle.PartyId,
                OwningPartyName = _identificationBundle.PartyUsername,
                DataSetInstanceRole = new DataSetInstanceRoleModel
                {
                    DataSetId = DataSetId.PersonKey,
                    EncryptionKey = string.IsNullOrEmpty(_passphrase) ? null : Convert.ToBase64String(_encryptionMethods.Encrypt(Convert.ToBase64String(personKeyKey), _passphrase, Convert.FromBase64String(_partyIdentity.SystemUserIdentity.PartySalt))),
                    FromPartyId = _identificationBundle.PartyId,
                    KeyStatusId = 103,
                    Permissions = (int)DataSetInstanceRolePermissions.All,
                    ToPartyId = _identificationBundle.PartyId,
                    UserSecureAuthenticationId = _partyIdentity.MainUserSecureAuthentication?.UserSecureAuthenticationId
                }
            };

            dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { Value = Convert.ToBase64String(_encryptionMethods.Encrypt(Convert.ToBase64String(personKey), personKeyKey)) });

            if (await SubmitCreateDataSetInstance(dataSetInstance).ConfigureAwait(false) == null)
                return false;

            PersonKey = personKey;

            return true;
        }

        private async Task FetchGroup(int partyId)
        {
            ApiBaseResponse<List<GroupModel>> groups = await _apiClient2.FetchAsync<RequestMessageBaseParametersV3, ApiBaseResponse<List<GroupModel>>>(
                "/api/v3/Workgroup/GetPartyGroups", NewParameters()).ConfigureAwait(false);

            GroupModel group = groups.Payload?.FirstOrDefault(o => o.PartyId == partyId);

            if (group != null && !_partyGroups.Any(o => o.PartyId == partyId))
                _partyGroups.Add(group);
        }

        /// <summary>
        /// A data set instance was updated or a role on it added: a known one is fetched again (018's BookmarkUpdated); a new one is fetched, decrypted and added
        /// </summary>
        private async Task DataSetInstanceUpdatedOrRoleAdded(int dataSetInstanceId, int? encryptingPartyId)
        {
            if (!Ready || !LiveUpdates)
                return;

            if (AllDataSetInstances().Any(o => o.DataSetInstanceId == dataSetInstanceId))
            {
                await BookmarkUpdated(dataSetInstanceId).ConfigureAwait(false);
                return;
            }

            DataSetInstance3Model dataSetInstance = await FetchDataSetInstance(dataSetInstanceId, encryptingPartyId ?? _identificationBundle.PartyId).ConfigureAwait(false);

            if (dataSetInstance == null)
                return;

            if (dataSetInstance.DataSetId == DataSetId.WorkgroupKey || dataSetInstance.DataSetId == DataSetId.OrganisationUnitKey)
            {
                AddDataSetInstance(_groupedDataSetInstances, dataSetInstance);

                if (!_partyGroups.Any(o => o.PartyId == dataSetInstance.OwningPartyId))
                    await FetchGroup(dataSetInstance.OwningPartyId).ConfigureAwait(false);

                GroupModel group = _partyGroups.FirstOrDefault(o => o.PartyId == dataSetInstance.OwningPartyId);

                if (group != null)
                {
                    group.PartyKey = dataSetInstance;

                    if (Decrypt(group))
                        AddNewBookmarksFromGroup(group);
                }
            }
            else if (DataSetIds.Contains(dataSetInstance.DataSetId))
            {
                GroupModel group = IsOwn(dataSetInstance) ? null : _partyGroups.FirstOrDefault(o => o.PartyId == dataSetInstance.EncryptingPartyId);

                if (group != null && group.GroupedDataSetInstances == null)
                    group.GroupedDataSetInstances = new Dictionary<int, List<DataSetInstance3Model>>();

                AddDataSetInstance(group?.GroupedDataSetInstances ?? _groupedDataSetInstances, dataSetInstance);

                if (Decrypt(dataSetInstance))
                    AddOrReplaceItem(dataSetInstance);
            }

            Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
        }

        private void DataSetInstanceDeleted(int dataSetInstanceId)
        {
            if (!Ready || !LiveUpdates)
                return;

            lock (_groupedDataSetInstances)
            {
                foreach (List<DataSetInstance3Model> dataSetInstances in _groupedDataSetInstances.Values)
                    dataSetInstances.RemoveAll(o => o.DataSetInstanceId == dataSetInstanceId);
            }

            foreach (GroupModel group in _partyGroups.Where(o => o.GroupedDataSetInstances != null).ToList())
            {
                foreach (List<DataSetInstance3Model> dataSetInstances in group.GroupedDataSetInstances.Values)
                    dataSetInstances.RemoveAll(o => o.DataSetInstanceId == dataSetInstanceId);
            }

            lock (Items)
                Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstanceId));

            Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
        }

        /// <summary>
        /// A role of the party or of one of its groups was removed: a group's key takes the group with it (018's WorkgroupRemoved); a bookmark stays while another role holds it
        /// </summary>
        private void DataSetInstanceRoleRemoved(int dataSetInstanceRoleId)
        {
            if (!Ready || !LiveUpdates)
                return;

            var removed = new List<DataSetInstance3Model>();
            var groupedDataSetInstances = new List<Dictionary<int, List<DataSetInstance3Model>>> { _groupedDataSetInstances };
            groupedDataSetInstances.AddRange(_partyGroups.Where(o => o.GroupedDataSetInstances != null).Select(o => o.GroupedDataSetInstances).ToList());

            foreach (Dictionary<int, List<DataSetInstance3Model>> grouped in groupedDataSetInstances)
            {
                lock (grouped)
                {
                    foreach (List<DataSetInstance3Model> dataSetInstances in grouped.Values)
                    {
                        removed.AddRange(dataSetInstances.Where(o => o.DataSetInstanceRole?.DataSetInstanceRoleId == dataSetInstanceRoleId));
                        dataSetInstances.RemoveAll(o => o.DataSetInstanceRole?.DataSetInstanceRoleId == dataSetInstanceRoleId);
                    }
                }
            }

            foreach (DataSetInstance3Model dataSetInstance in removed)
            {
                if (dataSetInstance.DataSetId == DataSetId.WorkgroupKey || dataSetInstance.DataSetId == DataSetId.OrganisationUnitKey)
                {
                    WorkgroupRemoved(dataSetInstance.OwningPartyId);
                    continue;
                }

                lock (Items)
                {
                    IBookmarkModel item = Items.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId);

                    if (item == null)
                        continue;

                    DataSetInstance3Model remaining = AllDataSetInstances(DataSetIds).FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId && o.IsDecrypted);

                    if (remaining == null)
                        Items.Remove(item);
                    else
                        AddOrReplaceItem(remaining);
                }
            }

            Logger.Debug($"Now containing {Count} item{(Count == 1 ? string.Empty : "s")}.");
        }
    }
}
