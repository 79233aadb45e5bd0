using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V3Api.SystemUser;
using Newtonsoft.Json.Linq;

namespace CalmeMex.BookmarksList.Tests
{
    /// <summary>
    /// A user's vault as the server keeps it: a person key, the party's and the user secure authentication's RSA keys and data set instances,
    /// each encrypted here, on the test's side, with EncryptionMethods; the server hands them out as they are
    /// </summary>
    public sealed class TestVault : IDisposable
    {
        public const int AccountId = 7;
        public const int PartyId = 501;
        public const int SystemUserId = 11;
        public const int UserSecureAuthenticationId = 21;
        public const string Passphrase = "correct horse battery staple";

        public readonly EncryptionMethods Encryption = new EncryptionMethods();
        public readonly byte[] Salt;
        public readonly byte[] PersonKey;
        public readonly byte[] PersonKeyKey;
        public readonly RsaKeyPair PartyRsa;
        public readonly RsaKeyPair UserSecureAuthenticationRsa;
        public readonly VaultServer Server = new VaultServer();

        /// <summary>
        /// The data set instances the server holds, by ID
        /// </summary>
        public readonly ConcurrentDictionary<int, DataSetInstance3Model> DataSetInstances = new ConcurrentDictionary<int, DataSetInstance3Model>();

        private readonly Dictionary<int, byte[]> _keys = new Dictionary<int, byte[]>();

        public TestVault()
        {
            Salt = Encryption.CreateAndFillByteArray(16);
            PersonKey = Encryption.CreateAndFillByteArray(48);
            PersonKeyKey = Encryption.CreateAndFillByteArray(48);
            PartyRsa = Encryption.GenerateRsaKeyPair(1024);
            UserSecureAuthenticationRsa = Encryption.GenerateRsaKeyPair(1024);

            // The person key, encrypted with its key, which is encrypted with the passphrase
            var personKey = new DataSetInstance3Model
            {
                DataSetId = 96,
                DataSetInstanceId = 1,
                EncryptingPartyId = PartyId,
                OwningPartyId = PartyId,
                DataSetInstanceRole = new DataSetInstanceRoleModel
                {
                    DataSetInstanceRoleId = 1001,
                    EncryptionKey = Convert.ToBase64String(Encryption.Encrypt(Convert.ToBase64String(PersonKeyKey), Passphrase, Salt)),
                    KeyStatusId = 103,
                    UserSecureAuthenticationId = UserSecureAuthenticationId
                }
            };
            personKey.DataElementInstances.Add(new DataElementInstanceModel { Value = Convert.ToBase64String(Encryption.Encrypt(Convert.ToBase64String(PersonKey), PersonKeyKey)) });
            DataSetInstances[1] = personKey;

            Server.On("api/v3/SystemUser/GetLoggedInSystemUserIdentity", body => new { Successful = true, Payload = Identity() });
            Server.On("api/v2/UserSecureAuthenticationV2/GetFromSystemUserId", body => new { Successful = true, Payload = UserSecureAuthentication() });
            Server.On("api/v3/DataSetInstance/GetPartyDataSetInstances3", body => new
            {
                Successful = true,
                Payload = new { GroupedDataSetInstances = DataSetInstances.Values.GroupBy(o => o.DataSetId).ToDictionary(o => o.Key, o => o.OrderBy(d => d.DataSetInstanceId).ToList()) }
            });
            Server.On("api/v3/Workgroup/GetPartyGroups", body => new { Successful = true, Payload = new object[0] });
            Server.On("api/v3/DataSetInstanceTemplate/GetAccountDataSetsAndTemplates", body => new { Successful = true, Payload = new { DataSets = new object[0], DataSetInstanceTemplates = new object[0] } });
            Server.On("api/v3/DataSetInstance/GetEncryptingPartyDataSetInstance", body =>
            {
                int id = JObject.Parse(body)["Payload"]["DataSetInstanceId"].Value<int>();
                return DataSetInstances.TryGetValue(id, out DataSetInstance3Model found)
                    ? (object)new { Successful = true, Payload = found }
                    : new { Successful = false };
            });
        }

        public IdentificationBundle Bundle()
        {
            return new IdentificationBundle(AccountId, null, 3, 1, null, null, PartyId, "user@example.org", "session-identifier", "system-user-identifier", 31);
        }

        public SystemUserIdentityModel Identity()
        {
            return new SystemUserIdentityModel
            {
                AccountId = AccountId,
                EncryptionVersion = 3,
                PartyId = PartyId,
                PartySalt = Convert.ToBase64String(Salt),
                PrivateRsaKey = Convert.ToBase64String(Encryption.Encrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(PartyRsa.PrivateKeyPem)), PersonKey)),
                PublicRsaKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(PartyRsa.PublicKeyPem)),
                SystemUserId = SystemUserId,
                Username = "user@example.org"
            };
        }

        public UserSecureAuthenticationModel UserSecureAuthentication()
        {
            return new UserSecureAuthenticationModel
            {
                PrivateRsaKey = Convert.ToBase64String(Encryption.Encrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(UserSecureAuthenticationRsa.PrivateKeyPem)), Passphrase, Salt)),
                PublicRsaKey = Convert.ToBase64String(Encoding.UTF8.GetBytes(UserSecureAuthenticationRsa.PublicKeyPem)),
                SystemUserId = SystemUserId,
                UserSecureAuthenticationId = UserSecureAuthenticationId
            };
        }

        /// <summary>
        /// A bookmark of the party's, its key encrypted with the person key and its credentials with its key (web: data set 99; desktop: 100)
        /// </summary>
        public DataSetInstance3Model Bookmark(int id, string title, string username, string password, bool desktop = false, int? accountAppAccessPolicyId = null, bool locked = false)
        {
            if (!_keys.TryGetValue(id, out byte[] key))
                _keys[id] = key = Encryption.CreateAndFillByteArray(48);

            var dataSetInstance = new DataSetInstance3Model
            {
                DataSetId = desktop ? 100 : 99,
                DataSetInstanceId = id,
                EncryptingPartyId = PartyId,
                EnforcedAccountAppAccessPolicyId = accountAppAccessPolicyId,
                LockedByAccountAppAccessPolicy = locked,
                OwningPartyId = PartyId,
                OwningPartyName = "user@example.org",
                DataSetInstanceRole = new DataSetInstanceRoleModel
                {
                    DataSetInstanceId = id,
                    DataSetInstanceRoleId = 1000 + id,
                    EncryptionKey = Convert.ToBase64String(Encryption.Encrypt(Convert.ToBase64String(key), PersonKey)),
                    KeyStatusId = 103,
                    Permissions = 2047
                }
            };

            dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { DataElementId = desktop ? 110 : 100, Value = title });
            if (!desktop)
                dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { DataElementId = 101, Value = $"https://{title.ToLowerInvariant()}.example/" });
            dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { DataElementId = desktop ? 112 : 102, Value = Convert.ToBase64String(Encryption.Encrypt(username, key)) });
            // A bookmark locked by an access policy comes without its password
            dataSetInstance.DataElementInstances.Add(new DataElementInstanceModel { DataElementId = desktop ? 113 : 103, Value = locked ? null : Convert.ToBase64String(Encryption.Encrypt(password, key)) });

            DataSetInstances[id] = dataSetInstance;

            return dataSetInstance;
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
