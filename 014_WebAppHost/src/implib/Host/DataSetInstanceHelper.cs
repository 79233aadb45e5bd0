/*
 * Builds, for one party, a dictionary from the local cache that maps data set ids to data set
 * instance models. It first finds the party's roles, then the Account-type roles on the same
 * instances, and then loads the temporal availabilities of all those roles in a single query. Next
 * it loads the instances with their data elements and template. Each instance becomes a model that
 * holds both roles, converted by ToModel, which filters the preloaded availabilities by role id.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using System.DirectoryServices;
using System.Web;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    /// <summary>
    /// Helper methods for calculating DataSetInstances
    /// </summary>
    public static class DataSetInstanceHelper
    {
        /// <summary>
        /// The data set instances the party holds a role on, by data set id, each with the party's role and the organisation's (administrator's) role, keys as cached
        /// </summary>
        public static Dictionary<int, List<DataSetInstance3Model>> GetPartyGroupedDataSetInstances(LocalCache localCache, int partyId)
        {
            // Materialised once, so the lookups further down run in memory rather than against the
            // cache.
            List<DataSetInstanceRole> partyRoles = localCache.DataSetInstanceRoles.Where(o => o.ToPartyId == partyId).ToList();
            // Distinct, because a party may hold several roles on one instance; the model below
            // keeps only the first of them.
            List<int> dataSetInstanceIds = partyRoles.Select(o => o.DataSetInstanceId).Distinct().ToList();
            // The Account-type role stands in as the administrator's role; if the party itself
            // holds it, that role appears in both lists, which only duplicates ids in roleIds.
            List<DataSetInstanceRole> adminRoles = localCache.DataSetInstanceRoles
                .Where(o => dataSetInstanceIds.Contains(o.DataSetInstanceId) && o.DataSetInstanceRoleTypeId == DataSetInstanceRoleType.Account).ToList();
            List<int> roleIds = partyRoles.Concat(adminRoles).Select(o => o.DataSetInstanceRoleId).ToList();
            // Slots are included eagerly in this one query, so ToModel only filters the list and
            // never queries per role.
            List<TemporalAvailability> availabilities = localCache.TemporalAvailabilities.Include(o => o.AvailableSlots)
                .Where(o => roleIds.Contains(o.DataSetInstanceRoleId)).ToList();

            var grouped = new Dictionary<int, List<DataSetInstance3Model>>();
            // Data elements and template are included so that building the model needs no further
            // loads.
            foreach (DataSetInstance dataSetInstance in localCache.DataSetInstances.Include(o => o.DataElementInstances).Include(o => o.DataSetInstanceTemplate)
                .Where(o => dataSetInstanceIds.Contains(o.DataSetInstanceId)).ToList())
            {
                // If an instance has several Account roles the first wins, and none gives a null
                // admin role.
                DataSetInstanceRole adminRole = adminRoles.FirstOrDefault(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId);
                // The party-role First inside cannot throw, because every instance id here came
                // from partyRoles.
                var model = new DataSetInstance3Model
                {
                    DataSetId = dataSetInstance.DataSetId,
                    DataSetInstanceId = dataSetInstance.DataSetInstanceId,
                    DataSetInstanceTemplateId = dataSetInstance.DataSetInstanceTemplateId,
                    DataSetInstanceStatusId = dataSetInstance.DataSetInstanceStatusId,
                    Disabled = dataSetInstance.Disabled,
                    AccountTemplateGroupCredentialId = dataSetInstance.DataSetInstanceTemplate?.AccountTemplateGroupCredentialId,
                    DataElementInstances = dataSetInstance.DataElementInstances.Select(o => new DataElementInstanceModel
                    {
                        DataElementId = o.DataElementId,
                        DataElementInstanceId = o.DataElementInstanceId,
                        Name = o.Name,
                        Value = o.Value
                    }).ToList(),
                    DataSetInstanceRole = ToModel(partyRoles.First(o => o.DataSetInstanceId == dataSetInstance.DataSetInstanceId), dataSetInstance.DataSetId, availabilities),
                    AdminDataSetInstanceRole = adminRole == null ? null : ToModel(adminRole, dataSetInstance.DataSetId, availabilities)
                };

                // A list is created the first time a data set id appears; for example, instances 7
                // and 9 in data set 3 give key 3 with two models, in query order.
                if (!grouped.TryGetValue(model.DataSetId, out List<DataSetInstance3Model> models)) grouped.Add(model.DataSetId, models = new List<DataSetInstance3Model>());
                models.Add(model);
            }

            // A party with no roles gets an empty dictionary, not null.
            return grouped;
        }

        /// <summary>
        /// The data set id comes from the instance the caller passes, and only availabilities whose
        /// role id matches this role are kept.
        /// </summary>
        private static DataSetInstanceRoleModel ToModel(DataSetInstanceRole role, int dataSetId, List<TemporalAvailability> availabilities)
        {
            return new DataSetInstanceRoleModel
            {
                DataSetId = dataSetId,
                DataSetInstanceId = role.DataSetInstanceId,
                DataSetInstanceRoleId = role.DataSetInstanceRoleId,
                DataSetInstanceRoleTypeId = role.DataSetInstanceRoleTypeId,
                EncryptionKey = role.EncryptionKey,
                StartDate = role.StartDate,
                EndDate = role.EndDate,
                FromPartyId = role.FromPartyId,
                ToPartyId = role.ToPartyId,
                KeyStatusId = role.KeyStatusId,
                Permissions = role.Permissions,
                UserSecureAuthenticationId = role.UserSecureAuthenticationId,
                TemporalAvailabilities = availabilities.Where(o => o.DataSetInstanceRoleId == role.DataSetInstanceRoleId).Select(o => new TemporalAvailabilityModel
                {
                    TemporalAvailabilityId = o.TemporalAvailabilityId,
                    StartDate = o.StartDate,
                    EndDate = o.EndDate,
                    AvailableSlots = o.AvailableSlots.Select(slot => (AvailableSlotModel)new AdaptationAvailableSlotModel
                    {
                        // Each slot is built as the adaptation model and upcast, so the list keeps
                        // the base slot type.
                        AvailableSlotId = slot.AvailableSlotId,
                        StartDayOfWeekId = slot.StartDayOfWeekId,
                        EndDayOfWeekId = slot.EndDayOfWeekId,
                        StartTimeTicks = slot.StartTimeTicks,
                        EndTimeTicks = slot.EndTimeTicks,
                        TemporalAvailabilityId = slot.TemporalAvailabilityId
                    }).ToList()
                }).ToList()
            };
        }
    }
}
