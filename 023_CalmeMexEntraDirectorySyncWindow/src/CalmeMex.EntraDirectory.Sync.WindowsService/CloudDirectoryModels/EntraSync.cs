/*
 * Pulls directory objects from Entra ID through GraphHelper into the current batch and works out
 * which locally known GUIDs have no Entra counterpart. For each query filter, Sync resolves an
 * optional admin unit and a chain of named groups, batching each with its parent. It then walks
 * depth-first through everything below the last resolved object. Every object batched, and every
 * user ID found along the way, is struck from the shared deletion list, and the remainder is
 * returned. The static fields carry state across these recursive calls, so Sync resets them before
 * any traversal starts.
 */
using Azure.Core;
using Azure.Identity;
using Microsoft.Graph.Models;
using CalmeMex.EntraDirectory.Sync.WindowsService.Helpers;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Dto;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels
{
    /// <summary>
    /// Represents Entra ID synchronization operations, handling fetching and processing of users and groups
    /// from Microsoft Entra ID (formerly Azure AD) into the local directory service.
    /// </summary>
    public static class EntraSync
    {
        /// <summary>
        /// The list of user and group GUIDs that exist in the local directory but not in Entra.
        /// </summary>
        private static List<string> _guidsToBeDeleted;

        /// <summary>
        /// Tracks all group IDs that have been visited during hierarchy traversal to avoid infinite loops.
        /// </summary>
        private static HashSet<string> _visitedGroupIds;

        /// <summary>
        /// Tracks processed group-parent relationships using a composite key (parentId|groupId)
        /// to ensure groups are only added once with their first encountered parent.
        /// </summary>
        private static HashSet<string> _processedGroupParentPairs;

        /// <summary>
        /// Maps group IDs to their first encountered parent ID.
        /// Once a group is added with its parent, it should never be added again with a different parent.
        /// </summary>
        private static Dictionary<string, string> _groupIdToParentId;

        /// <summary>
        /// Runs every filter even after one fails, so the log covers all of them. It then throws
        /// rather than return a partial deletion list, because a failed filter would leave its
        /// objects wrongly marked for deletion.
        /// </summary>
        public static async Task<List<string>> Sync(EdsSettings settings, ILogger logger, List<string> existingGuids)
        {
            logger.Info($"Starting Entra sync. Initial existing GUIDs count: {existingGuids.Count}");
            logger.Info($"Processing {settings.QueryFilters.Count} query filter(s)");

            // The caller's list itself is assigned here, not a copy, so the removals made during
            // the sync also trim the caller's list.
            _guidsToBeDeleted = existingGuids;
            // These are rebuilt on each call so that groups or pairs seen in a previous run do not
            // suppress batching or traversal in this one.
            _visitedGroupIds = new HashSet<string>();
            _processedGroupParentPairs = new HashSet<string>();
            _groupIdToParentId = new Dictionary<string, string>();

            bool isSyncSuccess = true;
            var processedFilterCount = 0;

            foreach (var queryFilter in settings.QueryFilters)
            {
                processedFilterCount++;
                logger.Info($"Processing query filter {processedFilterCount}/{settings.QueryFilters.Count}: {queryFilter}");

                // Resolving the filter already batches the admin unit and named groups, and
                // removes their GUIDs from the deletion list, even when a later segment of the
                // same filter fails.
                var (adUnit, groups, isSuccess) = await GetAdminUnitAndGroupsFromEntraAndAddToBatch(settings, logger, queryFilter);

                if (!isSuccess)
                {
                    isSyncSuccess = isSuccess;
                    logger.Warn($"Query filter {processedFilterCount} failed, continuing to next filter");
                    
                    continue;
                }

                logger.Info($"Successfully retrieved Entra objects for query filter {processedFilterCount}. Admin Unit: {adUnit?.DisplayName ?? "None"}, Groups: {groups.Count}");

                // Traversal runs only for filters whose every segment resolved, so a partly
                // resolved chain is never walked.
                await RecurseLastObjectInQueryString(settings, logger, adUnit, groups);
            }

            if (!isSyncSuccess)
            {
                var message = "Encountered an error during sync. See previous logs for details. No items will be deleted";

                logger.Error(message);

                // Thrown after all filters are attempted, so objects from the successful filters
                // are already in the batch when this fires.
                throw new EntraSyncException(message);
            }

            logger.Info($"Entra sync completed successfully. Total unique groups processed: {_visitedGroupIds.Count}");
            logger.Info($"GUIDs to be deleted count: {_guidsToBeDeleted.Count}");

            return _guidsToBeDeleted;
        }

        /// <summary>
        /// Entry point for a filter that names only an admin unit. It fetches the unit's direct
        /// groups and users, batches each group under the unit the first time the group is seen
        /// anywhere, and then walks that group's subtree.
        /// </summary>
        private static async Task RecurseGroupsInAdminUnit(EdsSettings settings, ILogger logger, AdministrativeUnit adminUnit, int depth = 0)
        {
            var indent = new string(' ', depth * 2);
            
            logger.Info($"{indent}[AU] {adminUnit.DisplayName} (ID: {adminUnit.Id})");

            var (adminUnitGroups, adminUnitUserIds) = await GraphHelper.GetMembersInAUAsync(settings, logger, adminUnit.Id);

            logger.Info($"{indent}  Found {adminUnitGroups.Count} group(s) and {adminUnitUserIds.Count} user(s) in admin unit '{adminUnit.DisplayName}'");

            var skippedCount = 0;
            var processedCount = 0;

            foreach (var group in adminUnitGroups)
            {
                // Composite key, for example "au1|g1", so the same group under a different parent
                // is still traversed once per parent.
                var groupParentPair = $"{adminUnit.Id}|{group.Id}";
                
                if (_processedGroupParentPairs.Contains(groupParentPair))
                {
                    skippedCount++;
                    logger.Info($"{indent}  [SKIPPED] Group-parent relationship already processed: {group.DisplayName} under AU '{adminUnit.DisplayName}'");
                    
                    continue;
                }

                _processedGroupParentPairs.Add(groupParentPair);
                processedCount++;

                // A group reachable through two parents is batched only with the parent it was
                // first found under; later parents still lead into the recursion below.
                if (!_groupIdToParentId.ContainsKey(group.Id))
                {
                    _groupIdToParentId[group.Id] = adminUnit.Id;
                    
                    logger.Info($"{indent}  Adding group to batch: {group.DisplayName} (ID: {group.Id}, Parent: {adminUnit.Id})");
                    
                    AddGroupObjectToBatch(logger, group, adminUnit.Id, depth);
                }
                else
                {
                    logger.Info($"{indent}  [SKIPPED] Group already added with first parent: {group.DisplayName} (First Parent: {_groupIdToParentId[group.Id]})");
                }

                // The subtree is walked even when the group was batched earlier under another
                // parent. User fetching inside RecurseGroup is guarded separately by
                // _visitedGroupIds, so users are not fetched twice.
                await RecurseGroup(settings, logger, group, depth + 1);
            }

            logger.Info($"{indent}  Completed AU '{adminUnit.DisplayName}': Processed {processedCount} groups, Skipped {skippedCount} duplicates");

            // Users placed directly in the admin unit count as present in Entra, so they are kept
            // out of deletion even if no walked group contains them.
            lock (_guidsToBeDeleted)
            {
                var beforeCount = _guidsToBeDeleted.Count;
                
                _guidsToBeDeleted.RemoveAll(x => adminUnitUserIds.Contains(x));
                
                var removedCount = beforeCount - _guidsToBeDeleted.Count;
                
                if (removedCount > 0)
                {
                    logger.Info($"{indent}  Removed {removedCount} user GUID(s) from deletion list");
                }
            }
        }

        /// <summary>
        /// Depth-first walk of one group. It fetches the group's users once per group ID, then
        /// batches and recurses into each child under the same first-parent and per-pair rules used
        /// for admin units.
        /// </summary>
        private static async Task RecurseGroup(EdsSettings edsSettings, ILogger logger, Group group, int depth = 0)
        {
            var indent = new string(' ', depth * 2);

            // Children are fetched before the visited check because the walk continues into
            // children even when this group's users were already handled.
            var childGroupsTask = GraphHelper.GetChildGroupsByGroupId(edsSettings, logger, group.Id);

            var childGroups = (await childGroupsTask).ToList();
            
            if (childGroups.Any())
            {
                logger.Info($"{indent}[Group] {group.DisplayName} ({childGroups.Count} child group(s))");
            }
            else
            {
                logger.Info($"{indent}[Group] {group.DisplayName} (leaf)");
            }

            // Ensures each group's user list is fetched at most once per sync, however many
            // parents lead to the group.
            if (!_visitedGroupIds.Contains(group.Id))
            {
                _visitedGroupIds.Add(group.Id);

                await GetUserIdsInGroup(edsSettings, logger, group.Id, depth);
            }
            else
            {
                logger.Info($"{indent}  [INFO] Group users already processed (multiple parent scenario): {group.DisplayName}");
            }

            var skippedCount = 0;
            var processedCount = 0;

            foreach (var childGroup in childGroups)
            {
                // Because each parent|child pair is walked only once, a cycle terminates. For
                // A→B→A, "A|B" and then "B|A" are processed, and when A is reached again "A|B" is
                // already present and is skipped.
                var groupParentPair = $"{group.Id}|{childGroup.Id}";
                
                if (_processedGroupParentPairs.Contains(groupParentPair))
                {
                    skippedCount++;
                    logger.Info($"{indent}  [SKIPPED] Child group-parent relationship already processed: {childGroup.DisplayName} under '{group.DisplayName}'");
                    
                    continue;
                }

                _processedGroupParentPairs.Add(groupParentPair);
                processedCount++;

                if (!_groupIdToParentId.ContainsKey(childGroup.Id))
                {
                    _groupIdToParentId[childGroup.Id] = group.Id;
                    
                    logger.Info($"{indent}  Adding group to batch: {childGroup.DisplayName} (ID: {childGroup.Id}, Parent: {group.Id})");
                    
                    AddGroupObjectToBatch(logger, childGroup, group.Id, depth);
                }
                else
                {
                    logger.Info($"{indent}  [SKIPPED] Group already added with first parent: {childGroup.DisplayName} (First Parent: {_groupIdToParentId[childGroup.Id]})");
                }

                await RecurseGroup(edsSettings, logger, childGroup, depth + 1);
            }

            if (skippedCount > 0)
            {
                logger.Info($"{indent}  Skipped {skippedCount} duplicate child group-parent relationship(s)");
            }
        }

        /// <summary>
        /// Chooses where traversal starts. With no groups in the filter, the whole admin unit is
        /// walked, or nothing happens if there is no unit. Otherwise traversal starts at the last
        /// named group, which is the deepest link of the chain.
        /// </summary>
        private static async Task RecurseLastObjectInQueryString(EdsSettings settings, ILogger logger, AdministrativeUnit adminUnit, List<Group> groups)
        {
            if (!groups.Any())
            {
                if (adminUnit != null)
                {
                    logger.Info("Starting hierarchy traversal from admin unit: " + adminUnit.DisplayName);
                    logger.Info("--- Group Hierarchy ---");
                    
                    // check for all groups in the admin unit
                    await RecurseGroupsInAdminUnit(settings, logger, adminUnit);
                    
                    logger.Info("--- End Hierarchy ---");
                }
                else
                {
                    logger.Info("No admin unit or groups to process in query string");
                }

                return;
            }

            // Without an admin unit, a top-level group's parent is the tenant ID, so an
            // organisation OU built from the account name and tenant ID is batched to give that
            // parent an object.
            if(adminUnit == null)
            {
                logger.Info("Creating organisation DTO for tenant: " + settings.AccountName);
                
                var organisationDto = AdObjectDtoFactory.CreateOuFrom(settings.AccountName, settings.TenantId);

                AddToBatch(logger, new List<AdObjectDto> { organisationDto });
            }

            // This group was already batched while the filter was resolved, so the parent call
            // below normally finds it in _groupIdToParentId and only logs a skip.
            var group = groups.Last();

            logger.Info("Starting hierarchy traversal from group: " + group.DisplayName);
            logger.Info("--- Group Hierarchy ---");

            // before recursing into each group we need to set the parent object
            FindGroupParentAndAddGroupObjectToBatch(settings, logger, groups, group, adminUnit);

            await RecurseGroup(settings, logger, groups.Last());

            logger.Info("--- End Hierarchy ---");
        }

        /// <summary>
        /// Parent rule for a resolved chain. With "AU=Sales, Group=Team, Group=Leads", Team gets
        /// the Sales unit's ID and Leads gets Team's ID. Without the AU segment, Team gets the
        /// tenant ID.
        /// </summary>
        private static void FindGroupParentAndAddGroupObjectToBatch(EdsSettings edsSettings, ILogger logger, List<Group> groups, Group group, AdministrativeUnit adminUnit)
        {
            if(!groups.Any())
            {
                return;
            }

            string parentObjectId;

            if (groups.Count > 1)
            {
                // set parent object to the previous group
                parentObjectId = groups[groups.Count - 2].Id;
            }
            else
            {
                // set parent object to admin unit (if one exists), otherwise the tenant (organisation)
                parentObjectId = adminUnit?.Id ?? edsSettings.TenantId;
            }

            // The first recorded parent wins, so a group already placed by an earlier filter or
            // traversal keeps that parent.
            if (!_groupIdToParentId.ContainsKey(group.Id))
            {
                _groupIdToParentId[group.Id] = parentObjectId;
                AddGroupObjectToBatch(logger, group, parentObjectId);
            }
            else
            {
                logger.Info($"[SKIPPED] Group already added with first parent: {group.DisplayName} (First Parent: {_groupIdToParentId[group.Id]})");
            }
        }

        /// <summary>
        /// Every user ID returned for the group is removed from the deletion list under the same
        /// lock used by the other removals.
        /// </summary>
        private static async Task GetUserIdsInGroup(EdsSettings edsSettings, ILogger logger, string groupId, int depth = 0)
        {
            var userIds = await GraphHelper.GetUsersByGroupIdAndAddToBatch(edsSettings, logger, groupId);

            lock(_guidsToBeDeleted)
            {
                var beforeCount = _guidsToBeDeleted.Count;
                
                _guidsToBeDeleted.RemoveAll(x => userIds.Contains(x));
                
                var removedCount = beforeCount - _guidsToBeDeleted.Count;
                
                if (removedCount > 0)
                {
                    var indent = new string(' ', depth * 2);
                    
                    logger.Info($"{indent}  Marked {removedCount} user(s) as synced");
                }
            }
        }

        /// <summary>
        /// Builds the group DTO, including its parent ID, and sends it through AddToBatch so the
        /// group's GUID also leaves the deletion list.
        /// </summary>
        private static void AddGroupObjectToBatch(ILogger logger, Group group, string parentObjectId, int depth = 0)
        {
            var groupObjectDto = AdObjectDtoFactory.CreateGroupFrom(group.DisplayName, group.Id, parentObjectId);

            AddToBatch(logger, new List<AdObjectDto> { groupObjectDto }, depth);
        }

        /// <summary>
        /// Replace removes every "AU=" occurrence, not only the prefix. "AU=Sales" becomes "Sales".
        /// </summary>
        private static async Task<AdministrativeUnit> GetAdminUnitFromEntraAndAddToBatch(EdsSettings settings, ILogger logger, string queryString)
        {
            var name = queryString.Replace("AU=", string.Empty);

            logger.Info($"Retrieving admin unit from Entra: {name}");

            var adminUnit = await GraphHelper.GetAdminUnit(settings, logger, name);

            logger.Info($"Successfully retrieved admin unit: {adminUnit.DisplayName} (ID: {adminUnit.Id})");

            // The unit is batched as an OU, which gives groups resolved under it a parent object
            // in the batch.
            var adminUnitDto = AdObjectDtoFactory.CreateOuFrom(adminUnit.DisplayName, adminUnit.Id);

            AddToBatch(logger, new List<AdObjectDto> { adminUnitDto });

            logger.Info($"Added admin unit to batch: {adminUnit.DisplayName}");

            return adminUnit;
        }

        /// <summary>
        /// The group is looked up in the scope set by the earlier segments: the previous group,
        /// then the admin unit, then the tenant. An unresolved name throws, which fails the whole
        /// filter.
        /// </summary>
        private static async Task GetGroupFromEntraAndAddToBatch(EdsSettings settings, ILogger logger, string queryString, AdministrativeUnit adminUnit, List<Group> groups)
        {
            var name = queryString.Replace("Group=", string.Empty);

            logger.Info($"Retrieving group from Entra: {name}");

            var groupId = await GetGroupIdByParentOrName(settings, logger, adminUnit, name, groups);

            if (string.IsNullOrEmpty(groupId))
            {
                logger.Warn($"Could not find group ID for: {name}");
                throw new EntraSyncException($"Could not find group ID for: {name}");
            }

            var entraGroup = await GraphHelper.GetGroupById(settings, logger, groupId);

            logger.Info($"Successfully retrieved group: {entraGroup.DisplayName} (ID: {entraGroup.Id})");

            // Added to the list before the parent is computed, because
            // FindGroupParentAndAddGroupObjectToBatch treats the last entry as this group and the
            // second-to-last as its parent.
            groups.Add(entraGroup);
           
            FindGroupParentAndAddGroupObjectToBatch(settings, logger, groups, entraGroup, adminUnit);
        }

        /// <summary>
        /// Segment order drives resolution. "AU=Sales, Group=Team" becomes ["AU=Sales",
        /// "Group=Team"] after trimming, and the AU must come first to scope the group lookup.
        /// Segments with other prefixes are ignored, and a second AU= replaces the first.
        /// </summary>
        private static async Task<(AdministrativeUnit, List<Group>, bool)> GetAdminUnitAndGroupsFromEntraAndAddToBatch(EdsSettings settings, ILogger logger, string queryFilter)
        {
            var query = queryFilter.Split(',').ToList();

            query = query.Select(x => x.Trim()).ToList();

            AdministrativeUnit adminUnit = null;

            var groups = new List<Group>();

            var isSuccess = true;

            try
            {
                foreach (var queryString in query)
                {
                    if (queryString.StartsWith("AU="))
                    {
                        adminUnit = await GetAdminUnitFromEntraAndAddToBatch(settings, logger, queryString);
                        continue;
                    }

                    if (queryString.StartsWith("Group="))
                    {
                        await GetGroupFromEntraAndAddToBatch(settings, logger, queryString, adminUnit, groups);
                        continue;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from any segment marks the filter failed. The unit and groups
                // resolved so far are still returned, but Sync does not traverse them.
                isSuccess = false;
                logger.Error("There was an issue fetching information from Entra for query " + queryFilter + ". Skipping sync for this query. Error: " + e.Message + " " + e.StackTrace);
            }

            return (adminUnit, groups, isSuccess);
        }

        /// <summary>
        /// Every DTO is batched unconditionally. Its GUID is removed from the deletion list under a
        /// lock so the removal stays consistent with the other locked RemoveAll calls.
        /// </summary>
        private static void AddToBatch(ILogger logger, List<AdObjectDto> objectDtos, int depth = 0)
        {
            foreach (var objectDto in objectDtos)
            {
                lock (_guidsToBeDeleted)
                {
                    // List.Remove drops only the first matching entry, so a GUID listed twice in
                    // the existing list would keep one copy.
                    _guidsToBeDeleted.Remove(objectDto.Guid);
                }

                // all objects coming from Entra need adding to graph regardless
                ServiceContext.Current.Batch.AddToCurrentBatch(objectDto);
            }
            
            if (objectDtos.Count > 0)
            {
                var indent = new string(' ', depth * 2);
                
                logger.Info($"{indent}  Added {objectDtos.Count} object(s) to current batch");
            }
        }

        /// <summary>
        /// Names are matched with an exact, case-sensitive Equals against direct children of the
        /// previous group, or against the admin unit's groups when there is no previous group. When
        /// several groups share a name, the first returned wins. A null or empty result is returned
        /// to the caller, which treats it as not found.
        /// </summary>
        private static async Task<string> GetGroupIdByParentOrName(EdsSettings settings, ILogger logger, AdministrativeUnit adminUnit, string groupName, List<Group> groups)
        {
            if (groups.Any())
            {
                logger.Info(string.Format("Searching for group '{0}' within parent group: {1}", groupName, groups.Last().DisplayName));
                
                var groupId = (await GraphHelper.GetChildGroupsByGroupId(settings, logger, groups.Last().Id)).FirstOrDefault(x => x.DisplayName.Equals(groupName))?.Id;
                
                if (!string.IsNullOrEmpty(groupId))
                {
                    logger.Info(string.Format("Found group '{0}' with ID: {1}", groupName, groupId));
                }
                else
                {
                    logger.Warn(string.Format("Group '{0}' not found in parent group: {1}", groupName, groups.Last().DisplayName));
                }
                
                return groupId;
            }

            if(adminUnit != null)
            {
                logger.Info(string.Format("Searching for group '{0}' within admin unit: {1}", groupName, adminUnit.DisplayName));
                
                var groups2 = await GraphHelper.GetGroupsByAdminUnitId(settings, logger, adminUnit.Id);

                var groupId = groups2.FirstOrDefault(x => x.DisplayName.Equals(groupName))?.Id;

                if(!string.IsNullOrEmpty(groupId))
                {
                    logger.Info(string.Format("Found group '{0}' with ID: {1}", groupName, groupId));
                }
                else
                {
                    logger.Warn(string.Format("Group '{0}' not found in admin unit: {1}", groupName, adminUnit.DisplayName));
                }

                return groupId;
            }

            // With neither a parent group nor an admin unit, the name is resolved across the whole
            // tenant by GraphHelper.GetGroup.
            logger.Info(string.Format("Searching for group '{0}' at tenant level", groupName));
            var entraGroup = await GraphHelper.GetGroup(settings, logger, groupName);
            logger.Info(string.Format("Found group '{0}' with ID: {1}", groupName, entraGroup.Id));
            
            return entraGroup.Id;
        }
    }
}
