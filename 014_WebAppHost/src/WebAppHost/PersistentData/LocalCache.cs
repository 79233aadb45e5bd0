/*
 * Entity Framework context for the host's local cache database, exposing one DbSet per cached
 * entity type. Besides entity rows, it keeps bookkeeping values as name/value CacheState rows: a
 * stored encrypted test string that CanDecrypt checks against a known phrase, and one timestamp
 * per cached area. Each bookkeeping setter removes any existing row of that name, adds a
 * replacement and calls SaveChanges at once. That save also commits any other changes pending on
 * the same context. Clear empties most sets in one save, which also wipes the bookkeeping rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Validation;
using System.Globalization;
using System.IO;
using System.Linq;
using CalmeMex.Crypto;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;


namespace CalmeMex.ActiveDirectory.Connector.Host.PersistentData
{
    public class LocalCache : DbContext
    {
        /// <summary>
        /// The plain text that CryptoTestString must decrypt to; changing it makes every previously
        /// stored test string fail the check.
        /// </summary>
        public const string CryptoComparisonString = "Can you decrypt this?";

        public DbSet<Account> Accounts { get; set; }

        public DbSet<AccountSetting> AccountSettings { get; set; }

        public DbSet<AccountSettingType> AccountSettingTypes { get; set; }

        public DbSet<AdcSetting> AdcSettings { get; set; }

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

        /// <summary>
        /// Decrypts the stored test string and compares the result ordinally with
        /// CryptoComparisonString. A mismatch yields false, and so does any exception thrown by
        /// Decrypt, because the empty catch swallows it. Reading this property therefore never
        /// throws from a decryption failure.
        /// </summary>
        public bool CanDecrypt
        {
            get
            {
                var success = false;
                try
                {
                    var decrypted = Crypto.Decrypt(CryptoTestString);
                    success = CryptoComparisonString == decrypted;
                }
                catch
                {
                }

                return success;
            }
        }

        /// <summary>
        /// Reads or replaces the CacheState row named after StateName.CryptoTestString; the getter
        /// returns null when no such row exists.
        /// </summary>
        public string CryptoTestString
        {
            get
            {
                CacheState cache = CacheStates.FirstOrDefault(o => o.Name == CacheState.StateName.CryptoTestString.ToString());
                if (cache != null)
                {
                    return cache.Value;
                }

                return null;
            }
            set
            {
                // Only the first row with this name is removed. Setting null therefore deletes the
                // value, and any other value replaces it. The save runs even when nothing changed.
                CacheState cache = CacheStates.FirstOrDefault(o => o.Name == CacheState.StateName.CryptoTestString.ToString());
                if (cache != null)
                {
                    CacheStates.Remove(cache);
                }

                if (value != null)
                {
                    CacheStates.Add(new CacheState { Name = CacheState.StateName.CryptoTestString.ToString(), Value = value });
                }

                SaveChanges();
            }
        }

        /// <summary>
        /// Create and LastUpdate stay nullable, returning null when no row exists or when its text
        /// does not parse.
        /// </summary>
        public DateTime? Create
        {
            get
            {
                return GetDateTime(CacheState.StateName.Create);
            }
            set
            {
                SetDateTime(CacheState.StateName.Create, value);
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
                SetDateTime(CacheState.StateName.LastUpdate, value);
            }
        }

        /// <summary>
        /// This and the per-area timestamps below fall back to DateTime.MinValue when the row is
        /// missing or unparsable, so callers always get a value no later than any stored time.
        /// </summary>
        public DateTime CompiledSystemExceptionsUpdate
        {
            get
            {
                DateTime? compiledSystemExceptions = GetDateTime(CacheState.StateName.CompiledSystemExceptions);
                return compiledSystemExceptions ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.CompiledSystemExceptions, value);
            }
        }

        public DateTime DataSetInstanceRolesUpdate
        {
            get
            {
                DateTime? dataSetInstanceRoles = GetDateTime(CacheState.StateName.DataSetInstanceRoles);
                return dataSetInstanceRoles ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.DataSetInstanceRoles, value);
            }
        }

        public DateTime DataSetInstanceTemplatesUpdate
        {
            get
            {
                DateTime? dataSetInstanceTemplates = GetDateTime(CacheState.StateName.DataSetInstanceTemplates);
                return dataSetInstanceTemplates ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.DataSetInstanceTemplates, value);
            }
        }

        public DateTime DataSetInstancesUpdate
        {
            get
            {
                DateTime? dataSetInstances = GetDateTime(CacheState.StateName.DataSetInstances);
                return dataSetInstances ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.DataSetInstances, value);
            }
        }

        public DateTime PartiesUpdate
        {
            get
            {
                DateTime? parties = GetDateTime(CacheState.StateName.Parties);
                return parties ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.Parties, value);
            }
        }

        public DateTime PartyRolesUpdate
        {
            get
            {
                DateTime? partyRoles = GetDateTime(CacheState.StateName.PartyRoles);
                return partyRoles ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.PartyRoles, value);
            }
        }

        public DateTime PartySettingsUpdate
        {
            get
            {
                DateTime? partySettings = GetDateTime(CacheState.StateName.PartySettings);
                return partySettings ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.PartySettings, value);
            }
        }

        public DateTime SystemUsersUpdate
        {
            get
            {
                DateTime? systemUsers = GetDateTime(CacheState.StateName.SystemUsers);
                return systemUsers ?? DateTime.MinValue;
            }
            set
            {
                SetDateTime(CacheState.StateName.SystemUsers, value);
            }
        }

        /// <summary>
        /// Each construction reinstalls the initializer, which runs on first database use and drops
        /// all cached data whenever the model changes. Automatic change detection is turned off.
        /// Add and Remove still mark entities, but edits to properties of tracked entities are
        /// saved only after DetectChanges runs or their state is set explicitly.
        /// </summary>
        public LocalCache()
        {
            // database initializer
            Database.SetInitializer(new DropCreateAndSeed());

            // disabling change detection and validations at time of save
            Configuration.AutoDetectChangesEnabled = false;

            // With validation off, Entity Framework does not check the StringLength and MaxLength
            // annotations before rows go to the database.
            Configuration.ValidateOnSaveEnabled = false;
        }

        /// <summary>
        /// Deletes the rows of every set except AccountSettingTypes, AdcSettings, DataSets,
        /// PartySettingTypes and SettingTypeAreas. RemoveRange enumerates each set, loading its
        /// rows so they can be marked deleted, and the single SaveChanges commits all deletions
        /// together. Because CacheStates is emptied too, afterwards CryptoTestString reads null and
        /// the timestamp getters return null or MinValue.
        /// </summary>
        public void Clear()
        {
            Accounts.RemoveRange(Accounts);
            AccountSettings.RemoveRange(AccountSettings);
            AvailableSlots.RemoveRange(AvailableSlots);
            CacheStates.RemoveRange(CacheStates);
            DataElements.RemoveRange(DataElements);
            DataElementInstances.RemoveRange(DataElementInstances);
            DataSetInstances.RemoveRange(DataSetInstances);
            DataSetInstanceRoles.RemoveRange(DataSetInstanceRoles);
            DataSetInstanceTemplates.RemoveRange(DataSetInstanceTemplates);
            Parties.RemoveRange(Parties);
            PartyRoles.RemoveRange(PartyRoles);
            PartySettings.RemoveRange(PartySettings);
            SystemUsers.RemoveRange(SystemUsers);
            TemplateChildActions.RemoveRange(TemplateChildActions);
            TemplateElementInstances.RemoveRange(TemplateElementInstances);
            TemporalAvailabilities.RemoveRange(TemporalAvailabilities);

            SaveChanges();
        }

        /// <summary>
        /// Parses the stored text with the invariant culture, treating it as UTC. AssumeUniversal
        /// alone yields local time, so ToUniversalTime converts it back and the result has Kind
        /// Utc.
        /// </summary>
        private DateTime? GetDateTime(CacheState.StateName name)
        {
            CacheState state = CacheStates.FirstOrDefault(o => o.Name == name.ToString());
            DateTime dateTime;
            if (state != null
                && DateTime.TryParse(state.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out dateTime))
            {
                return dateTime.ToUniversalTime();
            }
            return null;
        }

        /// <summary>
        /// Stores the value as UTC text in the invariant general pattern, which keeps whole seconds
        /// only: a time with 250 milliseconds reads back with 0. ToUniversalTime treats an
        /// Unspecified Kind as local. Passing null only deletes the row, and either way SaveChanges
        /// runs immediately.
        /// </summary>
        private void SetDateTime(CacheState.StateName name, DateTime? dateTime)
        {
            // remove object
            CacheState cacheState = CacheStates.FirstOrDefault(o => o.Name == name.ToString());
            if (cacheState != null)
            {
                CacheStates.Remove(cacheState);
            }

            // add object
            if (dateTime != null)
            {
                CacheStates.Add(
                    new CacheState
                    {
                        Name = name.ToString(),
                        Value = dateTime.Value.ToUniversalTime().ToString(CultureInfo.InvariantCulture)
                    });
            }

            // save the changes
            SaveChanges();
        }
    }
}
