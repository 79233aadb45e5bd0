using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Azure.Identity;
using CalmeMex.EntraDirectory.Sync.WindowsService.CloudDirectoryModels;
using CalmeMex.EntraDirectory.Sync.WindowsService.Properties;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Dto;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Abstractions.Serialization;

namespace CalmeMex.EntraDirectory.Sync.WindowsService.Helpers
{
    /// <summary>
    /// The Microsoft Graph calls of the Entra sync (EntraSync) and of the configuration check (EdsServiceResponder), each read to its last page
    /// </summary>
    public static class GraphHelper
    {
        private static readonly object _clientLock = new object();
        private static GraphServiceClient _client;
        private static string _clientKey;

        /// <summary>
        /// One user of the tenant (the first page of /users, one a page): whether Graph answers with these settings
        /// </summary>
        public static async Task<List<User>> GetUserTestAsync(EdsSettings settings, ILogger logger)
        {
            logger.Trace("Graph: fetching one user to test the connection.");
            var page = await ClientFor(settings).Users.GetAsync(request => request.QueryParameters.Top = 1);
            return page?.Value ?? new List<User>();
        }

        public static async Task<AdministrativeUnit> GetAdminUnit(EdsSettings settings, ILogger logger, string name)
        {
            logger.Trace($"Graph: fetching the administrative unit '{name}'.");
            var client = ClientFor(settings);
            var page = await client.Directory.AdministrativeUnits.GetAsync(request => request.QueryParameters.Filter = DisplayNameIs(name));
            return (await AllPages<AdministrativeUnit, AdministrativeUnitCollectionResponse>(client, page)).FirstOrDefault()
                ?? throw new EntraSyncException($"There is no administrative unit named '{name}'.");
        }

        public static async Task<Group> GetGroup(EdsSettings settings, ILogger logger, string name)
        {
            logger.Trace($"Graph: fetching the group '{name}'.");
            var client = ClientFor(settings);
            var page = await client.Groups.GetAsync(request => request.QueryParameters.Filter = DisplayNameIs(name));
            return (await AllPages<Group, GroupCollectionResponse>(client, page)).FirstOrDefault()
                ?? throw new EntraSyncException($"There is no group named '{name}'.");
        }

        public static async Task<Group> GetGroupById(EdsSettings settings, ILogger logger, string groupId)
        {
            logger.Trace($"Graph: fetching the group {groupId}.");
            return await ClientFor(settings).Groups[groupId].GetAsync();
        }

        public static async Task<List<Group>> GetGroupsByAdminUnitId(EdsSettings settings, ILogger logger, string adminUnitId)
        {
            logger.Trace($"Graph: fetching the groups of the administrative unit {adminUnitId}.");
            var client = ClientFor(settings);
            var page = await client.Directory.AdministrativeUnits[adminUnitId].Members.GraphGroup.GetAsync();
            return await AllPages<Group, GroupCollectionResponse>(client, page);
        }

        public static async Task<List<Group>> GetChildGroupsByGroupId(EdsSettings settings, ILogger logger, string groupId)
        {
            logger.Trace($"Graph: fetching the groups in the group {groupId}.");
            var client = ClientFor(settings);
            var page = await client.Groups[groupId].Members.GraphGroup.GetAsync();
            return await AllPages<Group, GroupCollectionResponse>(client, page);
        }

        /// <summary>
        /// The members of an administrative unit: its groups, and the ids of its users
        /// </summary>
        public static async Task<(List<Group>, List<string>)> GetMembersInAUAsync(EdsSettings settings, ILogger logger, string adminUnitId)
        {
            logger.Trace($"Graph: fetching the members of the administrative unit {adminUnitId}.");
            var client = ClientFor(settings);
            var page = await client.Directory.AdministrativeUnits[adminUnitId].Members.GetAsync();
            var members = await AllPages<DirectoryObject, DirectoryObjectCollectionResponse>(client, page);
            return (members.OfType<Group>().ToList(), members.OfType<User>().Select(user => user.Id).ToList());
        }

        /// <summary>
        /// Puts the users of a group, as members of it, into the current batch; returns their ids
        /// </summary>
        public static async Task<List<string>> GetUsersByGroupIdAndAddToBatch(EdsSettings settings, ILogger logger, string groupId)
        {
            logger.Trace($"Graph: fetching the users in the group {groupId}.");
            var client = ClientFor(settings);
            var page = await client.Groups[groupId].Members.GraphUser.GetAsync(request => request.QueryParameters.Select =
                new[] { "id", "displayName", "givenName", "surname", "userPrincipalName", "mail", "businessPhones", "mobilePhone", "accountEnabled" });
            var users = await AllPages<User, UserCollectionResponse>(client, page);
            foreach (var user in users)
            {
                ServiceContext.Current.Batch.AddToCurrentBatch(new AdUserDto
                {
                    Guid = user.Id,
                    Name = user.DisplayName,
                    DisplayName = user.DisplayName,
                    FirstName = user.GivenName,
                    LastName = user.Surname,
                    UPN = user.UserPrincipalName,
                    Email = user.Mail,
                    TelephoneNumber = user.BusinessPhones?.FirstOrDefault() ?? user.MobilePhone,
                    Enabled = user.AccountEnabled ?? false,
                    MemberOfGuids = new List<string> { groupId }
                });
            }
            return users.Select(user => user.Id).ToList();
        }

        private static string DisplayNameIs(string name) => $"displayName eq '{name.Replace("'", "''")}'";

        private static async Task<List<TEntity>> AllPages<TEntity, TCollectionPage>(GraphServiceClient client, TCollectionPage page)
            where TCollectionPage : IParsable, IAdditionalDataHolder, new()
        {
            var all = new List<TEntity>();
            if (page == null)
                return all;
            await PageIterator<TEntity, TCollectionPage>.CreatePageIterator(client, page, entity =>
            {
                all.Add(entity);
                return true;
            }).IterateAsync();
            return all;
        }

        /// <summary>
        /// The client for these settings: Graph with the app's client secret, or the stand-in that Settings.GraphHttpHandler names
        /// </summary>
        private static GraphServiceClient ClientFor(EdsSettings settings)
        {
            var key = string.Join("\n", settings.TenantId, settings.ClientId, settings.ClientSecret, Settings.Default.GraphHttpHandler);
            lock (_clientLock)
            {
                if (_client == null || _clientKey != key)
                {
                    _client = string.IsNullOrEmpty(Settings.Default.GraphHttpHandler)
                        ? new GraphServiceClient(new ClientSecretCredential(settings.TenantId, settings.ClientId, settings.ClientSecret), new[] { "https://graph.microsoft.com/.default" })
                        : new GraphServiceClient(new HttpClient((HttpMessageHandler)Activator.CreateInstance(Type.GetType(Settings.Default.GraphHttpHandler, true))), new AnonymousAuthenticationProvider());
                    _clientKey = key;
                }
                return _client;
            }
        }
    }
}
