/*
 * Reads encrypted records from the local cache database and turns them into plain bookmark export
 * items, and reads or creates the installation's identifier setting. The export method first
 * projects instances of data sets 99 and 100 into detached models inside one database context,
 * each paired with its first role of type 101. It then disposes the context before doing any key
 * exchange. Each instance's stored key is decrypted locally and handed to an EncryptionResponder
 * built from the current service settings. The base64 key it returns is used to AES-decrypt
 * selected element values. The identifier method creates and saves a new GUID setting when none
 * exists and returns the stored one otherwise.
 */
namespace CalmeMex.ActiveDirectory.Connector.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Entity;

    using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
    using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
    using CalmeMex.Logging;
    using CalmeMex.Model.Common.AdcApi;
    using CalmeMex.Model.Common.Models;
    using CalmeMex.ActiveDirectory.Connector.WindowsService.Properties;
    using CalmeMex.Crypto;

    /// <summary>
    /// Local Cache methods
    /// </summary>
    public static class ServiceLocalCache
    {
        /// <summary>
        /// Convert the datasets into admin current expected data.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <returns>The list of items.</returns>
        public static List<BookmarkExportModel> GetBookmarkExportDataFromLocalCache(ILogger logger)
        {
            // Returned as is when the cache cannot decrypt or when no instance yields a key, so
            // callers get an empty list rather than null.
            var items = new List<BookmarkExportModel>();
            List<DataSetInstance3Model> dataSetInstances;

            // The context is disposed at the end of this block, which is why the query is
            // materialised with ToList inside it; everything after works on in-memory models.
            using (var sql = new LocalCache())
            {
                // Checked before any query, so no key exchange is attempted when the cache reports
                // it cannot decrypt.
                if (!sql.CanDecrypt)
                {
                    logger.Debug("GetBookmarkExportDataFromLocalCache is not processing data set instances because they cannot be decrypted.");
                    return items;
                }
                
                // The anonymous pair keeps the first role with type id 101 beside its instance, so
                // the later projection can copy that role's key and status into
                // DataSetInstanceRole. Element instances are copied into plain models so they stay
                // usable after the context is disposed.
                dataSetInstances = sql.DataSetInstances.Select(
                    dsi =>
                        new
                            {
                                dsi,
                                adminRole = dsi.DataSetInstanceRoles.FirstOrDefault(o => o.DataSetInstanceRoleTypeId == 101)
                            }).Where(h => h.dsi.DataSetId == 99 || h.dsi.DataSetId == 100).Select(
                    h => new DataSetInstance3Model
                             {
                                 DataElementInstances =
                                     h.dsi.DataElementInstances.Select(
                                         o =>
                                         new
                                         DataElementInstanceModel
                                             {
                                                 DataElementId = o.DataElementId,
                                                 DataElementInstanceId = o.DataElementInstanceId,
                                                 Name = o.Name,
                                                 Value = o.Value
                                             }).ToList(),
                                 DataSetId =
                                     h.dsi.DataSetId,
                                 DataSetInstanceId =
                                     h.dsi.DataSetInstanceId,
                                 DataSetInstanceRole = new DataSetInstanceRoleModel
                                                           {
                                                               DataSetInstanceId
                                                                   =
                                                                   h
                                                                   .
                                                                   adminRole
                                                                   .
                                                                   DataSetInstanceId,
                                                               DataSetInstanceRoleId
                                                                   =
                                                                   h
                                                                   .
                                                                   adminRole
                                                                   .
                                                                   DataSetInstanceRoleId,
                                                               EncryptionKey
                                                                   =
                                                                   h
                                                                   .
                                                                   adminRole
                                                                   .
                                                                   EncryptionKey,
                                                               KeyStatusId
                                                                   =
                                                                   h
                                                                   .
                                                                   adminRole
                                                                   .
                                                                   KeyStatusId
                                                           }
                             }).ToList();

                // The suffix is empty only for a count of one, so 1 logs "1 data set instance."
                // and 3 logs "3 data set instances.".
                logger.Debug(string.Format("GetBookmarkExportDataFromLocalCache is processing {0} data set instance{1}.", dataSetInstances.Count, dataSetInstances.Count == 1 ? string.Empty : "s"));
            }

            // One responder is built per call from the service-wide settings and the configured
            // API server, then reused for every instance in the loop; new Uri throws if the
            // configured server string is not a valid absolute URI.
            var responder = new EncryptionResponder(
                ServiceContext.Current.AdcSettings.SecurityToken,
                ServiceContext.Current.AdcSettings.EncryptedAccountPrivateKeyPem,
                ServiceContext.Current.AdcSettings.AccountIdentifier,
                ServiceContext.Current.AdcSettings.ApiKey,
                new Uri(Settings.Default.ApiServer),
                logger);

            foreach (var model in dataSetInstances)
            {
                // Each instance is handled inside its own try. A failure in decryption, base64
                // parsing or element lookup only logs an error and skips that instance, while the
                // rest are still exported.
                try
                {
                    // Stays null unless the key status is 103 or 102; any other status skips the
                    // instance without logging.
                    string encryptionKey = null;
                    if (model.DataSetInstanceRole.KeyStatusId == 103)
                    {
                        // The stored role key is first decrypted with Crypto.Decrypt and then
                        // passed to the responder, whose result is later parsed as a base64
                        // string.
                        encryptionKey = responder.HandleCollectedKey(Crypto.Decrypt(model.DataSetInstanceRole.EncryptionKey));
                    }
                    else if (model.DataSetInstanceRole.KeyStatusId == 102)
                    {
                        // Same two-step handling as status 103, but through HandleAwaitingRsaKey.
                        encryptionKey = responder.HandleAwaitingRsaKey(Crypto.Decrypt(model.DataSetInstanceRole.EncryptionKey));
                    }
                    else
                    {
                        continue;
                    }

                    // A null, empty or whitespace key from the responder is treated as no key and
                    // only logged at info level.
                    if (!string.IsNullOrWhiteSpace(encryptionKey))
                    {
                        // The same decoded key bytes decrypt every encrypted field of this
                        // instance; invalid base64 throws into the catch below.
                        var encryptionKeyBytes = Convert.FromBase64String(encryptionKey);
                        // For data set 99, elements 102, 103 and 104 are base64-decoded and
                        // AES-decrypted into Username, Password and Notes. Elements 100, 101, 105
                        // and 106 are copied as stored into Title, Url, Tags and PasswordStrength.
                        // First throws if any of these elements is absent, and the catch turns
                        // that into a logged error.
                        if (model.DataSetId == 99)
                        {
                            items.Add(
                                new BookmarkExportModel
                                    {
                                        Notes = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 104).Value),
                                            encryptionKeyBytes),
                                        Password = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 103)
                                                    .Value),
                                            encryptionKeyBytes),
                                        PasswordStrength =
                                            model.DataElementInstances.First(x => x.DataElementId == 106).Value,
                                        Tags =
                                            model.DataElementInstances.First(x => x.DataElementId == 105).Value,
                                        Title =
                                            model.DataElementInstances.First(x => x.DataElementId == 100).Value,
                                        Url = model.DataElementInstances.First(x => x.DataElementId == 101).Value,
                                        Username = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 102).Value),
                                            encryptionKeyBytes)
                                    });
                        }
                        else if (model.DataSetId == 100)
                        {
                            // Data set 100 uses a different element layout. Elements 112, 113 and
                            // 114 are decrypted into Username, Password and Notes, and 110 and 135
                            // are copied into Title and PasswordStrength. Url and Tags are left
                            // unset.
                            items.Add(
                                new BookmarkExportModel
                                    {
                                        Notes = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 114).Value),
                                            encryptionKeyBytes),
                                        Password = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 113)
                                                    .Value),
                                            encryptionKeyBytes),
                                        PasswordStrength =
                                            model.DataElementInstances.First(x => x.DataElementId == 135).Value,
                                        Title =
                                            model.DataElementInstances.First(x => x.DataElementId == 110).Value,
                                        Username = AesHelper.Decrypt(
                                            Convert.FromBase64String(
                                                model.DataElementInstances.First(x => x.DataElementId == 112).Value),
                                            encryptionKeyBytes)
                                    });
                        }
                        else
                        {
                            // Any data set id other than 99 or 100 is logged and produces no item.
                            logger.Info(
                                string.Format(
                                    "Data set instance {0} is of an unrecognised data set {1}.", 
                                    model.DataSetInstanceId, 
                                    model.DataSetId));
                        }
                    }
                    else
                    {
                        // Logged at info rather than error because the instance is skipped
                        // deliberately, not because of an exception.
                        logger.Info(string.Format("Data set instance {0} has no encryption key.", model.DataSetInstanceId));
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged with the instance id and swallowed, so the method
                    // still returns the items built from the other instances.
                    logger.Error(ex, string.Format("Cannot decrypt data set instance {0}.", model.DataSetInstanceId));
                }
            }

            // The list holds one item per instance that had status 103 or 102, a non-blank key and
            // no failure, in query order.
            return items;
        }

        /// <summary>
        /// Get the ADC Identifier.
        /// </summary>
        /// <param name="logger">
        /// The logger.
        /// </param>
        /// <returns>
        /// The <see cref="Guid"/>.
        /// </returns>
        public static Guid GetAdcIdentitifer(ILogger logger)
        {
            // A short-lived context is used only for this lookup and is disposed when the
            // identifier is returned.
            using (var sql = new LocalCache())
            {
                // Configuration id 100 holds the identifier; when the row is absent, a new random
                // GUID is created and saved.
                var setting = sql.AdcSettings.FirstOrDefault(x => x.AdcConfigurationId == 100);
                if (setting == null)
                {
                    setting = new AdcSetting { AdcConfigurationId = 100, Description = "Unique Identifier for ADC Installation", Value = Guid.NewGuid().ToString() };
                    sql.AdcSettings.Add(setting);
                    // Saving before returning makes later calls find the row and return the same
                    // identifier instead of generating a new one.
                    sql.SaveChanges();
                }

                logger.Info("Adc Identifier: " + setting.Value);
                // new Guid throws FormatException if the stored value is not a valid GUID string.
                return new Guid(setting.Value);
            }
        }
    }
}
