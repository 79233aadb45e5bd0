using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.Linq;
using CalmeMex.Model.Common.Models;
using System.Security.Cryptography;
using System.Text;

namespace CalmeMex.EntraDirectory.Sync.Host.PersistentData
{
    public class EdsLocalCache : DbContext
    {
        public const string CryptoComparisonString = "Can you decrypt this?";

        #region db Contexts
        public DbSet<EdsSetting> EdsSettings { get; set; }
        public DbSet<Account> Accounts { get; set; }
        public DbSet<AccountSetting> AccountSettings { get; set; }
        public DbSet<AccountSettingType> AccountSettingTypes { get; set; }
        public DbSet<AvailableSlot> AvailableSlots { get; set; }
        public DbSet<CacheState> CacheStates { get; set; }
        public DbSet<DataElement> DataElements { get; set; }
        public DbSet<DataElementInstance> DataElementInstances { get; set; }
        public DbSet<DataSet> DataSets { get; set; }
        public DbSet<DataSetInstance> DataSetInstances { get; set; }
        public DbSet<DataSetInstanceRole> DataSetInstanceRoles { get; set; }
        public DbSet<DataSetInstanceTemplate> DataSetInstanceTemplates { get; set; }
        public DbSet<Party> Parties { get; set; }
        public DbSet<PartyRole> PartyRoles { get; set; }
        public DbSet<PartySetting> PartySettings { get; set; }
        public DbSet<PartySettingType> PartySettingTypes { get; set; }
        public DbSet<SettingTypeArea> SettingTypeAreas { get; set; }
        public DbSet<SystemUser> SystemUsers { get; set; }
        public DbSet<TemplateChildAction> TemplateChildActions { get; set; }
        public DbSet<TemplateElementInstance> TemplateElementInstances { get; set; }
        public DbSet<TemporalAvailability> TemporalAvailabilities { get; set; }
        #endregion


        public bool CanDecrypt
        {
            get
            {
                bool ret= false;
                try
                {
                   string unencryptedComparisonString= Crypto.Decrypt(CryptoTestString);
                   ret= (CryptoComparisonString == unencryptedComparisonString);
                }
                catch{}
                return ret;
            }
        }

        public DateTime CompiledSystemExceptionsUpdate
        {
            get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.CompiledSystemExceptions);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.CompiledSystemExceptions,value);
            }
        }

        public string CryptoTestString
        {
            get
            {
                CacheState cacheState= this.CacheStates.FirstOrDefault(o => o.Name == CacheState.StateName.CryptoTestString.ToString());
                if(cacheState!=null)
                {
                   return cacheState.Value;
                }
                return null;
            }
            set
            {
                CacheState cacheState= this.CacheStates.FirstOrDefault(o => o.Name == CacheState.StateName.CryptoTestString.ToString());
                if(cacheState != null)
                {
                    this.CacheStates.Remove(cacheState);
                }
             
                if(value != null)
                {
                    this.CacheStates.Add(new CacheState
                    {
                           Name = CacheState.StateName.CryptoTestString.ToString(),
                           Value= value
                    });                   
                }
                this.SaveChanges();
            }
        }

        public DateTime? Create
        {
            get
            {
                return GetDateTime(CacheState.StateName.Create);
            }
            set
            {
               SetDateTime(CacheState.StateName.Create,value);
            }
        }

        public DateTime DataSetInstanceRolesUpdate
        {
           get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.DataSetInstanceRoles);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.DataSetInstanceRoles,value);
            }
        }

        public DateTime DataSetInstanceTemplatesUpdate
        {
            get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.DataSetInstanceTemplates);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.DataSetInstanceTemplates,value);
            }
        }

        public DateTime DataSetInstancesUpdate
        {
           get
           {
             DateTime? ret= GetDateTime(CacheState.StateName.DataSetInstances);
             if(ret == null)
             {
                return System.DateTime.MinValue;
             }
             return (DateTime)ret;
           }
           set
           {
              SetDateTime(CacheState.StateName.DataSetInstances,value);
           }
        }

        public DateTime? LastUpdate
        {
            get
            {
                return GetDateTime(CacheState.StateName.LastUpdate);
            }
            set
            {
               SetDateTime(CacheState.StateName.LastUpdate,value);
            }
        }

        public DateTime PartiesUpdate
        {
           get
           {
               DateTime? ret= GetDateTime(CacheState.StateName.Parties);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
           }
           set
           {
              SetDateTime(CacheState.StateName.Parties,value);
           }
        }

        public DateTime PartyRolesUpdate
        {
            get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.PartyRoles);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.PartyRoles,value);
            }
        }

        public DateTime PartySettingsUpdate
        {
            get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.PartySettings);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.PartySettings,value);
            }
        }

        public DateTime SystemUsersUpdate
        {
            get
            {
               DateTime? ret= GetDateTime(CacheState.StateName.SystemUsers);
               if(ret == null)
               {
                  return System.DateTime.MinValue;
               }
               return (DateTime)ret;
            }
            set
            {
               SetDateTime(CacheState.StateName.SystemUsers,value);
            }
        }

        public EdsLocalCache() : base()
        {
            Database.SetInitializer(new DropCreateAndSeed());
            this.Configuration.AutoDetectChangesEnabled = false;
            this.Configuration.ValidateOnSaveEnabled = false;
        }

        public void Clear()
        {
          this.Accounts.RemoveRange(this.Accounts);
          this.AccountSettings.RemoveRange(this.AccountSettings);
          this.AvailableSlots.RemoveRange(this.AvailableSlots);
          this.CacheStates.RemoveRange(this.CacheStates);
          this.DataElements.RemoveRange(this.DataElements);
          this.DataElementInstances.RemoveRange(this.DataElementInstances);
          this.DataSetInstances.RemoveRange(this.DataSetInstances);
          this.DataSetInstanceRoles.RemoveRange(this.DataSetInstanceRoles);
          this.DataSetInstanceTemplates.RemoveRange(this.DataSetInstanceTemplates);
          this.Parties.RemoveRange(this.Parties);
          this.PartyRoles.RemoveRange(this.PartyRoles);
          this.PartySettings.RemoveRange(this.PartySettings);
          this.SystemUsers.RemoveRange(this.SystemUsers);
          this.TemplateChildActions.RemoveRange(this.TemplateChildActions);
          this.TemplateElementInstances.RemoveRange(this.TemplateElementInstances);
          this.TemporalAvailabilities.RemoveRange(this.TemporalAvailabilities);
          this.SaveChanges();
        }

        private DateTime? GetDateTime(CacheState.StateName name)
        {
           DateTime dateTime;
           CacheState cacheState= this.CacheStates.FirstOrDefault(o => o.Name == name.ToString());
           if(cacheState != null
                   && DateTime.TryParse(cacheState.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
           {
               return dateTime.ToUniversalTime();
           }
           return null;
        }

        private void SetDateTime(CacheState.StateName name, DateTime? dateTime)
        {
            CacheState cacheState= this.CacheStates.FirstOrDefault(o => o.Name == name.ToString());
            if(cacheState != null)
            {
                CacheStates.Remove(cacheState);
            }
            if(dateTime != null)
            {
                CacheStates.Add(new CacheState
                {
                    Name  = name.ToString(),
                    Value = ((DateTime)dateTime).ToUniversalTime().ToString(CultureInfo.InvariantCulture)
                });
            }
            this.SaveChanges();
        }
    }

    public class EdsSetting
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int EdsConfigurationId { get; set; }
        public string Description { get; set; }
        [StringLength(500)]
        public string Value { get; set; }
    }

    public class Account
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountId { get; set; }

        [MaxLength]
        public string DecryptedEncryptionRsaCertificate { get; set; }

        public string DecryptedEncryptionRsaPassword { get; set; }

        [MaxLength]
        public Byte[] DecryptedEncryptionRsaPublicKey { get; set; }

        [MaxLength]
        public string DecryptedSigningRsaCertificate { get; set; }

        public string DecryptedSigningRsaPassword { get; set; }

        [MaxLength]
        public string EncryptionRsaCertificate { get; set; }

        public string EncryptionRsaPassword { get; set; }

        [MaxLength]
        public string SigningRsaCertificate { get; set; }

        public string SigningRsaPassword { get; set; }
    }

        public class AccountSetting
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountSettingId { get; set; }
        public virtual AccountSettingType AccountSettingType { get; set; }
        [Index]
        public int AccountSettingTypeId { get; set; }
        public int? PartyId { get; set; }
        public int? ValueInt { get; set; }
        [StringLength(500)]
        public string ValueText { get; set; }
    }

    public class AccountSettingType
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int AccountSettingTypeId { get; set; }
        [StringLength(80)]
        public string Code { get; set; }
        public int? DefaultValueInt { get; set; }
        [StringLength(100)]
        public string DefaultValueText { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [Index]
        public int SettingTypeAreaId { get; set; }
    }

    public class CacheState
    {
        [Key]
        [StringLength(30)]
        public string Name { get; set; }
        [StringLength(1000)]
        public string Value { get; set; }

        public enum StateName
        {
            Create,
            CompiledSystemExceptions,
            CryptoTestString,
            DataSetInstanceRoles,
            DataSetInstanceTemplates,
            DataSetInstances,
            LastUpdate,
            Parties,
            PartyRoles,
            PartySettings,
            SystemUsers
        }
    }

    public class AvailableSlot
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int AvailableSlotId { get; set; }
        public int EndDayOfWeekId { get; set; }
        public long? EndTimeTicks { get; set; }
        public int StartDayOfWeekId { get; set; }
        public long? StartTimeTicks { get; set; }
        public int TemporalAvailabilityId { get; set; }
    }

    public class AdaptationAvailableSlotModel : AvailableSlotModel
    {
        public long? EndTimeTicks
        {
            get {return EndTime == null ? (long?)null : ((TimeSpan)EndTime).Ticks; }
            set {EndTime= value == null ? (TimeSpan?)null : TimeSpan.FromTicks((long)value);}
        }

        public long? StartTimeTicks
        {
            get {return StartTime == null ? (long?)null : ((TimeSpan)StartTime).Ticks; }
            set {StartTime= value == null ? (TimeSpan?)null : TimeSpan.FromTicks((long)value);}
        }
    }

    public class DataElement
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataElementId { get; set; }
        public int DataElementTypeId { get; set; }
        [Index]
        public int DataSetId { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        public int? DisplayOrder { get; set; }
        public bool? IsEncrypted { get; set; }
        public bool IsHidden { get; set; }
        public bool IsRequired { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
    }

    public class DataElementInstance
    {
        public int DataElementId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataElementInstanceId { get; set; }
        [Index]
        public int DataSetInstanceId { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [MaxLength]
        public string Value { get; set; }
    }

    public class DataSet
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetId { get; set; }
        public int DataSetTypeId { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
    }

    public class DataSetInstance
    {

        public virtual ICollection<DataElementInstance> DataElementInstances { get; set; }
        public int DataSetId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceId { get; set; }
        public virtual ICollection<DataSetInstanceRole> DataSetInstanceRoles { get; set; }
        public int DataSetInstanceStatusId { get; set; }
        public virtual DataSetInstanceTemplate DataSetInstanceTemplate { get; set; }
        [Index]
        public int? DataSetInstanceTemplateId { get; set; }
        public bool Disabled { get; set; }

        public DataSetInstance() : base()
        {
            DataElementInstances= new List<DataElementInstance>();
            DataSetInstanceRoles= new List<DataSetInstanceRole>();
        }
    }

    public class DataSetInstanceRole
    {
        [Index]
        public int DataSetInstanceId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceRoleId { get; set; }
        [Index]
        public int DataSetInstanceRoleTypeId { get; set; }
        [StringLength(1000)]
        public string EncryptionKey { get; set; }
        public DateTime? EndDate { get; set; }
        [Index]
        public int FromPartyId { get; set; }
        public int KeyStatusId { get; set; }
        public int Permissions { get; set; }
        public DateTime? StartDate { get; set; }
        public virtual ICollection<TemporalAvailability> TemporalAvailabilities { get; set; }
        [Index]
        public int ToPartyId { get; set; }
        public int? UserSecureAuthenticationId { get; set; }

        public DataSetInstanceRole() : base()
        {
            TemporalAvailabilities= new List<TemporalAvailability>();
        }
    }

    public class DataSetInstanceTemplate
    {
        public int? AccountDataSetId { get; set; }
        public int? AccountTemplateGroupCredentialId { get; set; }
        public bool AllowVaultLaunch { get; set; }
        public bool CredentialsRequired { get; set; }
        public int DataSetId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataSetInstanceTemplateId { get; set; }
        public int DataSetInstanceTemplateStatusId { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Domain { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [Index]
        public int? ParentDataSetInstanceTemplateId { get; set; }
        public int Permissions { get; set; }
        public int ServiceId { get; set; }
        public virtual ICollection<TemplateChildAction> TemplateChildActions { get; set; }
        public virtual ICollection<TemplateElementInstance> TemplateElementInstances { get; set; }


        public int TemplateStatusId { get; set; }
        public int TemplateTypeId { get; set; }

        public DataSetInstanceTemplate() : base()
        {
          this.TemplateChildActions= new List<TemplateChildAction>();
          this.TemplateElementInstances= new List<TemplateElementInstance>();
        }
    }

    public class Party
    {
        public int EncryptionVersion { get; set; }
        [Index]
        [StringLength(50)]
        public string ExternalGUID { get; set; }
        [StringLength(1000)]
        public string ExternalIdentifier { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int PartyId { get; set; }
        [Index]
        public int PartyTypeId { get; set; }
        [MaxLength]
        public string PrivateRsaKey { get; set; }
        [MaxLength]
        public string PublicRsaKey { get; set; }
        [StringLength(200)]
        public string Salt { get; set; }
    }

    public class PartyRole
    {
        [Index]
        public int FromPartyId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int PartyRoleId { get; set; }
        public int PartyRoleTypeId { get; set; }
        [Index]
        public int ToPartyId { get; set; }
    }

    public class PartySetting
    {
        [StringLength(1500)]
        public string Metadata { get; set; }
        [Index]
        public int PartyId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int PartySettingId { get; set; }
        [Index]
        public int PartySettingTypeId { get; set; }
        public int? ValueInt { get; set; }
        [StringLength(100)]
        public string ValueText { get; set; }
    }

    public class PartySettingType
    {
        [StringLength(18)]
        public string Code { get; set; }
        public int? DefaultValueInt { get; set; }
        [StringLength(100)]
        public string DefaultValueText { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int PartySettingTypeId { get; set; }
    }

    public class SettingTypeArea
    {
        [StringLength(18)]
        public string Code { get; set; }
        [StringLength(1000)]
        public string Description { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int SettingTypeAreaId { get; set; }
    }

    public class SystemUser
    {
        [StringLength(50)]
        public string Identifier { get; set; }
        [Index]
        public int PartyId { get; set; }
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int SystemUserId { get; set; }
        [StringLength(250)]
        public string Username { get; set; }
    }

    // Older copies of TemplateChildAction, TemplateElementInstance and TemporalAvailability; the current ones are the files in CalmeMex.EntraDirectory.Sync.Host/PersistentData (README, "Left out")
#if EDS_OLDER_TEMPLATE_ENTITIES
    public class TemplateChildAction
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int TemplateChildActionId { get; set; }
        public int ChildServiceId { get; set; }
        public int DataSetInstanceTemplateId { get; set; }
        [Index]
        public int DataSetInstanceTemplateParentId { get; set; }
        public int Permissions { get; set; }
    }

    public class TemplateElementInstance
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int DataElementInstanceTemplateId { get; set; }
        public int DataElementId { get; set; }
        [Index]
        public int DataSetInstanceTemplateId { get; set; }
        [StringLength(120)]
        public string Name { get; set; }
    }

    public class TemporalAvailability
    {
        [DatabaseGeneratedAttribute(DatabaseGeneratedOption.None)]
        [Key]
        public int TemporalAvailabilityId { get; set; }
        [Index]
        public int DataSetInstanceRoleId { get; set; }
        public virtual ICollection<AvailableSlot> AvailableSlots { get; set; }
    }

#endif
    public static class Crypto
    {
        static readonly byte[] AdditionalEntropy = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public static byte[] Decrypt(Byte[] encryptedBytes)
        {
            return ProtectedData.Unprotect(encryptedBytes, AdditionalEntropy, DataProtectionScope.CurrentUser);
        }

        public static string Decrypt(string encryptedText)
        {
            string ret= encryptedText;
            if (!string.IsNullOrEmpty(encryptedText))
            {
                ret= Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(encryptedText)));
            }
            return ret;
        }

        public static byte[] Encrypt(Byte[] plainBytes)
        {
            return ProtectedData.Protect(plainBytes, AdditionalEntropy, DataProtectionScope.CurrentUser);
        }

        public static string Encrypt(string plainText)
        {
            string ret= plainText;
            if (!string.IsNullOrEmpty(plainText))
            {
                ret= Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText)));
            }
            return ret;
        }
    }
    #region Database Context
    public class DropCreateAndSeed : DropCreateDatabaseIfModelChanges<EdsLocalCache>
    {
        protected override void Seed(EdsLocalCache context)
        {
            base.Seed(context);
            context.SaveChanges();
        }
    }
    #endregion
}
