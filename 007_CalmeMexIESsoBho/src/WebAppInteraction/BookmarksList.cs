/*
 * Keeps a read-only observable list of bookmark/app items for the signed-in party. It builds the
 * list from data set instances fetched through two API clients, unwrapping their layered
 * encryption keys and decoding element values into T items. A private Initialise pass must reach
 * its end and set Ready before Add, Remove and Replace do any work; until then those methods
 * return false. After that, handlers wired in the constructor keep the list in step with
 * server-side events. The handlers share the key caches, the bookmark-to-provider map and the two
 * role lists, and SetPermissions reads the role lists to compute each item's effective
 * permissions. Clear resets this shared state on logout and at the start of every initialisation.
 */
namespace CalmeMex.IE.SsoBho.WebAppInteraction
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using Model;
    using Model.Common;
    using Model.Common.Models;
    using Model.Common.Models.SAML;
    using Model.Common.V2Api;
    using Utilities;

    #endregion

    /// <summary>
    /// Outside callers can watch the list but can change it only through the async methods below;
    /// inside, the protected Items list is edited directly. T needs a parameterless constructor
    /// because both unpick methods build items with new T.
    /// </summary>
    public sealed class BookmarksList<T> : ReadOnlyObservableCollection<T>, INotifyCollectionChanged
        where T : class, IBookmarkModel, new()
    {
        /// <summary>
        /// Every remote call is wrapped with TimeoutAfter using this many seconds; a call that runs
        /// longer ends in an exception, which the surrounding catch handles like any other failed
        /// call.
        /// </summary>
        private const int TimeoutSeconds = 10;
        private readonly IApiClient _apiClient;
        private readonly IApiClient2 _apiClient2;
        private readonly IEncryptionMethods _encryptionMethods;
        /// <summary>
        /// Decrypted keys of bookmarks owned by other parties, keyed by data set instance ID.
        /// Replace checks this cache before falling back to decrypting with PersonKey. Keys of the
        /// user's own bookmarks are never stored here.
        /// </summary>
        private readonly Dictionary<int, byte[]> _encryptionKeys = new Dictionary<int, byte[]>();
        /// <summary>
        /// Decrypted workgroup keys, keyed by the workgroup's party ID (the group-97 instance's
        /// OwningPartyId). WorkgroupBookmarkAdded needs an entry here to open a bookmark that
        /// arrives through that workgroup.
        /// </summary>
        private readonly Dictionary<int, byte[]> _workgroupEncryptionKeys = new Dictionary<int, byte[]>();
        /// <summary>
        /// For each bookmark's data set instance ID, the set of parties (owners or workgroups)
        /// through which the user can reach it. When a removal empties a set, the bookmark itself
        /// is dropped from the list.
        /// </summary>
        private readonly Dictionary<int, HashSet<int>> _partiesProvidingBookmark = new Dictionary<int, HashSet<int>>();
        /// <summary>
        /// Data set templates for the account, used by SpawnDataSetInstance to lay out new
        /// instances and by UpdateDataSetInstance to learn which element IDs are encrypted. The
        /// field is null until the first Initialise, and an empty list if that fetch fails.
        /// </summary>
        private List<DataSetModel> _dataSetModels;
        /// <summary>
        /// Roles that grant the user access to bookmarks, at most one entry per role ID.
        /// SetPermissions ORs together the permissions of every role on an item's instance.
        /// </summary>
        private readonly List<DataSetInstanceRoleModel> _dataSetInstanceRoles = new List<DataSetInstanceRoleModel>();
        /// <summary>
        /// The user's membership roles in workgroups, with FromPartyId holding the workgroup party.
        /// These cap the permissions of any bookmark role whose ToPartyId is that workgroup.
        /// </summary>
        private readonly List<DataSetInstanceRoleModel> _workgroupDataSetInstanceRoles = new List<DataSetInstanceRoleModel>();
        /// <summary>
        /// The party's RSA private key as text, decrypted during Initialise.
        /// DecryptEncryptionKeyAwaitingCollection uses it to open keys whose status is 102.
        /// </summary>
        private string _rsaPrivateKey;
        /// <summary>
        /// Set at the start of every private Initialise run. It supplies the account, party,
        /// session and organisation details for every request made afterwards.
        /// </summary>
        private IdentificationBundle _identificationBundle;

        /// <summary>
        /// Re-exposes the base class's protected CollectionChanged as a public event by forwarding
        /// subscriptions to it, so listeners see every change made to Items.
        /// </summary>
        public new event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { base.CollectionChanged += value; }
            remove { base.CollectionChanged -= value; }
        }

        /// <summary>
        /// Becomes true only when a private Initialise run reaches its end without an early return;
        /// Clear sets it back to false.
        /// </summary>
        public bool Ready { get; private set; }
        /// <summary>
        /// Opens the wrapped keys of the user's own instances and the RSA private key. Initialise
        /// either adopts the key it is given or derives one according to the bundle's encryption
        /// version.
        /// </summary>
        public byte[] PersonKey { get; private set; }
        public ILogger Logger { get; private set; }

        /// <summary>
        /// Checks every dependency and then subscribes a handler to each update event. The async
        /// delegates run as async void, so the event raiser does not wait for them and several
        /// handlers can be in flight at once.
        /// </summary>
        public BookmarksList
            (
                IApiClient apiClient
              , IApiClient2 apiClient2
              , IEncryptionMethods encryptionMethods
              , IUpdateEvents updateEvents
              , ILogger logger
            )
            : base(new ObservableCollection<T>())
        {
            // Each collaborator is stored and used without further checks, so a null one is
            // rejected here rather than at first use.
            if (apiClient == null)
                throw new ArgumentNullException("apiClient");

            if (apiClient2 == null)
                throw new ArgumentNullException("apiClient2");

            if (encryptionMethods == null)
                throw new ArgumentNullException("encryptionMethods");

            if (updateEvents == null)
                throw new ArgumentNullException("updateEvents");

            if (logger == null)
                throw new ArgumentNullException("logger");

            _apiClient = apiClient;
            _apiClient2 = apiClient2;
            _encryptionMethods = encryptionMethods;
            Logger = logger;

            // Logout empties the list and every cache and sets Ready to false. After that, the two
            // added-handlers, which check Ready, ignore events until Initialise runs again.
            updateEvents.LoggedOut += delegate
            {
                Clear();
            };

            // Because of ConfigureAwait(false), the rest of a handler may run on a thread-pool
            // thread rather than on the thread that raised the event, and so may its edits to
            // Items.
            updateEvents.BookmarkOrWorkgroupAdded += async delegate(object s, BookmarkEventArgs e)
            {
                await BookmarkOrWorkgroupAdded(e.BookmarkId).ConfigureAwait(false);
            };

            updateEvents.WorkgroupBookmarkAdded += async delegate(object s, WorkgroupEventArgs e)
            {
                await WorkgroupBookmarkAdded(e.BookmarkId, e.WorkgroupId).ConfigureAwait(false);
            };

            // The removal handlers run synchronously on the raising thread and change only local
            // state; none of them calls the service.
            updateEvents.WorkgroupBookmarkRemoved += delegate(object s, WorkgroupEventArgs e)
            {
                WorkgroupBookmarkRemoved(e.BookmarkId, e.WorkgroupId);
            };

            updateEvents.BookmarkRemoved += delegate(object s, BookmarkEventArgs e)
            {
                BookmarkRemoved(e.BookmarkId);
            };

            updateEvents.BookmarkShareRemoved += delegate(object s, BookmarkEventArgs e)
            {
                BookmarkShareRemoved(e.BookmarkId, e.OwningPartyId);
            };

            updateEvents.BookmarkUpdated += async delegate(object s, BookmarkEventArgs e)
            {
                await BookmarkUpdated(e.BookmarkId).ConfigureAwait(false);
            };

            updateEvents.WorkgroupRemoved += delegate(object s, WorkgroupEventArgs e)
            {
                WorkgroupRemoved(e.WorkgroupId);
            };

            updateEvents.PermissionsChanged += delegate(object s, PermissionsEventArgs e)
            {
                PermissionsChanged(e.RoleId, e.Permissions);
            };

            // A SAML app is fetched on its own by service provider ID and appended, without the
            // key work that credential bookmarks need.
            updateEvents.SamlAppAdded += async delegate(object s, SamlAppEventArgs e)
            {
                await SamlAppAdded(e.ServiceProviderId).ConfigureAwait(false);
            };

            updateEvents.SamlAppRemoved += delegate(object s, SamlAppEventArgs e)
            {
                SamlAppRemoved(e.ServiceProviderId);
            };
        }

        /// <summary>
        /// Passphrase route. The passphrase and party salt are later turned into PersonKey
        /// according to the bundle's encryption version, and under version 3
        /// userSecureAuthenticationId selects which person-key instance to open.
        /// </summary>
        public async Task<bool> Initialise
            (
                IdentificationBundle identificationBundle
              , byte[] partySalt
              , string passphrase
              , int userSecureAuthenticationId
            )
        {
            if (identificationBundle == null)
                throw new ArgumentNullException("identificationBundle");

            if (partySalt == null)
                throw new ArgumentNullException("partySalt");

            if (passphrase == null)
                throw new ArgumentNullException("passphrase");

            // The private overload takes passphrase before partySalt, the reverse of this method's
            // parameter order. A null personKey makes it derive the key itself.
            return await Initialise(identificationBundle, passphrase, partySalt, null, userSecureAuthenticationId);
        }

        /// <summary>
        /// Key route: the caller already holds a person key, so no passphrase or salt is needed.
        /// </summary>
        public async Task<bool> Initialise
            (
                IdentificationBundle identificationBundle
              , byte[] personKey
            )
        {
            if (identificationBundle == null)
                throw new ArgumentNullException("identificationBundle");

            if (personKey == null)
                throw new ArgumentNullException("personKey");

            // 0 is passed because the secure authentication ID is read only when a key has to be
            // derived. A zero-length personKey passes the null check above but is treated as
            // absent, so derivation then runs with a null passphrase and salt.
            return await Initialise(identificationBundle, null, null, personKey, 0);
        }

        /// <summary>
        /// Returns Ready, which stays false on every early return; only a run that reaches its end
        /// sets it to true. Order matters: PersonKey must exist before the RSA key is decrypted,
        /// and the RSA key before group-97 and group-99 instances that may need status-102
        /// collection. Workgroup roles must be known before SetPermissions. Exceptions not caught
        /// by the inner handlers are logged, clear all state and are rethrown.
        /// </summary>
        private async Task<bool> Initialise
            (
                IdentificationBundle identificationBundle
              , string passphrase
              , byte[] partySalt
              , byte[] personKey
              , int userSecureAuthenticationId
            )
        {
            Logger.Debug("Initialising.");
            // The bundle is stored before anything else because every later request and helper
            // reads its IDs and session details.
            _identificationBundle = identificationBundle;

            // Clearing first makes a repeated Initialise start from an empty list, and Ready stays
            // false for the whole run, so Add, Remove and Replace return false while it is in
            // progress.
            Clear();

            try
            {
                // Obtain the data set models.

                try
                {
                    // A failed or timed-out fetch is not fatal. The empty list put in its place
                    // later makes SpawnDataSetInstance return null, so Add fails, and makes
                    // UpdateDataSetInstance log and skip.
                    _dataSetModels = await _apiClient.GetAsync<List<DataSetModel>>
                    (
                        string.Format("api/DataSet?accountId={0}", _identificationBundle.AccountId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    // Every exception is caught here, not only a timeout, so no template problem
                    // can abort initialisation.
                    _dataSetModels = new List<DataSetModel>();

                    Logger.Error
                    (
                        string.Format("Unable to get data set models for account {0}.", _identificationBundle.AccountId)
                    );
                }

                // Obtain party data set instances.

                var dataSetInstanceListRequest = new RequestMessageBaseParameters<int>
                {
                    Payload = _identificationBundle.PartyId,
                    SessionIdentifier = _identificationBundle.SessionIdentifier,
                    SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                    UseHMAC = true
                };

                ApiBaseResponse<DataSetInstanceListModel> dataSetInstanceListResponse = null;

                try
                {
                    // Only TimeoutException is caught for this call; any other exception reaches
                    // the outer catch, which clears state and rethrows it to the caller.
                    dataSetInstanceListResponse = await _apiClient2.FetchAsync
                    <
                        RequestMessageBaseParameters<int>,
                        ApiBaseResponse<DataSetInstanceListModel>
                    >
                    (
                        "/api/v3/DataSetInstance/GetPartyDataSetInstances"
                      , dataSetInstanceListRequest
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch (TimeoutException)
                {
                    // After a timeout the response stays null, so the check below ends the run
                    // with Ready false.
                    Logger.Error("Ran out of time while trying to fetch the data set instance list to initialise from.");
                }

                DataSetInstanceListModel dataSetInstanceList;

                // An unsuccessful response or a missing payload ends the run at this point with an
                // empty list and Ready false.
                if ((dataSetInstanceListResponse != null) && dataSetInstanceListResponse.Successful &&
                    (dataSetInstanceListResponse.Payload != null))
                    dataSetInstanceList = dataSetInstanceListResponse.Payload;
                else
                {
                    Logger.Error
                    (
                        string.Format("No data set instance list for party {0} to initialise from.", _identificationBundle.PartyId)
                    );

                    return Ready;
                }

                // Unpick SAML bookmark/app data set instances.

                List<DataSetInstanceModel> samlBookmarkDataSetInstances;

                // Group 95 holds SAML bookmarks. Their values are read as plain text, so they are
                // added before any key work. Because early returns below do not clear Items, these
                // items stay in the list even when a later step fails and Ready stays false.
                if (dataSetInstanceList.GroupedDataSetInstances.TryGetValue(95, out samlBookmarkDataSetInstances))
                {
                    foreach (var dataSetInstance in samlBookmarkDataSetInstances)
                    {
                        var item = UnpickSamlBookmark(dataSetInstance);

                        if (item != null)
                            Items.Add(item);
                    }
                }

                // Assume or retrieve the person's key.

                if ((personKey != null) && (personKey.Length > 0))
                {
                    Logger.Debug("Assuming the person key that was given.");

                    PersonKey = personKey;
                }
                else
                {
                    // Version 3 opens a per-user person key stored in group 96 under two layers of
                    // encryption. Version 2 derives the key directly from the passphrase and salt.
                    // Any other version ends the run.
                    switch (_identificationBundle.EncryptionVersion)
                    {
                        case 3:
                            Logger.Debug("Retrieving a person key using encryption version 3.");

                            List<DataSetInstanceModel> personKeys;

                            // A missing group 96 ends initialisation with Ready false, because
                            // nothing after this point works without PersonKey.
                            if (dataSetInstanceList.GroupedDataSetInstances.TryGetValue(96, out personKeys))
                            {
                                // Find returns the first instance whose UserSecureAuthenticationId
                                // matches, so only one person-key instance is ever tried.
                                var dataSetInstance = personKeys.Find
                                (
                                    x => (x.UserSecureAuthenticationId == userSecureAuthenticationId)
                                );

                                // No instance for this user ends the run, and no other person-key
                                // instance is tried.
                                if (dataSetInstance == null)
                                {
                                    Logger.Error
                                    (
                                        string.Format
                                        (
                                            "Unable to find a person key data set instance specific to user secure authentication ID {0}.",
                                            userSecureAuthenticationId
                                        )
                                    );

                                    return Ready;
                                }

                                byte[] decryptedEncryptionKey = null;

                                try
                                {
                                    // First layer: the instance's EncryptionKey is Base64
                                    // ciphertext opened with the passphrase and salt. The
                                    // plaintext is itself Base64, and decoding it gives the key
                                    // bytes used for the next layer.
                                    decryptedEncryptionKey = Convert.FromBase64String
                                    (
                                        _encryptionMethods.Decrypt
                                        (
                                            Convert.FromBase64String(dataSetInstance.EncryptionKey)
                                          , passphrase
                                          , partySalt
                                        )
                                    );
                                }
                                catch
                                {
                                    // A wrong passphrase or salt most likely surfaces here as a
                                    // decrypt or decode exception, which ends the run with Ready
                                    // false.
                                    Logger.Error("Unable to decrypt or decode the person key data set instance encryption key.");

                                    return Ready;
                                }

                                try
                                {
                                    // Second layer: only the first element of the instance is
                                    // used. Its Base64 value is decrypted with the key from the
                                    // first layer, and the Base64 plaintext decodes to PersonKey.
                                    // An instance with no elements throws here and is handled like
                                    // a failed decryption.
                                    var element = dataSetInstance.DataSetInstanceElements[0];
                                    var value = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptedEncryptionKey);

                                    PersonKey = Convert.FromBase64String(value);
                                }
                                catch
                                {
                                    Logger.Error("Unable to decrypt or decode the person key data element instance value.");

                                    return Ready;
                                }
                            }
                            else
                            {
                                Logger.Error("Unable to find a group of data set instances for AES person keys.");

                                return Ready;
                            }

                            break;

                        // Version 2 needs no fetched instance; the same passphrase and salt always
                        // yield the same key.
                        case 2:
                            Logger.Debug("Generating a person key using encryption version 2.");

                            try
                            {
                                PersonKey = _encryptionMethods.GenerateKey(passphrase, partySalt);
                            }
                            catch
                            {
                                Logger.Error("Unable to generate a person key from passphrase and salt.");

                                return Ready;
                            }

                            break;

                        // Logged at info rather than error, but the result is the same: the run
                        // returns false.
                        default:
                            Logger.Info
                            (
                                string.Format
                                (
                                    "Unknown encryption version {0}, so cannot determine a person key.",
                                    _identificationBundle.EncryptionVersion
                                )
                            );

                            return Ready;
                    }
                }

                // Decrypt the party's RSA private key for organisation data set instances.

                byte[] b;

                try
                {
                    // The bundle's EncryptedRsaPrivateKey is passed to Decrypt as it is, together
                    // with PersonKey. The Base64 plaintext is decoded and read as UTF-8 text,
                    // which is the form DecryptEncryptionKeyAwaitingCollection uses.
                    b = Convert.FromBase64String(_encryptionMethods.Decrypt(_identificationBundle.EncryptedRsaPrivateKey, PersonKey));
                    _rsaPrivateKey = System.Text.Encoding.UTF8.GetString(b);
                }
                catch
                {
                    Logger.Error("Unable to decrypt or decode the encrypted RSA private key.");

                    return Ready;
                }

                // Fetch and decrypt workgroup shared data set instance.

                List<DataSetInstanceModel> workgroupSharedDataSetInstances;

                // Group 97 membership instances are handled one at a time, before group 99. Each
                // may make further requests and add bookmarks shared through its workgroup.
                if (dataSetInstanceList.GroupedDataSetInstances.TryGetValue(97, out workgroupSharedDataSetInstances))
                {
                    foreach (var dataSetInstance in workgroupSharedDataSetInstances)
                        await FetchWorkgroupSharedDataSetInstances(dataSetInstance).ConfigureAwait(false);
                }

                // Decrypt and unpick bookmarks/apps.

                List<DataSetInstanceModel> bookmarkDataSetInstances;

                // Personal and directly shared bookmarks. A bookmark already added through a
                // workgroup is not added a second time, but its owner is still recorded as another
                // provider.
                if (dataSetInstanceList.GroupedDataSetInstances.TryGetValue(99, out bookmarkDataSetInstances))
                {
                    foreach (var dataSetInstance in bookmarkDataSetInstances)
                        await DecryptDataSetInstance(dataSetInstance).ConfigureAwait(false);
                }

                // Set permissions.

                SetPermissions();

                // SetPermissions has just run over the complete role lists, so every item holds
                // its effective permissions before Ready is set.
                Ready = true;
            }
            catch (Exception ex)
            {
                // Only the message is logged. Clear then sets Ready to false and empties
                // everything, including any SAML items already added, before the exception reaches
                // the caller.
                Logger.Error(ex.Message);
                Clear();
                throw;
            }

            // With one item this logs "Initialised with 1 bookmark/app."; with three it logs
            // "Initialised with 3 bookmarks/apps.", because the suffix fills both {1} slots.
            Logger.Debug
            (
                string.Format
                (
                    "Initialised with {0} bookmark{1}/app{1}.",
                    Items.Count,
                    Items.Count == 1 ? string.Empty : "s"
                )
            );

            return Ready;
        }

        /// <summary>
        /// Rebuilds item.Permissions from scratch as the OR over every role on its instance. Null
        /// and SAML items are skipped, so callers can pass a FirstOrDefault result directly. For
        /// example, owner role 3 plus workgroup role 12, where the user's membership in that
        /// workgroup is 4, gives 3 | (12 &amp; 4) = 7.
        /// </summary>
        private void SetPermissions(T item)
        {
            if ((item == null) || item.IsSaml)
                return;

            // Set the highest permissions of all roles for this data set instance.

            var permissions = (DataSetInstanceRolePermissions)0;

            // An item with no matching role ends with permissions of 0.
            foreach (var roleForThisItem in _dataSetInstanceRoles.Where(o => o.DataSetInstanceId == item.DataSetInstanceId))
            {
                // A workgroup could have multiple memberships of varying permissions. Limit permissions by the permissions of each workgroup a member belongs to.

                var maxPermissionsFromWorkgroupMembers = _workgroupDataSetInstanceRoles.FirstOrDefault
                (
                    o => (o.FromPartyId == roleForThisItem.ToPartyId)
                );

                // The cap is ANDed per role before the OR, so a workgroup can narrow only its own
                // grant and never another party's.
                if (maxPermissionsFromWorkgroupMembers != null)
                    permissions |= (DataSetInstanceRolePermissions)roleForThisItem.Permissions & (DataSetInstanceRolePermissions)maxPermissionsFromWorkgroupMembers.Permissions;
                else
                    permissions |= (DataSetInstanceRolePermissions)roleForThisItem.Permissions;
            }

            // This overwrites the PermissionValue that UnpickNormalBookmark or Add copied in from
            // the instance.
            item.Permissions = (int)permissions;
        }

        /// <summary>
        /// Recomputes every item; used after changes that can touch many bookmarks at once, such as
        /// a new or removed workgroup or a role change.
        /// </summary>
        private void SetPermissions()
        {
            foreach (var item in Items)
                SetPermissions(item);
        }

        /// <summary>
        /// Opens a bookmark that reaches the user through a workgroup, using that workgroup's
        /// decrypted key. It then merges the bookmark into the list and the shared maps as
        /// DecryptDataSetInstance does, except that the workgroup party, not the owner, is recorded
        /// as the provider. Any key status other than 103 or 102 leaves the key null, so nothing is
        /// added.
        /// </summary>
        private async Task DecryptWorkgroupSharedDataSetInstance
            (
                byte[] decryptedEncryptionKey
              , DataSetInstanceModel bookmarkDataSetInstance
              , int workgroupPartyId
            )
        {
            byte[] decryptedBookmarkEncryptionKey = null;

            // Status 103: the bookmark key is Base64 ciphertext under the workgroup key, and its
            // plaintext is Base64 for the key bytes.
            if (bookmarkDataSetInstance.KeyStatusId == 103)
            {
                // The key has been collected, so decrypt it now.

                try
                {
                    decryptedBookmarkEncryptionKey = Convert.FromBase64String
                    (
                        _encryptionMethods.Decrypt(Convert.FromBase64String(bookmarkDataSetInstance.EncryptionKey), decryptedEncryptionKey)
                    );
                }
                catch
                {
                    Logger.Error
                    (
                        string.Format
                        (
                            "Unable to decrypt or decode the already collected encryption key for data set instance {0} shared through workgroup party {1}.",
                            bookmarkDataSetInstance.DataSetInstanceId,
                            workgroupPartyId
                        )
                    );
                }
            }
            else if (bookmarkDataSetInstance.KeyStatusId == 102)
            {
                // The key is paused awaiting collection, so it is now time to collect it.

                WorkgroupModel workgroup = null;

                // Failures here are swallowed; the null check below logs them.
                try
                {
                    workgroup = await _apiClient.GetAsync<WorkgroupModel>
                    (
                        string.Format("api/Workgroup?accountId={0}&partyId={1}&workgroupId={2}", _identificationBundle.AccountId, _identificationBundle.PartyId, workgroupPartyId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                }

                // Status 102 needs the workgroup's own RSA private key, which is only available
                // from this workgroup record.
                if (workgroup != null)
                {
                    // Get the private RSA key of the workgroup. Decrypt it with the decrypted encryption key of the workgroup. Use the private RSA key of the workgroup to decrypt the encryption key of the bookmark/app data set instance.

                    string encryptionKeyDecryptedrRsaPrivateKeyToDecryptBookmarkEncryptionKey = null;

                    try
                    {
                        // Chain: the Base64 RsaPrivate is opened with the workgroup key, the
                        // Base64 result is decoded and read as UTF-8 RSA key text, and that text
                        // opens the bookmark's EncryptionKey. The result, as UTF-8 Base64 text,
                        // gives the key bytes.
                        var encryptedRsaPrivateKeyBytes = Convert.FromBase64String(workgroup.RsaPrivate);
                        var encryptionKeyDecryptedRsaPrivateKeyBase64 = _encryptionMethods.Decrypt(encryptedRsaPrivateKeyBytes, decryptedEncryptionKey);
                        var encryptionKeyDecryptedRsaPrivateKey = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(encryptionKeyDecryptedRsaPrivateKeyBase64));
                        var bookmarkEncryptionKeyDecryptedToBytes = _encryptionMethods.Decrypt(Convert.FromBase64String(bookmarkDataSetInstance.EncryptionKey), encryptionKeyDecryptedRsaPrivateKey);

                        // The intermediate Base64 text is kept because the finalise request below
                        // re-wraps that text rather than the raw bytes.
                        encryptionKeyDecryptedrRsaPrivateKeyToDecryptBookmarkEncryptionKey = System.Text.Encoding.UTF8.GetString(bookmarkEncryptionKeyDecryptedToBytes);
                        decryptedBookmarkEncryptionKey = Convert.FromBase64String(encryptionKeyDecryptedrRsaPrivateKeyToDecryptBookmarkEncryptionKey);
                    }
                    catch
                    {
                        Logger.Error
                        (
                            string.Format
                            (
                                "Unable to decrypt or decode the encryption key for workgroup party {0} awaiting RSA decryption.",
                                workgroupPartyId
                            )
                        );
                    }

                    // The share is finalised only when the key text was recovered. The same Base64
                    // text is wrapped with the workgroup key, which is the form the 103 branch
                    // above opens.
                    if (encryptionKeyDecryptedrRsaPrivateKeyToDecryptBookmarkEncryptionKey != null)
                    {
                        // Unlike DecryptEncryptionKeyAwaitingCollection, which sends the
                        // instance's PermissionValue, this request always sends 255 as the
                        // permissions.
                        var finaliseSharingPayload = new RequestMessageBaseParameters<DataSetInstanceSharingUpdateMetadata>
                        {
                            Payload = new DataSetInstanceSharingUpdateMetadata
                            {
                                DataSetInstanceRoleId = bookmarkDataSetInstance.DataSetRoleId,
                                FromDataSetInstanceRoleId = 0,
                                KeyValue = Convert.ToBase64String
                                (
                                    _encryptionMethods.Encrypt(encryptionKeyDecryptedrRsaPrivateKeyToDecryptBookmarkEncryptionKey, decryptedEncryptionKey)
                                ),
                                Permissions = 255
                            },
                            SessionIdentifier = _identificationBundle.SessionIdentifier,
                            SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                            UseHMAC = true
                        };

                        // A failed PUT is only logged; the bookmark is still added below with the
                        // key recovered this time.
                        try
                        {
                            await _apiClient2.PutAsync
                            <
                                RequestMessageBaseParameters<DataSetInstanceSharingUpdateMetadata>,
                                ApiBaseResponse
                            >
                            (
                                "api/v3/DataSharing/FinaliseShare"
                              , finaliseSharingPayload
                            ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                        }
                        catch
                        {
                            Logger.Error
                            (
                                string.Format
                                (
                                    "Unable to put the finalised share of workgroup party {0} with role {1}.",
                                    workgroupPartyId,
                                    bookmarkDataSetInstance.DataSetRoleId
                                )
                            );
                        }
                    }
                }
                else
                {
                    // Without the workgroup record no key is recovered, so this bookmark is
                    // skipped.
                    Logger.Error
                    (
                        string.Format
                        (
                            "Unable to get the workgroup party {0} in order to collect the encryption key awaiting RSA decryption.",
                            workgroupPartyId
                        )
                    );
                }
            }

            // Unpick and add the bookmark to the list.

            if (decryptedBookmarkEncryptionKey != null)
            {
                // Null means decoding failed; in that case nothing at all is recorded for the
                // bookmark.
                var bookmark = UnpickNormalBookmark(bookmarkDataSetInstance, decryptedBookmarkEncryptionKey);

                if (bookmark != null)
                {
                    // Update encryption keys.

                    lock(_encryptionKeys)
                    {
                        // Only keys of bookmarks owned by someone else are cached, and the first
                        // key stored for an instance is kept.
                        if ((bookmark.OwningPartyId != _identificationBundle.PartyId) &&
                            (!_encryptionKeys.ContainsKey(bookmark.DataSetInstanceId)))
                            _encryptionKeys.Add(bookmark.DataSetInstanceId, decryptedBookmarkEncryptionKey);
                    }

                    // Update bookmarks/apps.

                    lock(Items)
                    {
                        // Items are deduplicated by instance ID, so a bookmark reachable through
                        // several workgroups, or directly as well, appears once and keeps the
                        // fields of the copy added first.
                        if (!Items.Any(o => o.DataSetInstanceId == bookmark.DataSetInstanceId))
                            Items.Add(bookmark);
                    }

                    // Update roles.

                    lock(_partiesProvidingBookmark)
                    {
                        if (!_partiesProvidingBookmark.ContainsKey(bookmark.DataSetInstanceId))
                            _partiesProvidingBookmark.Add(bookmark.DataSetInstanceId, new HashSet<int>());

                        // Recording the workgroup as provider lets WorkgroupRemoved or
                        // WorkgroupBookmarkRemoved drop the item once no other provider remains.
                        _partiesProvidingBookmark[bookmark.DataSetInstanceId].Add(workgroupPartyId);
                    }

                    lock(_dataSetInstanceRoles)
                    {
                        // The role is built from the unpicked item and skipped when its role ID is
                        // already known. ToPartyId is the instance's PartyId, which is what
                        // SetPermissions matches against workgroup memberships.
                        if (!_dataSetInstanceRoles.Any(o => o.DataSetInstanceRoleId == bookmark.DataSetRoleId))
                        {
                            _dataSetInstanceRoles.Add
                            (
                                new DataSetInstanceRoleModel
                                {
                                    DataSetInstanceId = bookmark.DataSetInstanceId,
                                    DataSetInstanceRoleId = bookmark.DataSetRoleId,
                                    FromPartyId = bookmark.OwningPartyId,
                                    Permissions = bookmark.Permissions,
                                    ToPartyId = bookmark.PartyId
                                }
                            );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles one group-97 instance describing the user's membership of a workgroup. It
        /// recovers the instance key (103 through PersonKey, 102 through RSA collection) and uses
        /// it to open element 98, the workgroup key. That key is cached under the workgroup's party
        /// ID, and then every bookmark shared to the workgroup is fetched and opened. The
        /// membership role is recorded at the end even when a key step failed, so its permission
        /// cap still applies.
        /// </summary>
        private async Task FetchWorkgroupSharedDataSetInstances(DataSetInstanceModel dataSetInstance)
        {
            // The encryption key of the workgroup data set instance may be encrypted using 'encryption version 3' with the party's person key, which is in most cases the passphrase-derived key.

            byte[] decryptedEncryptionKey = null;

            // Any status other than 103 or 102 leaves the key null; only the membership role below
            // is then recorded.
            if (dataSetInstance.KeyStatusId == 103)
            {
                // The key has been collected, so decrypt it now.

                try
                {
                    // Same wrapping as the user's own bookmarks: Base64 ciphertext under PersonKey
                    // whose plaintext is Base64.
                    decryptedEncryptionKey = Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(dataSetInstance.EncryptionKey), PersonKey));
                }
                catch
                {
                    Logger.Error(string.Format("Unable to decrypt or decode the already collected encryption key for data set instance {0}.", dataSetInstance.DataSetInstanceId));
                }
            }
            else if (dataSetInstance.KeyStatusId == 102)
            {
                // The key is paused awaiting collection, so it is now time to collect it.

                decryptedEncryptionKey = await DecryptEncryptionKeyAwaitingCollection(dataSetInstance);
            }

            // From here the variable first holds the instance key and then, once replaced, the
            // workgroup key.
            if (decryptedEncryptionKey != null)
            {
                // Unpick the workgroup key data element instance. Decrypt it with the already decrypted encryption key in order to retrieve the decrypted encryption key of the workgroup.

                var workgroupKeyElement = dataSetInstance.DataSetInstanceElements.Find(x => x.DataElementId == 98);

                // A missing element 98 is logged and no bookmarks are fetched for this workgroup.
                if (workgroupKeyElement != null)
                {
                    try
                    {
                        // The workgroup key is stored the same way as bookmark keys: Base64
                        // ciphertext whose plaintext is Base64.
                        decryptedEncryptionKey = Convert.FromBase64String
                        (
                            _encryptionMethods.Decrypt(Convert.FromBase64String(workgroupKeyElement.Value), decryptedEncryptionKey)
                        );
                    }
                    catch
                    {
                        Logger.Error(string.Format("Unable to decrypt or decode the encryption key data element instance for data set instance {0}.", dataSetInstance.DataSetInstanceId));
                        // Reset to null so the instance key is not mistaken for the workgroup key
                        // in the check below.
                        decryptedEncryptionKey = null;
                    }

                    if (decryptedEncryptionKey != null)
                    {
                        // Associate the workgroup party with its decrypted encryption key.

                        lock(_workgroupEncryptionKeys)
                        {
                            // The first key stored for a workgroup wins; a later instance for the
                            // same workgroup does not replace it.
                            if (!_workgroupEncryptionKeys.ContainsKey(dataSetInstance.OwningPartyId))
                                _workgroupEncryptionKeys.Add(dataSetInstance.OwningPartyId, decryptedEncryptionKey);
                        }

                        // Obtain the data set instances shared to the party through the workgroup using the role of the user in the workgroup.

                        List<DataSetInstanceModel> workgroupDataSetInstances = null;

                        try
                        {
                            // Failures are swallowed here; a null result is logged below.
                            workgroupDataSetInstances = await _apiClient.GetAsync<List<DataSetInstanceModel>>
                            (
                                string.Format("api/WorkgroupDataSetInstances?accountId={0}&userPartyId={1}&workgroupPartyId={2}", _identificationBundle.AccountId, _identificationBundle.PartyId, dataSetInstance.OwningPartyId)
                            ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                        }
                        catch
                        {
                        }

                        if (workgroupDataSetInstances != null)
                        {
                            // Bookmarks are opened one at a time, each with the workgroup key and
                            // attributed to this workgroup's party.
                            foreach (var dataSetInstanceiter in workgroupDataSetInstances)
                                await DecryptWorkgroupSharedDataSetInstance(decryptedEncryptionKey, dataSetInstanceiter, dataSetInstance.OwningPartyId).ConfigureAwait(false);
                        }
                        else
                        {
                            Logger.Error(string.Format("Unable to get the data set instances for workgroup party {0}.", dataSetInstance.OwningPartyId));
                        }
                    }
                }
                else
                {
                    Logger.Error(string.Format("Unable to find the workgroup key data element instance for data set instance {0}.", dataSetInstance.DataSetInstanceId));
                }
            }

            // Store the workgroup data set instance to role map.

            lock(_workgroupDataSetInstanceRoles)
            {
                // Membership roles are unique by role ID. FromPartyId is the workgroup party,
                // which SetPermissions matches against a bookmark role's ToPartyId.
                if (!_workgroupDataSetInstanceRoles.Any(o => o.DataSetInstanceRoleId == dataSetInstance.DataSetRoleId))
                {
                    _workgroupDataSetInstanceRoles.Add
                    (
                        new DataSetInstanceRoleModel
                        {
                            DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                            DataSetInstanceRoleId = dataSetInstance.DataSetRoleId,
                            FromPartyId = dataSetInstance.OwningPartyId,
                            Permissions = dataSetInstance.PermissionValue,
                            ToPartyId = dataSetInstance.PartyId
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Handles status 102 for the user's own instances. It opens the instance key with the
        /// party's RSA private key and returns the key bytes. It also finalises the share by
        /// sending the same Base64 key text wrapped with PersonKey. It returns null if decryption
        /// or decoding fails; a failed PUT is only logged and the key is still returned.
        /// </summary>
        private async Task<byte[]> DecryptEncryptionKeyAwaitingCollection(DataSetInstanceModel dataSetInstance)
        {
            // The key is paused awaiting collection, so it is now time to collect it.

            // Decrypt the encrypted Base-64 string using the party's decrypted RSA private key.

            string encryptionKeyBase64 = null;
            // Stays null when decryption or decoding fails, which callers treat as a missing key.
            byte[] decryptedEncryptionKey = null;

            try
            {
                // The RSA overload returns bytes, which are read as UTF-8 Base64 text.
                var b = _encryptionMethods.Decrypt(Convert.FromBase64String(dataSetInstance.EncryptionKey), _rsaPrivateKey);
                encryptionKeyBase64 = System.Text.Encoding.UTF8.GetString(b);
                decryptedEncryptionKey = Convert.FromBase64String(encryptionKeyBase64);
            }
            catch
            {
                Logger.Error(string.Format("Unable to decrypt or decode the encryption key for data set instance {0} awaiting RSA decryption.", dataSetInstance.DataSetInstanceId));
            }

            // The test is on the Base64 text, not the bytes. If the text was recovered but did not
            // decode, the share is still finalised while null is returned.
            if (encryptionKeyBase64 != null)
            {
                // Finalise the encryption key share.

                var finaliseSharingPayload = new RequestMessageBaseParameters<DataSetInstanceSharingUpdateMetadata>
                {
                    Payload = new DataSetInstanceSharingUpdateMetadata
                    {
                        DataSetInstanceRoleId = dataSetInstance.DataSetRoleId,
                        FromDataSetInstanceRoleId = 0,
                        KeyValue = Convert.ToBase64String(_encryptionMethods.Encrypt(encryptionKeyBase64, PersonKey)),
                        Permissions = dataSetInstance.PermissionValue
                    },
                    SessionIdentifier = _identificationBundle.SessionIdentifier,
                    SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                    UseHMAC = true
                };

                // KeyValue in the payload above is the Base64 text encrypted with PersonKey and
                // Base64 encoded, the form the 103 branches open with PersonKey.
                try
                {
                    await _apiClient2.PutAsync
                    <
                        RequestMessageBaseParameters<DataSetInstanceSharingUpdateMetadata>,
                        ApiBaseResponse
                    >
                    (
                        "api/v3/DataSharing/FinaliseShare"
                      , finaliseSharingPayload
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Error
                    (
                        string.Format
                        (
                            "Unable to put the finalised share of data set instance {0} with role {1}.",
                            dataSetInstance.DataSetInstanceId,
                            dataSetInstance.DataSetRoleId
                        )
                    );
                }
            }

            // The caller's result does not depend on whether the finalise PUT succeeded.
            return decryptedEncryptionKey;
        }

        /// <summary>
        /// Handles group-99 bookmark instances that reach the user directly, recording the owner as
        /// the provider. Any key status other than 102 or 103 leaves the key null, and the instance
        /// is skipped without a log entry.
        /// </summary>
        private async Task DecryptDataSetInstance(DataSetInstanceModel dataSetInstance)
        {
            byte[] decryptedEncryptionKey = null;

            if (dataSetInstance.KeyStatusId == 103)
            {
                // The key has been collected, so decrypt it now.

                try
                {
                    // Status 103 keys are stored under PersonKey as Base64 ciphertext whose
                    // plaintext is Base64.
                    decryptedEncryptionKey = Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(dataSetInstance.EncryptionKey), PersonKey));
                }
                catch
                {
                    Logger.Error(string.Format("Unable to decrypt or decode the already collected encryption key for data set instance {0}.", dataSetInstance.DataSetInstanceId));
                }
            }
            else if (dataSetInstance.KeyStatusId == 102)
            {
                // The key is paused awaiting collection, so it is now time to collect it.

                decryptedEncryptionKey = await DecryptEncryptionKeyAwaitingCollection(dataSetInstance);
            }

            if (decryptedEncryptionKey != null)
            {
                // Null means an element failed to decode; the bookmark is then dropped and none of
                // the maps are touched.
                var bookmark = UnpickNormalBookmark(dataSetInstance, decryptedEncryptionKey);

                if (bookmark != null)
                {
                    // Update encryption keys.

                    lock(_encryptionKeys)
                    {
                        // Own bookmarks are not cached; Replace re-derives their key from
                        // PersonKey.
                        if ((dataSetInstance.OwningPartyId != _identificationBundle.PartyId) &&
                            (!_encryptionKeys.ContainsKey(dataSetInstance.DataSetInstanceId)))
                            _encryptionKeys.Add(dataSetInstance.DataSetInstanceId, decryptedEncryptionKey);
                    }

                    // Update bookmarks/apps.

                    lock(Items)
                    {
                        // Duplicate check by instance ID, so an item already added through a
                        // workgroup keeps its existing fields.
                        if (!Items.Any(o => o.DataSetInstanceId == bookmark.DataSetInstanceId))
                            Items.Add(bookmark);
                    }

                    // Update roles.

                    lock(_partiesProvidingBookmark)
                    {
                        if (!_partiesProvidingBookmark.ContainsKey(bookmark.DataSetInstanceId))
                            _partiesProvidingBookmark.Add(bookmark.DataSetInstanceId, new HashSet<int>());

                        // The owner, not a workgroup, is the provider here, so
                        // BookmarkShareRemoved for that owner can drop the item.
                        _partiesProvidingBookmark[bookmark.DataSetInstanceId].Add(bookmark.OwningPartyId);
                    }

                    lock(_dataSetInstanceRoles)
                    {
                        // Skipped when the role ID is already known, so re-processing the same
                        // instance adds no duplicate role.
                        if (!_dataSetInstanceRoles.Any(o => o.DataSetInstanceRoleId == dataSetInstance.DataSetRoleId))
                        {
                            _dataSetInstanceRoles.Add
                            (
                                new DataSetInstanceRoleModel
                                {
                                    DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                                    DataSetInstanceRoleId = dataSetInstance.DataSetRoleId,
                                    FromPartyId = dataSetInstance.OwningPartyId,
                                    Permissions = dataSetInstance.PermissionValue,
                                    ToPartyId = dataSetInstance.PartyId
                                }
                            );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps plain-text elements by ID: 95 title, 96 URL, 94 username, 93 password; other IDs
        /// are ignored. Username and password default to empty text, and title and URL to null when
        /// their element is absent. DataSetRoleId and Permissions keep T's defaults, and because
        /// SetPermissions skips IsSaml items they stay that way.
        /// </summary>
        private T UnpickSamlBookmark(DataSetInstanceModel dataSetInstance)
        {
            string url = null;
            string title = null;
            var username = string.Empty;
            var password = string.Empty;

            try
            {
                // A null element list throws here and is turned into a null result by the catch
                // below.
                foreach (var element in dataSetInstance.DataSetInstanceElements)
                {
                    switch (element.DataElementId)
                    {
                        case 95:
                            title = element.Value;
                            break;
                        case 96:
                            url = element.Value;
                            break;
                        case 94:
                            username = element.Value;
                            break;
                        case 93:
                            password = element.Value;
                            break;
                    }
                }

                // Nothing is decrypted, so the only likely failures are a null element list or an
                // exception from T's constructor or setters.
                var item = new T
                {
                    DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                    IsSaml = true,
                    OwningPartyId = dataSetInstance.OwningPartyId,
                    OwningPartyUsername = dataSetInstance.OwningPartyUsername,
                    PartyId = dataSetInstance.PartyId,
                    Password = password,
                    Title = title,
                    URL = url,
                    Username = username
                };

                return item;
            }
            catch
            {
                Logger.Error(string.Format("Unable to unpick a SAML bookmark/app from data set instance {0}.", dataSetInstance.DataSetInstanceId));
                return null;
            }
        }

        /// <summary>
        /// Builds a credential item from a normal instance. Elements 100, 101, 105, 124 and 130 are
        /// read as plain text, and 102, 103, 122, 123 and 129 are decrypted when non-null. Any
        /// exception rejects the whole item, logs an error and returns null.
        /// </summary>
        private T UnpickNormalBookmark(DataSetInstanceModel dataSetInstance, byte[] decryptionKey)
        {
            string url = null;
            string title = null;
            string username = null;
            string password = null;
            string notes = null;
            string tags = null;
            string lastModified = null;
            string extraEncrypted1 = null;
            string extraEncrypted2 = null;
            int? scriptVersion = null;
            bool? credentialsRequired = null;
            string previousPassword = null;
            string script = null;

            try
            {
                // When an element ID appears more than once, the value read last overwrites the
                // earlier ones.
                foreach (var element in dataSetInstance.DataSetInstanceElements)
                {
                    switch (element.DataElementId)
                    {
                        case 100:
                            title = element.Value;
                            break;
                        case 101:
                            url = element.Value;
                            break;
                        case 102:
                            // Each decrypted value is Base64 ciphertext under the instance key;
                            // Decrypt with a byte key returns the plaintext string directly.
                            if (element.Value != null)
                                username = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 103:
                            if (element.Value != null)
                                password = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 104:
                            // Notes are decrypted without a null check, so element 104 must carry
                            // a value. UpdateDataSetInstance always writes at least an empty
                            // string for it.
                            notes = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 105:
                            tags = element.Value;
                            break;
                        case 122:
                            if (element.Value != null)
                                extraEncrypted1 = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 123:
                            if (element.Value != null)
                                extraEncrypted2 = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 129:
                            if (element.Value != null)
                                previousPassword = _encryptionMethods.Decrypt(Convert.FromBase64String(element.Value), decryptionKey);
                            break;
                        case 130:
                            lastModified = element.Value;
                            break;
                        case 124:
                            script = element.Value;
                            break;
                        // A value that does not parse leaves ScriptVersion null; for example "3"
                        // gives 3 and "" gives null.
                        case 125:
                            int scriptVersionTemp;
                            if (int.TryParse(element.Value, out scriptVersionTemp))
                                scriptVersion = scriptVersionTemp;
                            break;
                        // Any non-zero number gives true: "1" gives true, "0" gives false, and a
                        // non-numeric value gives null.
                        case 126:
                            int credentialsRequiredTemp;
                            if (int.TryParse(element.Value, out credentialsRequiredTemp))
                                credentialsRequired = credentialsRequiredTemp != 0;
                            break;
                        // 127 and 128 are recognised but ignored, the same as IDs not listed.
                        case 127:
                            break;
                        case 128:
                            break;
                    }
                }

                // OwnedByUser compares the owner with the bundle's party. Permissions starts as
                // the instance's PermissionValue until SetPermissions replaces it.
                var item = new T
                {
                    CredentialsRequired = credentialsRequired,
                    DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                    DataSetRoleId = dataSetInstance.DataSetRoleId,
                    ExtraEncrypted1 = extraEncrypted1,
                    ExtraEncrypted2 = extraEncrypted2,
                    IsSaml = false,
                    Notes = notes,
                    OwnedByUser = dataSetInstance.OwningPartyId == _identificationBundle.PartyId,
                    OwningPartyId = dataSetInstance.OwningPartyId,
                    OwningPartyUsername = dataSetInstance.OwningPartyUsername,
                    PartyId = dataSetInstance.PartyId,
                    Password = password,
                    PasswordLastChanged = lastModified,
                    Permissions = dataSetInstance.PermissionValue,
                    PreviousPassword = previousPassword,
                    Script = script,
                    ScriptVersion = scriptVersion,
                    Tags = tags,
                    Title = title,
                    URL = url,
                    Username = username
                };

                return item;
            }
            catch
            {
                Logger.Error(string.Format("Unable to unpick a credentials-based bookmark/app from data set instance {0}.", dataSetInstance.DataSetInstanceId));
                return null;
            }
        }

        /// <summary>
        /// Builds an unsaved instance from the template whose DataSetId equals type. It returns
        /// null when the account has no such template, which includes the case where the template
        /// fetch failed. Each template element gets one empty element instance with ID 0, and the
        /// caller fills in the values.
        /// </summary>
        private DataSetInstanceModel SpawnDataSetInstance(int type, string encryptionKey)
        {
            // _dataSetModels is assigned during Initialise, and Add only calls this once Ready is
            // true.
            var dataSetModel = _dataSetModels.FirstOrDefault(x => (x.DataSetId == type));

            if (dataSetModel == null)
                return null;

            // The new instance is owned by the current party, not shared, and starts with
            // permission value 255.
            var dataSetInstance = new DataSetInstanceModel
            {
                AccountId = _identificationBundle.AccountId,
                BackgroundColour = "#ffffff",
                DataSetId = type,
                DataSetInstanceStatusId = 100,
                DataSetName = dataSetModel.DataSetName,
                EncryptionKey = encryptionKey,
                IsOwned = true,
                IsShared = false,
                OwningPartyId = _identificationBundle.PartyId,
                OwningPartyUsername = _identificationBundle.PartyUsername,
                PartyId = _identificationBundle.PartyId,
                PermissionValue = 255
            };

            // Elements are added in the template's DisplayOrder; later code finds them by
            // DataElementId, not by position.
            foreach (var dataElement in dataSetModel.DataElements.OrderBy(x => x.DisplayOrder))
            {
                dataSetInstance.DataSetInstanceElements.Add
                (
                    new DataElementInstanceModel
                    {
                        DataElementId = dataElement.DataElementId,
                        DataElementInstanceId = 0,
                        Name = dataElement.Name
                    }
                );
            }

            return dataSetInstance;
        }

        /// <summary>
        /// Writes one value into the element with the given ID. For an encrypted element, a null
        /// value is skipped and the old value kept; otherwise the value is encrypted with the
        /// element key and stored as Base64. For a plain element, the value is stored as it is, so
        /// null clears it. An unknown ID does nothing.
        /// </summary>
        private void EnsureDataElementInstanceIsCurrent
            (
                DataSetInstanceModel dataSetInstance
              , int dataElementId
              , string value
              , bool encrypted
              , byte[] elementEncryptionKey
            )
        {
            // Returning before the lookup leaves an encrypted element untouched rather than
            // clearing it.
            if (encrypted && (value == null))
                return;

            var dataElement = dataSetInstance.DataSetInstanceElements.Find(x => x.DataElementId == dataElementId);

            if (dataElement != null)
            {
                if (encrypted)
                {
                    try
                    {
                        // An encryption failure is logged and the element keeps its previous
                        // value, so a save can go ahead with a stale field.
                        dataElement.Value = Convert.ToBase64String(_encryptionMethods.Encrypt(value, elementEncryptionKey));
                    }
                    catch
                    {
                        Logger.Error
                        (
                            string.Format
                            (
                                "Unable to encrypt or encode data element instance {0} of data set instance {1}.",
                                dataElementId,
                                dataSetInstance.DataSetInstanceId
                            )
                        );
                    }
                }
                else
                {
                    dataElement.Value = value;
                }
            }
        }

        /// <summary>
        /// Copies every field of the bookmark into the instance's elements, encrypting those the
        /// template marks IsEncrypted. An unknown DataSetId is logged and nothing is written. The
        /// template must define each of the fourteen IDs below exactly once. A missing ID throws
        /// from the indexer and a duplicate ID throws from ToDictionary, and neither Add nor
        /// Replace catches these exceptions.
        /// </summary>
        private void UpdateDataSetInstance(DataSetInstanceModel dataSetInstance, T bookmark, byte[] elementEncryptionKey)
        {
            var dataSetModel = _dataSetModels.FirstOrDefault(x => (x.DataSetId == dataSetInstance.DataSetId));

            if (dataSetModel == null)
            {
                Logger.Info(string.Format("Unable to update data set instance {0} due to unknown data set ID {1}.", dataSetInstance.DataSetInstanceId, dataSetInstance.DataSetId));
                return;
            }

            // For each element ID, whether the template marks that element as encrypted.
            var isEncrypted = dataSetModel.DataElements.ToDictionary(x => x.DataElementId, x => x.IsEncrypted);

            EnsureDataElementInstanceIsCurrent(dataSetInstance, 100, bookmark.Title, isEncrypted[100], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 101, bookmark.URL, isEncrypted[101], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 102, bookmark.Username, isEncrypted[102], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 103, bookmark.Password, isEncrypted[103], elementEncryptionKey);
            // Null notes, ExtraEncrypted1 and ExtraEncrypted2 are replaced with empty strings, so
            // an encrypted element always receives a value instead of being skipped. This keeps
            // the unconditional notes decryption in UnpickNormalBookmark working.
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 104, bookmark.Notes != null ? bookmark.Notes : string.Empty, isEncrypted[104], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 105, bookmark.Tags, isEncrypted[105], elementEncryptionKey);
            // PasswordStrength is written as its ToString text, but UnpickNormalBookmark does not
            // read element 106, so loading an item does not set it.
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 106, bookmark.PasswordStrength.ToString(), isEncrypted[106], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 122, bookmark.ExtraEncrypted1 != null ? bookmark.ExtraEncrypted1 : string.Empty, isEncrypted[122], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 123, bookmark.ExtraEncrypted2 != null ? bookmark.ExtraEncrypted2 : string.Empty, isEncrypted[123], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 124, bookmark.Script, isEncrypted[124], elementEncryptionKey);
            // Serialised to match the parsing in UnpickNormalBookmark: a ScriptVersion of 3
            // becomes "3", and null stays null.
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 125, bookmark.ScriptVersion.HasValue ? bookmark.ScriptVersion.Value.ToString() : null, isEncrypted[125], elementEncryptionKey);
            // true becomes "1", false becomes "0", and null stays null; parsing back treats any
            // non-zero number as true.
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 126, bookmark.CredentialsRequired.HasValue ? (bookmark.CredentialsRequired.Value ? "1" : "0") : null, isEncrypted[126], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 129, bookmark.PreviousPassword, isEncrypted[129], elementEncryptionKey);
            EnsureDataElementInstanceIsCurrent(dataSetInstance, 130, bookmark.PasswordLastChanged, isEncrypted[130], elementEncryptionKey);
        }

        /// <summary>
        /// Requires Ready, otherwise returns false. Creates a random key, stores it wrapped with
        /// PersonKey on a new instance, encrypts the fields with the raw key and posts the
        /// instance. On success the item takes the server's IDs and joins the list. A second step
        /// wraps the key with the organisation's RSA public key and shares the instance with the
        /// organisation. That step only logs failures and does not change the result, which
        /// reflects the post alone.
        /// </summary>
        public async Task<bool> Add(T item)
        {
            var result = false;

            // While not Ready, nothing is sent and false is returned.
            if (Ready)
            {
                // Spawn a new data set instance model.

                var encryptionKey = _encryptionMethods.CreateAndFillByteArray(3 * 128 / 8); // AES key, including the vector.
                // The raw key is 3 * 128 / 8 = 48 bytes. Its Base64 text is wrapped with
                // PersonKey, which is the form the 103 branches later open.
                var encryptedEncryptionKey = _encryptionMethods.Encrypt(Convert.ToBase64String(encryptionKey), PersonKey);
                // 99 is the data set type that Initialise reads bookmarks from.
                var dataSetInstance = SpawnDataSetInstance(99, Convert.ToBase64String(encryptedEncryptionKey));

                if (dataSetInstance == null)
                    return result;

                // Element values are encrypted with the raw 48-byte key, not with PersonKey.
                UpdateDataSetInstance(dataSetInstance, item, encryptionKey);

                // Save bookmark/app to data set instance on the service.

                try
                {
                    // The returned instance replaces the local one, so the IDs used below come
                    // from the service.
                    dataSetInstance = await _apiClient.PostAsync<DataSetInstanceModel, DataSetInstanceModel>
                    (
                        "/api/DataSetInstance"
                      , dataSetInstance
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Error(string.Format("Unable to post a new data set instance with title {0} for URL {1}.", item.Title, item.URL));
                    dataSetInstance = null;
                }

                if (dataSetInstance != null)
                {
                    // The item itself is stored in the list, after its IDs are overwritten with
                    // the server's values.
                    item.DataSetInstanceId = dataSetInstance.DataSetInstanceId;
                    item.DataSetRoleId = dataSetInstance.DataSetRoleId;
                    item.OwningPartyId = dataSetInstance.OwningPartyId;
                    item.OwningPartyUsername = dataSetInstance.OwningPartyUsername;
                    item.PartyId = dataSetInstance.PartyId;
                    item.Permissions = dataSetInstance.PermissionValue;
                    // No key is cached because the user owns this bookmark. SetPermissions is not
                    // run either, so Permissions stays at the instance's PermissionValue until the
                    // next recompute.
                    Items.Add(item);

                    lock(_partiesProvidingBookmark)
                    {
                        if (!_partiesProvidingBookmark.ContainsKey(item.DataSetInstanceId))
                            _partiesProvidingBookmark.Add(item.DataSetInstanceId, new HashSet<int>());

                        // The user's own party is the provider, so BookmarkShareRemoved for that
                        // party would drop the item.
                        _partiesProvidingBookmark[item.DataSetInstanceId].Add(item.OwningPartyId);
                    }

                    lock(_dataSetInstanceRoles)
                    {
                        // The new role lets later recomputes give this item the instance's
                        // permissions.
                        if (!_dataSetInstanceRoles.Any(o => o.DataSetInstanceRoleId == item.DataSetRoleId))
                        {
                            _dataSetInstanceRoles.Add
                            (
                                new DataSetInstanceRoleModel
                                {
                                    DataSetInstanceId = item.DataSetInstanceId,
                                    DataSetInstanceRoleId = item.DataSetRoleId,
                                    FromPartyId = item.OwningPartyId,
                                    Permissions = item.Permissions,
                                    ToPartyId = item.PartyId
                                }
                            );
                        }
                    }

                    Logger.Debug(string.Format("Bookmark/app {0} added.", item.DataSetInstanceId));

                    result = true;
                }

                // Share bookmark/app with organisation.

                if (dataSetInstance != null)
                {
                    // Skipped entirely when the post failed, since there is no instance ID to
                    // share.
                    string encryptedAndEncodedEncryptionKey = null;

                    try
                    {
                        // The RSA input is the UTF-8 bytes of the Base64 key text, which matches
                        // how the 102 collection reads it back: UTF-8 first, then Base64.
                        var toBeEncryptedBytes = System.Text.Encoding.UTF8.GetBytes(Convert.ToBase64String(encryptionKey));
                        encryptedAndEncodedEncryptionKey = Convert.ToBase64String(_encryptionMethods.Encrypt(toBeEncryptedBytes, _identificationBundle.OrganisationRsaPublicKey));
                    }
                    catch
                    {
                        Logger.Error
                        (
                            string.Format
                            (
                                "Unable to encrypt or encode the encryption key of data set instance {0} using the organisation RSA public key.",
                                dataSetInstance.DataSetInstanceId
                            )
                        );
                    }

                    // Without a wrapped key no share request is sent; the error is already logged
                    // above.
                    if (encryptedAndEncodedEncryptionKey != null)
                    {
                        var shareDataSetInstancePayload = new RequestMessageBaseParameters<DataInstanceSharingModel>
                        {
                            Payload = new DataInstanceSharingModel(),
                            SessionIdentifier = _identificationBundle.SessionIdentifier,
                            SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                            UseHMAC = true
                        };

                        // A single sharing entry goes from the user's party to the organisation
                        // party, with role type 101 and permissions 255.
                        shareDataSetInstancePayload.Payload.DataInstancesToBeShared.Add
                        (
                            new DataSetInstanceSharingCreateMetadata
                            {
                                DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                                DataSetInstanceRoleTypeId = 101,
                                KeyValue = encryptedAndEncodedEncryptionKey,
                                Permissions = 255,
                                RecipientPartyId = _identificationBundle.OrganisationPartyId,
                                SharingPartyId = _identificationBundle.PartyId
                            }
                        );

                        // A failed share is only logged; result remains true because the bookmark
                        // itself was saved.
                        try
                        {
                            await _apiClient2.PostAsync
                            <
                                RequestMessageBaseParameters<DataInstanceSharingModel>,
                                ApiBaseResponse
                            >
                            (
                                "/api/v3/DataSharing/ShareDataSetInstance"
                              , shareDataSetInstancePayload
                            ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                        }
                        catch
                        {
                            Logger.Error
                            (
                                string.Format
                                (
                                    "Unable to post for sharing data set instance {0} with the organisation.",
                                    dataSetInstance.DataSetInstanceId
                                )
                            );
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The index must be valid even when Ready is false, because the item is read before that
        /// check. The method fetches the instance again. If nothing comes back, the item is removed
        /// locally as if already deleted, without contacting the service. If the service's
        /// PermissionValue has the ManageDataSetInstance bit, local removal comes first and then
        /// the DELETE; otherwise nothing changes and false is returned.
        /// </summary>
        public async Task<bool> Remove(int index)
        {
            var result = false;
            // An out-of-range index throws ArgumentOutOfRangeException here.
            var item = this[index];

            if (Ready)
            {
                // Establish whether or not a data set instance exists.

                DataSetInstanceModel dataSetInstance = null;

                try
                {
                    // The fetch uses the item's own PartyId, which for a bookmark shared through a
                    // workgroup is the party it was fetched through.
                    dataSetInstance = await _apiClient.GetAsync<DataSetInstanceModel>
                    (
                        string.Format("api/DataSetInstance?dataSetInstanceId={0}&partyId={1}", item.DataSetInstanceId, item.PartyId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Error(string.Format("Unable to get data set instance {0}.", item.DataSetInstanceId));
                }

                // A failed fetch and a missing instance are treated alike, so a network error can
                // also remove the item locally.
                if (dataSetInstance == null)
                {
                    // Treat as if already deleted.

                    Items.RemoveAt(index);
                    // Workgroup membership roles are not tied to a bookmark, so they are left
                    // untouched.
                    _partiesProvidingBookmark.Remove(item.DataSetInstanceId);
                    _encryptionKeys.Remove(item.DataSetInstanceId);
                    _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == item.DataSetInstanceId);
                    Logger.Debug(string.Format("Unobtained bookmark/app data set instance {0} removed.", item.DataSetInstanceId));
                    result = true;
                }
                else if ((dataSetInstance.PermissionValue & (int)DataSetInstanceRolePermissions.ManageDataSetInstance) != 0)
                {
                    // Remove the bookmark/app from the bookmarks list.

                    Items.RemoveAt(index);
                    // The item is already gone from Items by this point, so it disappears from the
                    // list even if the DELETE below fails.
                    _partiesProvidingBookmark.Remove(item.DataSetInstanceId);
                    _encryptionKeys.Remove(item.DataSetInstanceId);
                    _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == item.DataSetInstanceId);

                    // Mark bookmark/app as deleted on the service.

                    var apiRequestMessage = new RequestMessageBaseParameters<int>
                    {
                        Payload = item.DataSetInstanceId,
                        SessionIdentifier = _identificationBundle.SessionIdentifier,
                        SystemUserIdentifier = _identificationBundle.SystemUserIdentifier,
                        UseHMAC = true
                    };

                    // A failed or timed-out DELETE is logged, and true is still returned.
                    try
                    {
                        await _apiClient2.DeleteAsync
                        <
                            RequestMessageBaseParameters<int>,
                            ApiBaseResponse
                        >
                        (
                            "api/v3/DataSetInstance/DeleteDataSetInstanceV3"
                          , apiRequestMessage
                        ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                    }
                    catch
                    {
                        Logger.Error(string.Format("Unable to delete data set instance {0}.", item.DataSetInstanceId));
                    }

                    Logger.Debug(string.Format("Bookmark/app data set instance {0} removed.", item.DataSetInstanceId));

                    result = true;
                }
                else
                {
                    // Without the permission bit nothing is removed and false is returned.
                    Logger.Debug(string.Format("No permission to remove bookmark/app data set instance {0}.", item.DataSetInstanceId));
                }
            }

            return result;
        }

        /// <summary>
        /// Requires a valid index and Ready. Fetches the instance for the current item, requires
        /// the UpdateDataSetInstance bit, and obtains the instance key from the cache or by
        /// decrypting with PersonKey. It writes the new item's fields into the fetched instance,
        /// PUTs it and, on success, stores the new item at the same index. The new item is stored
        /// exactly as passed: its IDs and role fields are not copied from the old item, and its
        /// permissions are not recomputed.
        /// </summary>
        public async Task<bool> Replace(int index, T item)
        {
            var result = false;
            // Read before the Ready check, so an invalid index throws even when the list is not
            // ready.
            var currentItem = Items[index];

            if (Ready)
            {
                // Get the data set instance(s).

                DataSetInstanceModel dataSetInstance = null;

                try
                {
                    dataSetInstance = await _apiClient.GetAsync<DataSetInstanceModel>
                    (
                        string.Format("api/DataSetInstance?dataSetInstanceId={0}&partyId={1}", currentItem.DataSetInstanceId, currentItem.PartyId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Error(string.Format("Unable to get data set instance {0}.", currentItem.DataSetInstanceId));
                }

                if (dataSetInstance != null)
                {
                    // The permission is taken from the freshly fetched instance, not from the
                    // cached item's Permissions.
                    if ((dataSetInstance.PermissionValue & (int)DataSetInstanceRolePermissions.UpdateDataSetInstance) != 0)
                    {
                        byte[] decryptedEncryptionKey = null;

                        // Bookmarks owned by other parties use the key cached when they were
                        // opened; owned ones, or those missing from the cache, fall back to
                        // decrypting with PersonKey.
                        if (!_encryptionKeys.TryGetValue(dataSetInstance.DataSetInstanceId, out decryptedEncryptionKey))
                        {
                            try
                            {
                                decryptedEncryptionKey = Convert.FromBase64String
                                (
                                    _encryptionMethods.Decrypt(Convert.FromBase64String(dataSetInstance.EncryptionKey), PersonKey)
                                );
                            }
                            catch
                            {
                                Logger.Error(string.Format("Unable to decrypt or decode the encryption key for data set instance {0}.", currentItem.DataSetInstanceId));
                            }
                        }

                        // Both checks test the same thing. Without a key, nothing is written or
                        // sent and false is returned.
                        if (decryptedEncryptionKey != null)
                            UpdateDataSetInstance(dataSetInstance, item, decryptedEncryptionKey);

                        if (decryptedEncryptionKey != null)
                        {
                            try
                            {
                                dataSetInstance = await _apiClient.PutAsync<DataSetInstanceModel, DataSetInstanceModel>
                                (
                                    "api/DataSetInstance"
                                  , dataSetInstance
                                ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                            }
                            catch
                            {
                                // A failed or timed-out PUT becomes null and is logged below.
                                dataSetInstance = null;
                            }

                            // Only a PUT that returns an instance replaces the list entry, which
                            // raises a Replace notification.
                            if (dataSetInstance != null)
                            {
                                // Update bookmark/app in the bookmarks list.

                                Items[index] = item;

                                Logger.Debug(string.Format("Bookmark/app data set instance {0} updated.", currentItem.DataSetInstanceId));

                                result = true;
                            }
                            else
                            {
                                Logger.Error(string.Format("Unable to put data set instance {0}.", currentItem.DataSetInstanceId));
                            }
                        }
                    }
                    else
                    {
                        Logger.Debug(string.Format("No permission to update bookmark/app data set instance {0}.", currentItem.DataSetInstanceId));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resets Ready and empties every cache, role list and item. PersonKey, the RSA key, the
        /// bundle and the templates are left as they were. Items.Clear raises a single Reset
        /// notification.
        /// </summary>
        public void Clear()
        {
            // Ready is cleared first, so Add, Remove and Replace return false from this point on.
            Ready = false;
            _encryptionKeys.Clear();
            _workgroupEncryptionKeys.Clear();
            _partiesProvidingBookmark.Clear();
            _dataSetInstanceRoles.Clear();
            _workgroupDataSetInstanceRoles.Clear();
            Items.Clear();
            Logger.Debug("Cleared.");
        }

        /// <summary>
        /// Does nothing when Ready is false or the ID is 0. Fetches the instance as the user's
        /// party. Type 99 is opened as a bookmark and only that item is recomputed. Type 97 is a
        /// new workgroup membership, which may add many items and a new cap, so every item is
        /// recomputed. Other types are ignored.
        /// </summary>
        private async Task BookmarkOrWorkgroupAdded(int bookmarkId)
        {
            if (Ready && (bookmarkId != 0))
            {
                // Get the data set instance.

                DataSetInstanceModel dataSetInstance = null;

                try
                {
                    dataSetInstance = await _apiClient.GetAsync<DataSetInstanceModel>
                    (
                        string.Format("api/DataSetInstance?dataSetInstanceId={0}&partyId={1}", bookmarkId, _identificationBundle.PartyId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Error(string.Format("Unable to get data set instance {0}.", bookmarkId));
                }

                if (dataSetInstance == null)
                    return;

                // These are the same type numbers Initialise uses: 99 for bookmark instances and
                // 97 for workgroup memberships.
                if (dataSetInstance.DataSetId == 99)
                {
                    await DecryptDataSetInstance(dataSetInstance).ConfigureAwait(false);
                    // If the bookmark was already present, the dedupe kept the existing item, but
                    // it is still recomputed with any new role.
                    SetPermissions(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));

                    if (dataSetInstance.OwningPartyId == _identificationBundle.PartyId)
                        Logger.Debug(string.Format("Bookmark/app data set instance {0} added.", dataSetInstance.DataSetInstanceId));
                    else
                        Logger.Debug(string.Format("Bookmark/app data set instance {0} shared by party {1} added.", dataSetInstance.DataSetInstanceId, dataSetInstance.OwningPartyId));
                }
                else if (dataSetInstance.DataSetId == 97)
                {
                    // This runs the same per-workgroup path as Initialise, including any
                    // status-102 collection and finalise request.
                    await FetchWorkgroupSharedDataSetInstances(dataSetInstance).ConfigureAwait(false);
                    SetPermissions();
                    Logger.Debug(string.Format("Workgroup data set instance {0} shared through party {1} added.", dataSetInstance.DataSetInstanceId, dataSetInstance.OwningPartyId));
                }
            }
        }

        /// <summary>
        /// Does nothing when Ready is false or the ID is 0. The instance is fetched with the
        /// workgroup as party and opened with that workgroup's cached key. Without a cached key it
        /// is logged at info and nothing is added.
        /// </summary>
        private async Task WorkgroupBookmarkAdded(int bookmarkId, int workgroupId)
        {
            if (Ready && (bookmarkId != 0))
            {
                // Get the data set instance.

                DataSetInstanceModel dataSetInstance = null;

                try
                {
                    dataSetInstance = await _apiClient.GetAsync<DataSetInstanceModel>
                    (
                        string.Format("api/DataSetInstance?dataSetInstanceId={0}&partyId={1}", bookmarkId, workgroupId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Info(string.Format("Unable to get data set instance {0} shared through workgroup party {1}.", bookmarkId, workgroupId));
                }

                if (dataSetInstance != null)
                {
                    // Decrypt the data set instance.

                    byte[] decryptedEncryptionKey;

                    // The key exists only if this workgroup's membership instance was processed
                    // earlier, during Initialise or BookmarkOrWorkgroupAdded.
                    if (_workgroupEncryptionKeys.TryGetValue(workgroupId, out decryptedEncryptionKey))
                    {
                        await DecryptWorkgroupSharedDataSetInstance(decryptedEncryptionKey, dataSetInstance, workgroupId).ConfigureAwait(false);
                        SetPermissions(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                        Logger.Debug(string.Format("Bookmark/app data set instance {0} shared through workgroup party {1} added.", bookmarkId, workgroupId));
                    }
                    else
                    {
                        Logger.Info(string.Format("Unable to add bookmark/app data set instance {0} shared through unknown workgroup party {1}.", bookmarkId, workgroupId));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the roles on this bookmark granted to the workgroup and removes the workgroup
        /// from the bookmark's providers. If no provider is left, the item and all its state go;
        /// otherwise the item is recomputed. For example, providers {12, 40} with workgroup 40
        /// removed leave {12}, so the item stays without 40's grant. Does not check Ready.
        /// </summary>
        private void WorkgroupBookmarkRemoved(int bookmarkId, int workgroupId)
        {
            if (bookmarkId == 0)
                return;

            // Roles are pruned even when the bookmark has no provider entry, in which case nothing
            // is logged.
            _dataSetInstanceRoles.RemoveAll(o => (o.DataSetInstanceId == bookmarkId) && (o.ToPartyId == workgroupId));
            HashSet<int> set;

            if (_partiesProvidingBookmark.TryGetValue(bookmarkId, out set))
            {
                set.Remove(workgroupId);

                // When the last provider is gone, the bookmark is no longer reachable and
                // everything about it is dropped.
                if (set.Count == 0)
                {
                    // No parties provide access to this bookmark/app now.

                    Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                    // If no item matched, FirstOrDefault gave null and the Remove just above did
                    // nothing; the maps are still cleaned.
                    _partiesProvidingBookmark.Remove(bookmarkId);
                    _encryptionKeys.Remove(bookmarkId);
                    _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == bookmarkId);
                }
                else
                {
                    // A party still provides access to this bookmark/app.

                    SetPermissions(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                }

                Logger.Debug(string.Format("Bookmark/app data set instance {0} shared through workgroup party {1} removed.", bookmarkId, workgroupId));
            }
        }

        /// <summary>
        /// Drops the item and all of its per-bookmark state however many parties provided it. Does
        /// not check Ready.
        /// </summary>
        private void BookmarkRemoved(int bookmarkId)
        {
            if (bookmarkId == 0)
                return;

            // Removing a null found by FirstOrDefault does nothing, so an unknown ID only reaches
            // the map clean-up and the log.
            Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
            _partiesProvidingBookmark.Remove(bookmarkId);
            _encryptionKeys.Remove(bookmarkId);
            _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == bookmarkId);
            Logger.Debug(string.Format("Bookmark/app data set instance {0} removed.", bookmarkId));
        }

        /// <summary>
        /// Works like WorkgroupBookmarkRemoved, but roles are matched on FromPartyId, the sharing
        /// owner, and that owner is removed from the providers.
        /// </summary>
        private void BookmarkShareRemoved(int bookmarkId, int owningPartyId)
        {
            if (bookmarkId == 0)
                return;

            // Only roles shared by this owner are removed; roles reaching the user through
            // workgroups for the same bookmark stay.
            _dataSetInstanceRoles.RemoveAll(o => (o.DataSetInstanceId == bookmarkId) && (o.FromPartyId == owningPartyId));
            HashSet<int> set;

            // A bookmark with no provider entry only has its roles pruned, and nothing is logged.
            if (_partiesProvidingBookmark.TryGetValue(bookmarkId, out set))
            {
                set.Remove(owningPartyId);

                if (set.Count == 0)
                {
                    // No parties provide access to this bookmark/app now.

                    Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                    _partiesProvidingBookmark.Remove(bookmarkId);
                    _encryptionKeys.Remove(bookmarkId);
                    _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == bookmarkId);
                }
                else
                {
                    // A party still provides access to this bookmark/app.

                    SetPermissions(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                }

                Logger.Debug(string.Format("Bookmark/app data set instance {0} shared by party {1} removed.", bookmarkId, owningPartyId));
            }
        }

        /// <summary>
        /// Acts only on bookmarks already in the list. It fetches the instance again as the user's
        /// party and recovers the key the same way as DecryptDataSetInstance. It then unpicks a new
        /// item, recomputes its permissions and stores it at the old index. On any failure the old
        /// item stays unchanged. Does not check Ready.
        /// </summary>
        private async Task BookmarkUpdated(int bookmarkId)
        {
            if (bookmarkId == 0)
                return;

            // An item not in the list is only logged; updates never add new items.
            var bookmark = Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId);

            if (bookmark != null)
            {
                // Get the data set instance.

                DataSetInstanceModel dataSetInstance = null;

                try
                {
                    dataSetInstance = await _apiClient.GetAsync<DataSetInstanceModel>
                    (
                        string.Format("api/DataSetInstance?dataSetInstanceId={0}&partyId={1}", bookmarkId, _identificationBundle.PartyId)
                    ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
                }
                catch
                {
                    Logger.Info(string.Format("Unable to get data set instance {0}.", bookmarkId));
                }

                if (dataSetInstance != null)
                {
                    // The position is taken before the key work so the new item replaces the old
                    // one in place.
                    var index = Items.IndexOf(bookmark);
                    byte[] decryptedEncryptionKey = null;

                    if (dataSetInstance.KeyStatusId == 103)
                    {
                        // The key has been collected, so decrypt it now.

                        try
                        {
                            decryptedEncryptionKey = Convert.FromBase64String(_encryptionMethods.Decrypt(Convert.FromBase64String(dataSetInstance.EncryptionKey), PersonKey));
                        }
                        catch
                        {
                            Logger.Error(string.Format("Unable to decrypt or decode the already collected encryption key for data set instance {0}.", dataSetInstance.DataSetInstanceId));
                        }
                    }
                    else if (dataSetInstance.KeyStatusId == 102)
                    {
                        // The key is paused awaiting collection, so it is now time to collect it.

                        decryptedEncryptionKey = await DecryptEncryptionKeyAwaitingCollection(dataSetInstance);
                    }

                    if (decryptedEncryptionKey != null)
                    {
                        // Only the first key for an instance is cached; a later key for the same
                        // ID does not replace it.
                        lock(_encryptionKeys)
                        {
                            if ((dataSetInstance.OwningPartyId != _identificationBundle.PartyId) &&
                                (!_encryptionKeys.ContainsKey(dataSetInstance.DataSetInstanceId)))
                                _encryptionKeys.Add(dataSetInstance.DataSetInstanceId, decryptedEncryptionKey);
                        }

                        // The new item is built from the fetched instance, so any local-only
                        // values on the old item are lost.
                        bookmark = UnpickNormalBookmark(dataSetInstance, decryptedEncryptionKey);

                        if (bookmark != null)
                        {
                            // Permissions are set before the assignment, so the Replace
                            // notification carries the final value.
                            SetPermissions(bookmark);
                            Items[index] = bookmark;
                            Logger.Debug(string.Format("Bookmark/app data set instance {0} updated.", bookmarkId));
                        }
                    }
                }
            }
            else
            {
                Logger.Debug(string.Format("Unknown bookmark/app data set instance {0} to update.", bookmarkId));
            }
        }

        /// <summary>
        /// Removes the workgroup from every bookmark's providers and drops the bookmarks left
        /// without any provider. Then it deletes the remaining roles granted to the workgroup, its
        /// cached key and its membership roles, and recomputes every item. Does not check Ready.
        /// </summary>
        private void WorkgroupRemoved(int workgroupId)
        {
            var removeBookmarks = new List<int>();

            lock(_partiesProvidingBookmark)
            {
                // Only the HashSet values change inside this loop; keys are removed afterwards,
                // since removing them while enumerating Keys would throw.
                foreach (var bookmarkId in _partiesProvidingBookmark.Keys)
                {
                    _partiesProvidingBookmark[bookmarkId].Remove(workgroupId);

                    if (_partiesProvidingBookmark[bookmarkId].Count == 0)
                    {
                        // No parties provide access to this bookmark/app now.

                        removeBookmarks.Add(bookmarkId);
                    }
                }
            }

            // A second loop removes the collected bookmarks along with their keys and roles.
            foreach (var bookmarkId in removeBookmarks)
            {
                Items.Remove(Items.FirstOrDefault(o => o.DataSetInstanceId == bookmarkId));
                _partiesProvidingBookmark.Remove(bookmarkId);
                _encryptionKeys.Remove(bookmarkId);
                _dataSetInstanceRoles.RemoveAll(o => o.DataSetInstanceId == bookmarkId);
            }

            // Roles granted to the workgroup are removed even on bookmarks still provided by other
            // parties, so those items lose the workgroup's grant.
            _dataSetInstanceRoles.RemoveAll(o => o.ToPartyId == workgroupId);

            // Later WorkgroupBookmarkAdded events for this workgroup are logged at info and
            // ignored, because its key is gone.
            _workgroupEncryptionKeys.Remove(workgroupId);
            _workgroupDataSetInstanceRoles.RemoveAll(o => o.FromPartyId == workgroupId);

            SetPermissions();
            Logger.Debug(string.Format("Workgroup party {0} removed.", workgroupId));
        }

        /// <summary>
        /// Overwrites the permissions of every role with this ID in both role lists, then
        /// recomputes every item. For example, setting membership role 7 to 1 caps each bookmark
        /// reached through that workgroup to its grant &amp; 1. An unknown role ID changes nothing
        /// but still triggers the recompute.
        /// </summary>
        private void PermissionsChanged(int roleId, int permissions)
        {
            // Bookmark roles are unique by role ID, so at most one matches here.
            foreach (var dataSetInstanceRole in _dataSetInstanceRoles.Where(o => o.DataSetInstanceRoleId == roleId))
                dataSetInstanceRole.Permissions = permissions;

            // Changing a membership role changes the cap on every bookmark reached through that
            // workgroup.
            foreach (var datasetInstanceRoleForWorkgroupMember in _workgroupDataSetInstanceRoles.Where(o => o.DataSetInstanceRoleId == roleId))
                datasetInstanceRoleForWorkgroupMember.Permissions = permissions;

            // Every item is recomputed because a single membership role can affect many bookmarks.
            SetPermissions();
            Logger.Debug(string.Format("Permissions for role {0} changed to {1}.", roleId, permissions));
        }

        /// <summary>
        /// Requests the user's app for this service provider and appends it as a SAML item. Unlike
        /// the v3 requests, this one does not set UseHMAC. Nothing checks Ready or looks for an
        /// existing item with the same instance ID.
        /// </summary>
        private async Task SamlAppAdded(int serviceProviderId)
        {
            var apiRequestMessage = new RequestMessageBaseParameters<SamlAppUserModel>
            {
                Payload = new SamlAppUserModel
                {
                    PartyId = _identificationBundle.PartyId,
                    SamlAccountServiceProviderId = serviceProviderId
                },
                SessionIdentifier = _identificationBundle.SessionIdentifier,
                SystemUserIdentifier = _identificationBundle.SystemUserIdentifier
            };

            ApiBaseResponse<DataSetInstanceModel> samlAppUserModelResponse = null;

            try
            {
                // Failures are swallowed; the payload check below logs them.
                samlAppUserModelResponse = await _apiClient2.FetchAsync
                <
                    RequestMessageBaseParameters<SamlAppUserModel>,
                    ApiBaseResponse<DataSetInstanceModel>
                >
                (
                    "/api/v2/SAML/GetUserApp"
                  , apiRequestMessage
                ).TimeoutAfter(TimeSpan.FromSeconds(TimeoutSeconds)).ConfigureAwait(false);
            }
            catch
            {
            }

            // The Successful flag is not consulted; any non-null payload is unpicked.
            if ((samlAppUserModelResponse != null) && (samlAppUserModelResponse.Payload != null))
            {
                var item = UnpickSamlBookmark(samlAppUserModelResponse.Payload);

                // A failed unpick has already been logged, but the added message below is still
                // written.
                if (item != null)
                    Items.Add(item);

                Logger.Debug(string.Format("SAML bookmark/app with service provider {0} added.", serviceProviderId));
            }
            else
            {
                Logger.Error(string.Format("Unable to fetch SAML bookmark/app with service provider {0}.", serviceProviderId));
            }
        }

        /// <summary>
        /// Removes the first SAML item whose Password text equals the service provider ID in
        /// decimal; for example, 42 matches "42". At most one item is removed per event, and the
        /// maps are untouched because SAML items are never entered in them.
        /// </summary>
        private void SamlAppRemoved(int serviceProviderId)
        {
            // When nothing matches, Remove receives null and does nothing.
            Items.Remove
            (
                Items.FirstOrDefault
                (
                    o => o.IsSaml && (o.Password == serviceProviderId.ToString())
                )
            );

            // This message is logged whether or not an item matched.
            Logger.Debug(string.Format("SAML bookmark/app with service provider {0} removed.", serviceProviderId));
        }
    }
}
